/*
 * A window whose constructor only loads its XAML. Its content and behaviour come from the markup
 * and from whatever DataContext it is given.
 */
using System.Windows;
using MTCommon.Extensions;
using LORRIRIA.Helper_Classes;
using ObdaLio.Helpers;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for ErrorDeviceParseDialog.xaml
    /// </summary>
    public partial class ErrorDeviceParseDialog : ObdaLio.IconlessWindow
    {
        #region Public Constructors

        public ErrorDeviceParseDialog()
        {
            InitializeComponent();
        }

        #endregion
    }
}
