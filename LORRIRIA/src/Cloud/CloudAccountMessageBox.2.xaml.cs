/*
 * Code-behind for a window whose constructor only loads its markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Cloud
{
    public partial class CloudAccountMessageBox
    {
        public CloudAccountMessageBox()
        {
            InitializeComponent();
        }
    }
}
