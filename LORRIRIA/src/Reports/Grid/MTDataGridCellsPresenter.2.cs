/*
 * A DataGrid cells presenter that generates an MTDataGridCell as the container for each item in a
 * row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace LORRIRIA.Reports.Grid
{
    internal class MTDataGridCellsPresenter : DataGridCellsPresenter
    {
        #region Overrides
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MTDataGridCell();
        }
        #endregion
    }
}
