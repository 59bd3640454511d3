using System.Windows;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.PrintTemplates;

namespace LORRIRIA.Printing
{
    /// <summary>
    /// The main driver that handles when, how and what gets printed based on the on-screen view of a grid
    /// </summary>
    public class MTGridPaginator : GridPaginator<MTGridRow>
    {
        private readonly GridPrintInfo _dataContext;

        /// <summary>
        /// Constructor for the grid paginator with a given print size defined by the grid viewer
        /// </summary>
        /// <param name="grid">The grid that is being used as a view-source for this print session</param>
        /// <param name="pageSize">A standard Size object that describes the width and height of the print area (Usualy 8.5x11)</param>
        /// <param name="padding">A standard Thickness object that desribes the margins</param>
        public MTGridPaginator(MTGrid grid, Size pageSize, Thickness padding)
            : base(grid, pageSize, padding, new GridPrintSource(grid))
        {
            // The alarms-column flag is copied once here, so the page layout and CanBeBold see the
            // same value for the whole session.
            _dataContext = new GridPrintInfo() {IsAlarmsColumnVisible = grid.ColVisibleAlarms };
        }

        /// <summary>
        /// Exposes the print info to the page layout so it can tell whether the alarms column is
        /// shown.
        /// </summary>
        protected override object DataContext => _dataContext;

        /// <summary>
        /// Bold rows are allowed only when the alarms column is visible; this reads the flag
        /// captured at construction, so changing the grid's column visibility later does not affect
        /// this print session.
        /// </summary>
        protected override bool CanBeBold => _dataContext.IsAlarmsColumnVisible;
    }
}
