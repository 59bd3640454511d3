/*
 * Prints a grid through GridPaginator, passing it a GridPrintSource over the grid and a
 * GridPrintInfo that records whether the grid's alarms column is visible.
 */
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.PrintTemplates;
using System.Windows;


namespace LORRIRIA.Printing
{
    public class MTGridPaginator : GridPaginator<MTGridRow>
    {
        private readonly GridPrintInfo _dataContext;

        public MTGridPaginator(MTGrid grid, Size pageSize, Thickness padding) : base(grid, pageSize, padding, new GridPrintSource(grid))
        {
            _dataContext = new GridPrintInfo();
            this._dataContext.IsAlarmsColumnVisible = grid.ColVisibleAlarms;
        }

        protected override object DataContext => this._dataContext;

        /// <summary>
        /// Bold text is allowed only while the alarms column is visible.
        /// </summary>
        protected override bool CanBeBold => this._dataContext.IsAlarmsColumnVisible;
    }
}
