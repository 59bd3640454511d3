using ObdaLio;
using ch = LORRIRIA.Helper_Classes.UserText;
using Properties = LORRIRIA.Properties;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for ErrorDeviceParseDialog.xaml
    /// </summary>
    public partial class ErrorDeviceParseDialog : IconlessWindow
    {
    }
}
