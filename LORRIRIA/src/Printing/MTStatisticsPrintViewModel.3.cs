/*
 * Holds the bindable state for printing a statistics report: which sections are shown, the two
 * grid data sources, the report itself, page position numbers and footer and signature text. Every
 * property except IsMultipleHorizontal compares the new value with the stored one and raises
 * OnPropertyChanged only when the value differs, so assigning the same value again notifies
 * nothing. The constructor collapses six of the seven visibility flags and creates both grid
 * sources empty. Callers are left to set the report content, page numbers and text afterwards.
 */
using MTCommon;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Statistics;
using System.Windows;

namespace LORRIRIA.Printing
{
    public class MTStatisticsPrintViewModel : NotifyPropertyChangedBase
    {
        #region Fields
        /// <summary>
        /// These six flags start Collapsed in the constructor, so nothing bound to them is shown
        /// until a caller sets it to Visible.
        /// </summary>
        private Visibility _summaryVisibility;
        private Visibility _datasetsHeaderVisibility;
        private Visibility _datasetsGridVisibility;
        private Visibility _statisticsHeaderVisibility;
        private Visibility _statisticsVisibility;
        private Visibility _secureSignatureVisibility;
        /// <summary>
        /// Both grid sources are created empty in the constructor, so bindings see a non-null
        /// source before any rows are supplied.
        /// </summary>
        private GridDataSource<DatasetSummaryVM> _datasetGridSources;
        private GridDataSource<StatisticsGridRow> _statisticsGridSources;
        /// <summary>
        /// Set from the constructor argument, which may be null, and replaceable later through
        /// Report.
        /// </summary>
        private MTStatisticsView _report;
        /// <summary>
        /// The two page numbers start at 0 and are not range-checked when set.
        /// </summary>
        private int _verticalPageNum;
        private int _horizontalPageNum;
        /// <summary>
        /// The footer, signature and reason strings stay null until assigned. Because Equals(null,
        /// null) is true, setting null again raises no notification.
        /// </summary>
        private string _pageFooter;
        private string _secureSignature;
        private string _secureReason;
        /// <summary>
        /// Unlike the other six flags, this one is not set in the constructor, so it starts at
        /// default(Visibility), which is Visible.
        /// </summary>
        private Visibility _secureReasonVisibility;
        #endregion

        #region C'tor
        public MTStatisticsPrintViewModel(MTStatisticsView report)
        {
            this._report = report;
            this._summaryVisibility = Visibility.Collapsed;
            this._datasetsHeaderVisibility = Visibility.Collapsed;
            this._datasetsGridVisibility = Visibility.Collapsed;
            this._statisticsHeaderVisibility = Visibility.Collapsed;
            this._statisticsVisibility = Visibility.Collapsed;
            this._secureSignatureVisibility = Visibility.Collapsed;
            this._datasetGridSources = new GridDataSource<DatasetSummaryVM>();
            this._statisticsGridSources = new GridDataSource<StatisticsGridRow>();

        }
        #endregion

        #region Auto-Implemented Properties
        /// <summary>
        /// This is the only property here that raises no OnPropertyChanged, so a change to it is
        /// not announced to bindings.
        /// </summary>
        public bool IsMultipleHorizontal { get; set; }
        #endregion
        #region Properties

        #region Visibility Properties
        public Visibility SummaryVisibility
        {
            get => this._summaryVisibility;
            set
            {
                // The static Equals boxes both enum values and compares them by value. A no-op
                // assignment returns early and raises no notification.
                if (Equals(this._summaryVisibility, value)) return;
                this._summaryVisibility = value;
                OnPropertyChanged(nameof(SummaryVisibility));
            }
        }

        public Visibility DatasetsHeaderVisibility
        {
            get => this._datasetsHeaderVisibility;
            set
            {
                // The instance Equals on the enum gives the same value comparison as the static
                // form used by the other flags.
                if (this._datasetsHeaderVisibility.Equals(value)) return;
                this._datasetsHeaderVisibility = value;
                OnPropertyChanged(nameof(DatasetsHeaderVisibility));
            }
        }

        /// <summary>
        /// The exposed name DatasetsVisibility is backed by _datasetsGridVisibility, and the
        /// notification uses the property name, not the field name.
        /// </summary>
        public Visibility DatasetsVisibility
        {
            get => this._datasetsGridVisibility;
            set
            {
                if (Equals(this._datasetsGridVisibility, value)) return;
                this._datasetsGridVisibility = value;
                OnPropertyChanged(nameof(DatasetsVisibility));
            }
        }

        public Visibility StatisticsHeaderVisibility
        {
            get => this._statisticsHeaderVisibility;
            set
            {
                if (Equals(this._statisticsHeaderVisibility, value)) return;
                this._statisticsHeaderVisibility = value;
                OnPropertyChanged(nameof(StatisticsHeaderVisibility));
            }
        }

        public Visibility StatisticsVisibility
        {
            get => this._statisticsVisibility;
            set
            {
                if (Equals(this._statisticsVisibility, value)) return;
                this._statisticsVisibility = value;
                OnPropertyChanged(nameof(StatisticsVisibility));
            }
        }

        public Visibility SecureSignatureVisibility
        {
            get => this._secureSignatureVisibility;
            set
            {
                if (Equals(this._secureSignatureVisibility, value)) return;
                this._secureSignatureVisibility = value;
                OnPropertyChanged(nameof(SecureSignatureVisibility));
            }

        }

        public Visibility SecureReasonVisibility
        {
            get => this._secureReasonVisibility;
            set
            {
                if (Equals(this._secureReasonVisibility, value)) return;
                this._secureReasonVisibility = value;
                OnPropertyChanged(nameof(SecureReasonVisibility));
            }
        }
        #endregion

        #region Main Inputs
        /// <summary>
        /// The static Equals checks for null first and then uses the report type's own Equals.
        /// Without an override, only assigning the same instance is skipped.
        /// </summary>
        public MTStatisticsView Report
        {
            get => this._report;
            set
            {
                if (Equals(this._report, value)) return;
                this._report = value;
                OnPropertyChanged(nameof(Report));
            }
        }
        #endregion

        #region Signature/Footer
        public string PageFooter
        {
            get => this._pageFooter;
            set
            {
                // Strings compare by content, so assigning an equal but separate string does not
                // notify.
                if (Equals(this._pageFooter, value)) return;
                this._pageFooter = value;
                OnPropertyChanged(nameof(PageFooter));
            }
        }

        public string SecureSignature
        {
            get => this._secureSignature;
            set
            {
                if (Equals(this._secureSignature, value)) return;
                this._secureSignature = value;
                OnPropertyChanged(nameof(SecureSignature));
            }
        }

        public string SecureReason
        {
            get => this._secureReason;
            set
            {
                if (Equals(this._secureReason, value)) return;
                this._secureReason = value;
                OnPropertyChanged(nameof(SecureReason));
            }
        }
        #endregion

        #region Datasets Grid
        public GridDataSource<DatasetSummaryVM> DatasetGridSources
        {
            get => this._datasetGridSources;
            set
            {
                // Only replacing the whole source object raises a notification. Changes made
                // inside the existing GridDataSource are not reported by this setter.
                if (Equals(this._datasetGridSources, value)) return;
                this._datasetGridSources = value;
                OnPropertyChanged(nameof(DatasetGridSources));
            }
        }

        #endregion

        #region Report Statistics
        public GridDataSource<StatisticsGridRow> StatisticsGridSources
        {
            get => this._statisticsGridSources;
            set
            {
                if (Equals(this._statisticsGridSources, value)) return;
                this._statisticsGridSources = value;
                OnPropertyChanged(nameof(StatisticsGridSources));
            }
        }

        public int VerticalPageNum
        {
            get => this._verticalPageNum;
            set
            {
                // Setting the same number again raises no notification. Any other value, negative
                // ones included, is stored and announced.
                if (this._verticalPageNum.Equals(value)) return;
                this._verticalPageNum = value;
                OnPropertyChanged(nameof(VerticalPageNum));
            }
        }

        public int HorizontalPageNum
        {
            get => this._horizontalPageNum;
            set
            {
                if (this._horizontalPageNum.Equals(value)) return;
                this._horizontalPageNum = value;
                OnPropertyChanged(nameof(HorizontalPageNum));
            }
        }
        #endregion
        #endregion
    }
}
