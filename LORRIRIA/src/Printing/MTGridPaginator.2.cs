/*
 * Paginates a grid's rows through the generic base, handing it a print source built from the grid
 * and a data context that records whether the alarms column is shown.
 */
using System.Windows;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.PrintTemplates;

namespace LORRIRIA.Printing
{
    public class MTGridPaginator : GridPaginator<MTGridRow>
    {
        private readonly GridPrintInfo _dataContext;

        public MTGridPaginator(MTGrid grid, Size pageSize, Thickness padding)
            : base(grid, pageSize, padding, new GridPrintSource(grid))
        {
            _dataContext = new GridPrintInfo {IsAlarmsColumnVisible = grid.ColVisibleAlarms};
        }

        protected override object DataContext
        {
            get { return _dataContext; }
        }

        /// <summary>
        /// Bold is allowed only when the alarms column was visible at construction.
        /// </summary>
        protected override bool CanBeBold
        {
            get { return _dataContext.IsAlarmsColumnVisible; }
        }
    }
}
