/*
 * Marks a report folder as the tree root and gives it the file-report-collection folder icon;
 * everything else is inherited.
 */
using LORRIRIA.Reports;
using System.Windows;

namespace LORRIRIA.DirectoryClasses
{
    public class RPTHiddenRootDirectoryViewModel : RPTDirectoryViewModel
    {
        protected override System.Uri IconURI => new System.Uri("pack://application:,,,/Omega/Resources/FolderFileReportCollection.xaml", System.UriKind.Absolute);
        public override bool IsRoot => true;
    }
}
