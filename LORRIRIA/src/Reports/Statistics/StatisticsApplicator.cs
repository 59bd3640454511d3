using VelleNix.Reports.Common.ViewModels;
using VelleNix.Reports.Service.ReportItems;
using VelleNix.Reports.Service.ReportItems.Statistics;
using VelleNix.Reports.Service.ReportItems.ViewStates;
using ObdaLio.ViewModels;
using System;
using System.Linq;
using System.Windows;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Statistics.StatTypes;

namespace LORRIRIA.Reports.Statistics
{
    /// <summary>
    /// Applicator that gets the statistic values Statistics that are calculated and applied to a channel
    /// </summary>
    public class StatisticsApplicator : MTCommon.NotifyPropertyChangedBase
    {
        private const string RESULT = "Result";
        private const string VALUE = "Value";

        private LORRIRIA.Reports.Statistics.StatTypes.Statistic _CurrentStatistic = null;
        private ClippedDatasetVM _DatasetVM = null;
        private PropertyObserver<ViewStateBase> _viewObserver;
        private PropertyObserver<LORRIRIA.Reports.Statistics.StatTypes.Statistic> _statisticObserver;

        /// <summary>
        /// Standard Constructor
        /// </summary>
        /// <param name="s">Statistic to calculate</param>
        /// <param name="cdvm">Clipped Dataset View Model to calculate on</param>
        public StatisticsApplicator(LORRIRIA.Reports.Statistics.StatTypes.Statistic s, ClippedDatasetVM cdvm)
        {
            _CurrentStatistic = s;
            // A recalculation of the statistic re-raises Result so that the grid cell shows the
            // new figure.
            CurrentStatistic.CalculationChanged += new EventHandler(_CurrentStatistic_CalculationChanged);
            DatasetVM = cdvm;
            cdvm.ValuesUpdateEvent += new EventHandler(cdvm_ValuesUpdateEvent);
            // When the view's unit changes, a single-unit statistic follows it if its current unit
            // is one of the base unit's conversions. Otherwise only Result is re-raised, so the
            // cell is read again.
            _viewObserver = new PropertyObserver<ViewStateBase>(cdvm.ViewState).RegisterHandler(x => x.Unit, (view) =>
            {
                var sus = s as SingleUnitDoubleStatistic;
                if (sus != null && view.ViewBaseUnit.AllConversionsEU().Contains(sus.Unit))
                {
                    sus.Unit = view.Unit;
                }
                else
                {
                    OnPropertyChanged(nameof(Result));
                }
            });
            // A rename refreshes both Result and Value for this cell.
            _statisticObserver = new PropertyObserver<LORRIRIA.Reports.Statistics.StatTypes.Statistic>(_CurrentStatistic)
                            .RegisterHandler(x=>x.Name, (stat)=>
                            {
                                OnPropertyChanged(nameof(Result));
                                OnPropertyChanged(nameof(Value));
                            });
        }


        /// <summary>
        /// Gets or sets the current statistic.
        /// </summary>
        /// <value>
        /// The current statistic.
        /// </value>
        public LORRIRIA.Reports.Statistics.StatTypes.Statistic CurrentStatistic
        {
            get { return _CurrentStatistic; }
            set
            {
                if (value == _CurrentStatistic)
                    return;

                _CurrentStatistic = value;
                OnPropertyChanged("CurrentStatistic");
            }
        }


        /// <summary>
        /// Gets or sets the dataset VM.
        /// </summary>
        /// <value>
        /// The dataset VM.
        /// </value>
        public ClippedDatasetVM DatasetVM
        {
            get { return _DatasetVM; }
            set
            {
                if (value == _DatasetVM)
                    return;

                _DatasetVM = value;
                OnPropertyChanged("DatasetVM");
            }
        }


        private void _CurrentStatistic_CalculationChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(Result));
        }

        private void cdvm_ValuesUpdateEvent(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(Result));
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <value>
        /// The result as an object.
        /// </value>
        public object Result
        {
            get
            {
                // Display text is requested with true as the second argument. Value requests the
                // same statistic with asValue false.
                object result = _CurrentStatistic.GetResult(DatasetVM, true);
                // DateTime results are turned into text with the application's date-time format.
                // Any other result is passed through unchanged.
                return result is DateTime ? ((DateTime)result).ToString(Helpers.GetDateTimeFormat()) : result;
            }
        }


        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value to use in calculations as an object.
        /// </value>
        public object Value
        {
            get
            {
                double val = 0;
                string result = _CurrentStatistic.GetResult(DatasetVM, asValue: false).ToString();

                // Statistics of these types are returned as text
                if (_CurrentStatistic is MKTStatistic || _CurrentStatistic is TimeAboveThreshold || _CurrentStatistic is TimeBelowThreshold
                    || _CurrentStatistic is F0Statistic || _CurrentStatistic is PasteurizationStatistic
                    || _CurrentStatistic is StartTimeStatistic || _CurrentStatistic is EndTimeStatistic)
                
                        return result;

                // attempt to parse the result into a double value
                if (Double.TryParse(result, out val))
                    return val;
                // Otherwise return NaN if the result is the error text
                else if (result == Properties.Resources.E)
                    return Double.NaN; 
                else return result;      
            }
        }
    }
}
