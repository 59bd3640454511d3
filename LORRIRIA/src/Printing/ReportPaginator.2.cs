/*
 * Serves as the base for paginators that lay out a report on pages of a given size and padding.
 * Subclasses are told through abstract hooks when the padding or page size actually changes and
 * when the paginator is disposed. GetPaginator picks the subclass from the report's runtime type
 * and takes the margin from the saved print preferences for that report type.
 */
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Statistics;
using System;
using System.Windows;
using System.Windows.Documents;

namespace LORRIRIA.Printing
{
    public abstract class ReportPaginator : DocumentPaginator, IDisposable
    {
        protected abstract void OnPaddingChanged();
        protected abstract void OnPageSizeChanged();
        protected abstract void OnDispose();

        /// <summary>
        /// PageSize and Padding are set through their setters, so a subclass's change hooks run
        /// during base construction, before the subclass constructor body. A value equal to the
        /// default zero Size or Thickness triggers no hook.
        /// </summary>
        public ReportPaginator(MTReport report, Size pageSize, Thickness padding)
            : base()
        {
            _report = report;
            PageSize = pageSize;
            Padding = padding;
        }

        MTReport _report;
        public MTReport Report
        {
            get { return _report; }
        }
        /// <summary>
        /// By default the preview uses this paginator itself; a subclass may return a different
        /// one.
        /// </summary>
        public virtual DocumentPaginator GetPreviewPaginator()
        {
            return this;
        }

        public override IDocumentPaginatorSource Source
        {
            get { return new DocumentPaginatorSource(this); }
        }
        /// <summary>
        /// Only graph, grid and statistics reports are supported; any other report type throws
        /// ArgumentException.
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
            else throw new ArgumentException(ExceptionsRes.UnrecognizedReport);
        }

        Thickness _padding;
        public Thickness Padding
        {
            get { return _padding; }
            set
            {
                if (_padding == value) return;
                _padding = value;
                OnPaddingChanged();
            }
        }

        Size _pageSize;
        /// <summary>
        /// Sealed so that a subclass cannot replace the setter and skip OnPageSizeChanged.
        /// </summary>
        public sealed override Size PageSize
        {
            get { return _pageSize; }
            set
            {
                if (_pageSize == value) return;
                _pageSize = value;
                OnPageSizeChanged();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            OnDispose();
        }

        #endregion IDisposable Members

    }
}
