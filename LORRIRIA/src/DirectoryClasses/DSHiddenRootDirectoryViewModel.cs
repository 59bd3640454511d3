/*
 * Directory view model that always reports itself as a root and supplies its own absolute icon
 * URI, inheriting everything else from DSDirectoryViewModel.
 */
using LORRIRIA.Database;
using System;
namespace LORRIRIA.DirectoryClasses
{
    public class DSHiddenRootDirectoryViewModel : DSDirectoryViewModel
    {
        protected override Uri IconURI
        {
            get
            {
                return new Uri(global::StringResolver.GetString(1311456235), UriKind.Absolute);
            }
        }

        public override bool IsRoot
        {
            get
            {
                return true;
            }
        }
    }
}
