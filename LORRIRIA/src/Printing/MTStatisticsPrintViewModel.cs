/*
 * Holds the state that the statistics print layout binds to: the report being printed, visibility
 * flags for each section, the signature and reason texts, a footer, grid sources for datasets and
 * statistics rows, and the current vertical and horizontal page numbers. Most setters skip equal
 * values and raise a change notification under the property's own name. A printing routine can set
 * these between pages so that the bound layout changes which sections it shows.
 * IsMultipleHorizontal, unlike the other properties, is a plain field wrapper that raises no
 * notification.
 */
using System;
using MTCommon;
using VelleNix.Helpers;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Statistics;

namespace LORRIRIA.Printing
{
    public class MTStatisticsPrintViewModel : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Every section flag except SecureReasonVisibility starts Collapsed, so nothing shows
        /// until a caller turns it on. Both grid sources start empty rather than null, so bindings
        /// have a collection from the start.
        /// </summary>
        public MTStatisticsPrintViewModel(Reports.Statistics.MTStatisticsView report)
        {
            _report = report;
            _summaryVisibility = System.Windows.Visibility.Collapsed;
            _datasetsHeaderVisibility = System.Windows.Visibility.Collapsed;
            _datasetsGridVisibility = System.Windows.Visibility.Collapsed;
            _statisticsHeaderVisibility = System.Windows.Visibility.Collapsed;
            _statisticsVisibility = System.Windows.Visibility.Collapsed;
            _secureSignatureVisibility = System.Windows.Visibility.Collapsed;
            _datasetGridSources = new GridDataSource<DatasetSummaryVM>();
            _statisticsGridSources = new GridDataSource<StatisticsGridRow>();
        }

        private bool _isMultipleHorizontal = false;
        public bool IsMultipleHorizontal
        {
            get { return _isMultipleHorizontal; }
            // Raises no change notification, so a binding reads it only when the binding first
            // evaluates or when another notification makes it refresh.
            set { _isMultipleHorizontal = value; }
        }

        private System.Windows.Visibility _summaryVisibility;
        public System.Windows.Visibility SummaryVisibility
        {
            get { return _summaryVisibility; }
            set
            {
                // Object.Equals boxes both enum values and compares them by value, so setting the
                // current visibility again raises no event.
                if (Object.Equals(_summaryVisibility, value))
                    return;

                _summaryVisibility = value;
                OnPropertyChanged("SummaryVisibility");
            }
        }

        private System.Windows.Visibility _datasetsHeaderVisibility;
        public System.Windows.Visibility DatasetsHeaderVisibility
        {
            get { return _datasetsHeaderVisibility; }
            set
            {
                // Calling Equals on the enum field compares by value, the same as Object.Equals in
                // the other setters.
                if (_datasetsHeaderVisibility.Equals(value))
                    return;

                _datasetsHeaderVisibility = value;
                OnPropertyChanged("DatasetsHeaderVisibility");
            }
        }

        private System.Windows.Visibility _datasetsGridVisibility;
        /// <summary>
        /// The field name differs from the property name, but the notification string has to match
        /// the property name DatasetsVisibility for bindings to refresh.
        /// </summary>
        public System.Windows.Visibility DatasetsVisibility
        {
            get { return _datasetsGridVisibility; }
            set
            {
                if (Object.Equals(_datasetsGridVisibility, value))
                    return;

                _datasetsGridVisibility = value;
                OnPropertyChanged("DatasetsVisibility");
            }
        }

        private System.Windows.Visibility _statisticsHeaderVisibility;
        public System.Windows.Visibility StatisticsHeaderVisibility
        {
            get { return _statisticsHeaderVisibility; }
            set
            {
                if (Object.Equals(_statisticsHeaderVisibility, value))
                    return;

                _statisticsHeaderVisibility = value;
                OnPropertyChanged("StatisticsHeaderVisibility");
            }
        }

        private System.Windows.Visibility _statisticsVisibility;
        public System.Windows.Visibility StatisticsVisibility
        {
            get { return _statisticsVisibility; }
            set
            {
                if (Object.Equals(_statisticsVisibility, value))
                    return;
                _statisticsVisibility = value;
                OnPropertyChanged("StatisticsVisibility");
            }
        }

        private System.Windows.Visibility _secureSignatureVisibility;
        public System.Windows.Visibility SecureSignatureVisibility
        {
            get
            {
                return _secureSignatureVisibility;
            }
            set
            {
                if (Object.Equals(_secureSignatureVisibility, value))
                    return;
                _secureSignatureVisibility = value;
                OnPropertyChanged("SecureSignatureVisibility");
            }
        }

        private System.Windows.Visibility _secureReasonVisibility;
        /// <summary>
        /// This flag is not set in the constructor, so it starts at default(Visibility), which is
        /// Visible, unlike the other section flags.
        /// </summary>
        public System.Windows.Visibility SecureReasonVisibility
        {
            get
            {
                return _secureReasonVisibility;
            }
            set
            {
                if (Object.Equals(_secureReasonVisibility, value))
                    return;
                _secureReasonVisibility = value;
                OnPropertyChanged("SecureReasonVisibility");
            }
        }

        private Reports.Statistics.MTStatisticsView _report;
        public Reports.Statistics.MTStatisticsView Report
        {
            get { return _report; }
            set
            {
                // Object.Equals returns true for two nulls and otherwise calls the first value's
                // Equals, so assigning the same report again raises nothing.
                if (Object.Equals(_report, value))
                    return;

                _report = value;
                OnPropertyChanged("Report");
            }
        }

        private string _pageFooter;
        public string PageFooter
        {
            get { return _pageFooter; }
            set
            {
                // Strings compare by content here, so assigning equal footer text, or null over
                // null, raises no event.
                if (Object.Equals(_pageFooter, value))
                    return;

                _pageFooter = value;
                OnPropertyChanged("PageFooter");
            }
        }

        private string _secureSignature;
        public string SecureSignature
        {
            get
            {
                return _secureSignature;
            }
            set
            {
                if (Object.Equals(_secureSignature, value))
                    return;
                _secureSignature = value;
                OnPropertyChanged("SecureSignature");
            }
        }

        private string _secureReason;
        public string SecureReason
        {
            get
            {
                return _secureReason;
            }
            set
            {
                if (Object.Equals(_secureReason, value))
                    return;
                _secureReason = value;
                OnPropertyChanged("SecureReason");
            }
        }

        private GridDataSource<DatasetSummaryVM> _datasetGridSources;
        public GridDataSource<DatasetSummaryVM> DatasetGridSources
        {
            get { return _datasetGridSources; }
            set
            {
                // Replacing the whole grid source raises a notification, but changes made inside
                // the existing source depend on that type's own notifications.
                if (Object.Equals(_datasetGridSources, value))
                    return;

                _datasetGridSources = value;
                OnPropertyChanged("DatasetGridSources");
            }
        }

        private GridDataSource<StatisticsGridRow> _statisticsGridSources;
        public GridDataSource<StatisticsGridRow> StatisticsGridSources
        {
            get { return _statisticsGridSources; }
            set
            {
                if (Object.Equals(_statisticsGridSources, value))
                    return;

                _statisticsGridSources = value;
                OnPropertyChanged("StatisticsGridSources");
            }
        }

        private int _verticalPageNum;
        public int VerticalPageNum
        {
            get { return _verticalPageNum; }
            set
            {
                // Page numbers start at 0 because the field is never initialized, and only an
                // actual change raises a notification.
                if (_verticalPageNum.Equals(value))
                    return;
                _verticalPageNum = value;
                OnPropertyChanged("VerticalPageNum");

            }
        }

        private int _horizontalPageNum;
        public int HorizontalPageNum
        {
            get
            {
                return _horizontalPageNum;
            }
            set
            {
                if (_horizontalPageNum.Equals(value))
                    return;
                _horizontalPageNum = value;
                OnPropertyChanged("HorizontalPageNum");
            }
        }
    }
}
