/*
 * A dialog window whose constructor only loads its XAML-defined layout and controls.
 */
using System.Windows;
using System.Windows.Controls;
using ObdaLio;

namespace LORRIRIA
{
    public partial class ErrorDeviceParseDialog : IconlessWindow
    {
        public ErrorDeviceParseDialog() 
        { 
            this.InitializeComponent();
        }
    }
}
