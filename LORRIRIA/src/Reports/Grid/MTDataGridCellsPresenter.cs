using System.Windows;
using System.Windows.Controls.Primitives;

namespace LORRIRIA.Reports.Grid
{
    /// <summary>
    /// Cells presenter that creates <see cref="MTDataGridCell"/> containers.
    /// </summary>
    internal sealed class MTDataGridCellsPresenter : DataGridCellsPresenter
    {
        /// <summary>
        /// Every cell container generated for a row is an MTDataGridCell instead of the default
        /// DataGridCell.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MTDataGridCell();
        }
    }
}
