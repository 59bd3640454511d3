/*
 * Base class for paginating a report, storing the report, page size and padding. Derived classes
 * react to changes through the abstract hooks and clean up through `OnDispose`. `GetPaginator`
 * picks the paginator type from the runtime type of the report and uses the saved margin for that
 * report type.
 */
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Statistics;
using System;
using System.Windows;
using System.Windows.Documents;

using MTGraph = LORRIRIA.Reports.Graph.MTGraph;

namespace LORRIRIA.Printing
{
    public abstract class ReportPaginator : DocumentPaginator, IDisposable
    {
        private MTReport _report;
        private Thickness _padding;
        private Size _pageSize;

        /// <summary>
        /// Assigning the properties here runs the abstract hooks from the base constructor, before
        /// any derived constructor body has run. Fields start at zero, so a zero size or a zero
        /// padding triggers no hook.
        /// </summary>
        public ReportPaginator(MTReport report, Size pageSize, Thickness padding)
        {
            _report = report;
            this.PageSize = pageSize;
            this.Padding = padding;
        }

        protected abstract void OnPaddingChanged();
        protected abstract void OnPageSizeChanged();

        public MTReport Report
        {
            get { return _report; }
        }

        public virtual DocumentPaginator GetPreviewPaginator()
        {
            // Defaults to the paginator itself; derived classes may return a different paginator
            // for on-screen preview.
            return this;
        }

        public override IDocumentPaginatorSource Source
        {
            get { return new DocumentPaginatorSource(this); }
        }

        /// <summary>
        /// Graph reports also receive the saved legend setting; any other report type throws
        /// `ArgumentException`.
        /// </summary>
        public static ReportPaginator GetPaginator(MTReport report, Size pageSize)
        {
            if (report is MTGraph)
            {
                return new MTGraphPaginator(report as MTGraph, pageSize, Preferences.PrintSettings.GetSettings(ReportType.Graph).Margin, Preferences.PrintSettings.ShowLegend);
            }
            else if (report is MTGrid)
            {
                return new MTGridPaginator(report as MTGrid, pageSize, Preferences.PrintSettings.GetSettings(ReportType.Grid).Margin);
            }
            else if (report is MTStatisticsView)
            {
                return new MTStatisticsPaginator(report as MTStatisticsView, pageSize, Preferences.PrintSettings.GetSettings(ReportType.Statistics).Margin);
            }
            else
                throw new ArgumentException(ExceptionsRes.UnrecognizedReport);
        }

        protected abstract void OnDispose();

        public void Dispose()
        {
            this.OnDispose();
        }

        public Thickness Padding
        {
            get { return _padding; }
            set
            {
                // Hooks fire only on an actual change, so assigning an equal value does not
                // trigger relayout.
                if (_padding == value) return;

                this._padding = value;

                OnPaddingChanged();
            }
        }

        public sealed override Size PageSize
        {
            get { return _pageSize; }
            set
            {
                if (_pageSize == value) return;

                this._pageSize = value;

                OnPageSizeChanged();
            }
        }
    }
}
