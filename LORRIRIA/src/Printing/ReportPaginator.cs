/*
 * Serves as the base for paginators that lay out a report on pages of a given size and padding. It
 * stores the report and calls abstract hooks whenever the padding or page size actually changes,
 * so that derived types can lay the pages out again. A static factory chooses the derived
 * paginator from the report's runtime type, taking the default margin, and for graphs the legend
 * setting, from the stored print preferences. Subclasses may return a separate paginator for
 * preview.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Statistics;
using LORRIRIA.Properties;
using ObdaLio.Helpers;

namespace LORRIRIA.Printing
{
    public abstract class ReportPaginator : DocumentPaginator, IDisposable
    {
        #region Fields

        private MTReport _report;
        private Thickness _padding;
        private Size _pageSize;

        #endregion

        #region Constructor(s)

        public ReportPaginator(MTReport report, Size pageSize, Thickness padding)
        {
            _report = report;

            // These setters run the abstract hooks from inside this constructor, before a derived
            // constructor's body. The hooks are skipped when a value equals the empty default size
            // or zero thickness.
            PageSize = pageSize;
            Padding = padding;
        }
        #endregion

        #region Properties

        public MTReport Report => _report;
        /// <summary>
        /// By default, the paginator previews itself.
        /// </summary>
        public virtual DocumentPaginator GetPreviewPaginator() { return this; }

        public override IDocumentPaginatorSource Source => new DocumentPaginatorSource(this);

        /// <summary>
        /// Graph reports are the only ones that get a legend setting. Any report type not listed
        /// throws an ArgumentException.
        /// </summary>
        public static ReportPaginator GetPaginator(MTReport report, Size pageSize)
        {
            if(report is MTGraph)
            {
                return new MTGraphPaginator(
                    report as MTGraph,
                    pageSize,
                    Preferences.PrintSettings.GetSettings(ReportType.Graph).Margin,
                    Preferences.PrintSettings.ShowLegend);
            }
            else if(report is MTGrid)
            {
                return new MTGridPaginator(
                    report as MTGrid,
                    pageSize,
                    Preferences.PrintSettings.GetSettings(ReportType.Grid).Margin);
            }
            else if(report is MTStatisticsView)
            {
                return new MTStatisticsPaginator(
                    report as MTStatisticsView,
                    pageSize,
                    Preferences.PrintSettings.GetSettings(ReportType.Statistics).Margin);
            }
            else
            {
                throw new ArgumentException(ExceptionsRes.UnrecognizedReport);
            }
        }

        public Thickness Padding
        {
            get => _padding;
            set
            {
                // Setting an equal value does not run the hook.
                if (_padding == value) return;
                _padding = value;
                OnPaddingChanged();
            }
        }

        /// <summary>
        /// Sealed, so no subclass can bypass the change check or the hook.
        /// </summary>
        public sealed override Size PageSize
        {
            get => _pageSize;
            set
            {
                if (_pageSize == value) return;
                _pageSize = value;
                OnPageSizeChanged();
            }
        }

        #endregion

        #region Methods

        protected abstract void OnPaddingChanged();
        protected abstract void OnPageSizeChanged();
        protected abstract void OnDispose();
        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            OnDispose();
        }

        #endregion
    }
}
