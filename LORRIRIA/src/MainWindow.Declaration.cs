using ActiproSoftware.Windows.Controls.Ribbon;

namespace LORRIRIA
{
    /// <summary>
    /// <see cref="RibbonWindow" /> for LORRIRIA.
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
    }
}
