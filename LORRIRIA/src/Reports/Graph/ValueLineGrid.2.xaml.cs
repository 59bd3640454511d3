namespace LORRIRIA.Reports.Graph
{
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Displays value lines and settings in a grid format
    /// </summary>
    public partial class ValueLineGrid : UserControl
    {
        private void ValueLinesSource_Filter(object sender, FilterEventArgs e)
        {
            var vl = e.Item as ValueLine;
            // Lines that are hidden, and items that are not ValueLines, are kept out of the grid.
            // The filter runs again only when the view is refreshed.
            e.Accepted = vl != null && vl.IsVisible;
        }
    }
}
