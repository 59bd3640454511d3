/*
 * Holds the bindable state of a printed statistics report: visibility flags for the summary,
 * dataset and statistics sections and for the secure signature and reason, the report view, grid
 * sources for dataset and statistics rows, page numbers, and footer and signature text. Every
 * property except IsMultipleHorizontal raises PropertyChanged through the inherited
 * OnPropertyChanged under its own property name, and only when the new value differs from the
 * stored one. The constructor collapses most sections and creates empty grid sources before any
 * binding reads them.
 */
using MTCommon;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Statistics;
using System.Windows;

namespace LORRIRIA.Printing
{
    public class MTStatisticsPrintViewModel : NotifyPropertyChangedBase
    {
        /// <summary>
        /// The constructor sets this to Collapsed, so the summary stays hidden until a caller
        /// assigns Visible.
        /// </summary>
        private Visibility _summaryVisibility;
        public Visibility SummaryVisibility
        {
            get { return _summaryVisibility; }
            set
            {
                // Assigning the current value returns early, so repeated assignments raise no
                // PropertyChanged and bound views are not refreshed needlessly.
                if (_summaryVisibility.Equals(value))
                    return;
                _summaryVisibility = value;
                OnPropertyChanged("SummaryVisibility");
            }
        }

        private Visibility _datasetsHeaderVisibility;
        public Visibility DatasetsHeaderVisibility
        {
            get { return _datasetsHeaderVisibility; }
            set
            {
                if (_datasetsHeaderVisibility.Equals(value))
                    return;
                _datasetsHeaderVisibility = value;
                OnPropertyChanged("DatasetsHeaderVisibility");
            }
        }

        private Visibility _datasetsGridVisibility;
        /// <summary>
        /// The notification name must match this property's name, DatasetsVisibility, not the
        /// backing field's name, or bindings on this property would not refresh.
        /// </summary>
        public Visibility DatasetsVisibility
        {
            get { return _datasetsGridVisibility; }
            set
            {
                if (_datasetsGridVisibility.Equals(value))
                    return;
                _datasetsGridVisibility = value;
                OnPropertyChanged("DatasetsVisibility");
            }
        }

        private Visibility _statisticsHeaderVisibility;
        public Visibility StatisticsHeaderVisibility
        {
            get { return _statisticsHeaderVisibility; }
            set
            {
                if (_statisticsHeaderVisibility.Equals(value))
                    return;
                _statisticsHeaderVisibility = value;
                OnPropertyChanged("StatisticsHeaderVisibility");
            }
        }

        private Visibility _statisticsVisibility;
        public Visibility StatisticsVisibility
        {
            get { return _statisticsVisibility; }
            set
            {
                if (_statisticsVisibility.Equals(value))
                    return;
                _statisticsVisibility = value;
                OnPropertyChanged("StatisticsVisibility");
            }
        }

        private Visibility _secureSignatureVisibility;
        public Visibility SecureSignatureVisibility
        {
            get { return _secureSignatureVisibility; }
            set
            {
                if (_secureSignatureVisibility.Equals(value))
                    return;
                _secureSignatureVisibility = value;
                OnPropertyChanged("SecureSignatureVisibility");
            }
        }

        private Visibility _secureReasonVisibility;
        public Visibility SecureReasonVisibility
        {
            get { return _secureReasonVisibility; }
            set
            {
                if (_secureReasonVisibility.Equals(value))
                    return;
                _secureReasonVisibility = value;
                OnPropertyChanged("SecureReasonVisibility");
            }
        }

        private MTStatisticsView _report;
        public MTStatisticsView Report
        {
            get
            {
                return _report;
            }
            set
            {
                // object.Equals accepts null on either side, so assigning null while the report is
                // already null raises nothing; only a value that does not compare equal notifies
                // bindings on Report.
                if (object.Equals(_report, value))
                    return;
                _report = value;
                OnPropertyChanged("Report");
            }
        }

        /// <summary>
        /// Created empty in the constructor; replacing the whole source raises DatasetGridSources,
        /// while changes inside an existing source raise nothing from this class.
        /// </summary>
        private GridDataSource<DatasetSummaryVM> _datasetGridSources;
        public GridDataSource<DatasetSummaryVM> DatasetGridSources
        {
            get
            {
                return _datasetGridSources;
            }
            set
            {
                if (object.Equals(_datasetGridSources, value))
                    return;
                _datasetGridSources = value;
                OnPropertyChanged("DatasetGridSources");
            }
        }

        private GridDataSource<StatisticsGridRow> _statisticsGridSources;
        public GridDataSource<StatisticsGridRow> StatisticsGridSources
        {
            get
            {
                return _statisticsGridSources;
            }
            set
            {
                if (object.Equals(_statisticsGridSources, value))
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
                if (_verticalPageNum.Equals(value))
                    return;
                _verticalPageNum = value;
                OnPropertyChanged("VerticalPageNum");
            }
        }

        private int _horizontalPageNum;
        public int HorizontalPageNum
        {
            get { return _horizontalPageNum; }
            set
            {
                if (_horizontalPageNum.Equals(value))
                    return;
                _horizontalPageNum = value;
                OnPropertyChanged("HorizontalPageNum");
            }
        }

        private string _pageFooter;
        public string PageFooter
        {
            get { return _pageFooter; }
            set
            {
                // object.Equals compares string text, so an equal string held in a different
                // instance raises no notification, while null and an empty string count as
                // different values.
                if (object.Equals(_pageFooter, value))
                    return;
                _pageFooter = value;
                OnPropertyChanged("PageFooter");
            }
        }

        private string _secureSignature;
        public string SecureSignature
        {
            get { return _secureSignature; }
            set
            {
                if (object.Equals(_secureSignature, value))
                    return;
                _secureSignature = value;
                OnPropertyChanged("SecureSignature");
            }
        }

        private string _secureReason;
        public string SecureReason
        {
            get { return _secureReason; }
            set
            {
                if (object.Equals(_secureReason, value))
                    return;
                _secureReason = value;
                OnPropertyChanged("SecureReason");
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no PropertyChanged, so a binding that
        /// reads IsMultipleHorizontal is not refreshed when it is assigned later.
        /// </summary>
        private bool _isMultipleHorizontal;
        public bool IsMultipleHorizontal
        {
            get { return _isMultipleHorizontal; }
            set
            {
                _isMultipleHorizontal = value;
            }
        }

        public MTStatisticsPrintViewModel(MTStatisticsView report)
        {
            // Fields are assigned directly rather than through the properties, so construction
            // raises no PropertyChanged events.
            _report = report;
            _summaryVisibility = Visibility.Collapsed;
            _datasetsHeaderVisibility = Visibility.Collapsed;
            _datasetsGridVisibility = Visibility.Collapsed;
            _statisticsHeaderVisibility = Visibility.Collapsed;
            _statisticsVisibility = Visibility.Collapsed;
            // SecureReasonVisibility is not assigned here and keeps the enum default,
            // Visibility.Visible, unlike the other visibility flags.
            _secureSignatureVisibility = Visibility.Collapsed;
            // Both grid sources start empty rather than null, so bindings and callers can read
            // them before anything else is assigned.
            _datasetGridSources = new GridDataSource<DatasetSummaryVM>();
            _statisticsGridSources = new GridDataSource<StatisticsGridRow>();
        }
    }
}
