namespace LORRIRIA.Reports.Graph
{
    using System.Windows.Controls;

    /// <summary>
    /// Property panel for a value line
    /// </summary>
    public partial class ValueLinePropertyPanel : UserControl
    {
    }
}
