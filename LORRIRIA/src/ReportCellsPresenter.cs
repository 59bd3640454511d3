/*
 * Makes each data-grid row create MTDataGridCell containers for its cells instead of the default
 * cells.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

internal sealed class ReportCellsPresenter : DataGridCellsPresenter
{
    protected override DependencyObject GetContainerForItemOverride()
    {
        return new LORRIRIA.Reports.Grid.MTDataGridCell();
    }
}
