/*
 * Turns statistics into values for a statistics grid and manages which statistics a report holds.
 * Each StatisticsApplicator pairs one statistic with one clipped dataset. It raises a change
 * notice for Result whenever the statistic's calculation or name, the dataset's values, or the
 * view's unit changes. A StatisticsGridRow builds one applicator per statistic for a single
 * dataset and mirrors that dataset's visibility. StatisticsManagementVM edits the report's
 * statistic list, keeps its item order in step with the grid's column order, and gives new
 * statistics a default unit taken from the visible datasets.
 */
using VelleNix.Helpers;
using VelleNix;
using VelleNix.Units;
using MTCommon;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Statistics.StatTypes;
using LORRIRIA.Security;
using ObdaLio.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Statistics
{
	/// <summary>
	/// Class that applies statistics on a ClippedDataset
	/// </summary>
	public class StatisticsApplicator : NotifyPropertyChangedBase
	{
		#region Constants

		private const string RESULT = "Result";
		private const string VALUE = "Value";

		#endregion //Constants

		#region Properties

		private Statistic _CurrentStatistic;
		public Statistic CurrentStatistic
		{
			get { return _CurrentStatistic; }
			set
			{
				if (value == _CurrentStatistic)
					return;

				_CurrentStatistic = value;

				OnPropertyChanged(nameof(CurrentStatistic));
			}
		}

		private ClippedDatasetVM _DatasetVM;
		public ClippedDatasetVM DatasetVM
		{
			get { return _DatasetVM; }
			set
			{
				if (value == _DatasetVM)
					return;

				_DatasetVM = value;

				OnPropertyChanged(nameof(DatasetVM));
			}
		}

		#endregion //Properties

		#region Fields

		PropertyObserver<DSViewStates.ViewStateBase> _viewObserver;
		PropertyObserver<Statistic> _statisticObserver;

		#endregion //Fields

		#region Constructors

		public StatisticsApplicator(Statistic s, ClippedDatasetVM cdvm)
		{
			_CurrentStatistic = s;
			_CurrentStatistic.CalculationChanged += _CurrentStatistic_CalculationChanged;

			DatasetVM = cdvm;
			cdvm.ValuesUpdateEvent += cdvm_ValuesUpdateEvent;
			// When the view's unit changes, a single-unit statistic whose unit is among the base
			// unit's conversions takes the view's new unit. Any other statistic only announces a
			// new Result.
			_viewObserver = new PropertyObserver<DSViewStates.ViewStateBase>(cdvm.ViewState).RegisterHandler(p => p.Unit, val =>
				{
					if(s is SingleUnitDoubleStatistic stat && val.ViewBaseUnit.AllConversionsEU().Contains(stat.Unit))
						stat.Unit = val.Unit;
					else
						RefreshResult();
				});
			// Renaming the statistic also refreshes Result.
			_statisticObserver = new PropertyObserver<Statistic>(_CurrentStatistic).RegisterHandler(p => p.Name, val => RefreshResult());
		}

		#endregion //Constructors

		#region Event Uses

		void _CurrentStatistic_CalculationChanged(object sender, EventArgs e)
		{
			RefreshResult();
		}

		void cdvm_ValuesUpdateEvent(object sender, EventArgs e)
		{
			RefreshResult();
		}

		#endregion //Event Uses

		#region Methods

		/// <summary>
		/// Raises PropertyChangedEvent on result property to tell bindings to refresh
		/// </summary>
		public void RefreshResult()
		{
			// Result is recomputed from the statistic on every read, so raising the change notice
			// is all a refresh needs to do.
			OnPropertyChanged(nameof(Result));
		}

		#endregion //Methods

		#region Result

		public object Result
		{
			get
			{
				// Result and Value differ in the flag passed to GetResult here; Value passes
				// false.
				object ret = _CurrentStatistic.GetResult(DatasetVM, true);

				// Date results are turned into text using the application's date-time format.
				if(ret is DateTime time)
					return time.ToString(Helpers.GetDateTimeFormat());

				return ret;
			}
		}

		#endregion //Result

		#region Value

		public object Value
		{
			get
			{
				double ret = 0;
				string str = _CurrentStatistic.GetResult(DatasetVM, false).ToString();
				// Results of these statistic types are returned as their text form and are never
				// parsed as numbers.
				if (_CurrentStatistic is MKTStatistic ||
					_CurrentStatistic is TimeAboveThreshold ||
					_CurrentStatistic is TimeBelowThreshold ||
					_CurrentStatistic is F0Statistic ||
					_CurrentStatistic is PasteurizationStatistic ||
					_CurrentStatistic is StartTimeStatistic ||
					_CurrentStatistic is EndTimeStatistic)
					return str;
				// Other results become a double when their text parses, for example "12.5" gives
				// 12.5. Text equal to the library's NaN resource gives Double.NaN, and anything
				// else stays as text. Value is recomputed on each read.
				if (Double.TryParse(str, out ret))
					return ret;
				else if (str == VelleNix.Properties.Resources.NaN)
					return Double.NaN;

				return str;
			}
		}

		#endregion //Value
	}

	/// <summary>
	/// Class that represents a row in the Statistics DataGrid
	/// </summary>
    public class StatisticsGridRow : NotifyPropertyChangedBase, IDisposable
	{
		#region Fields

		PropertyObserver<ViewStateBase> _viewObserver;

		#endregion

		#region Properties

		/// <summary>
		/// Keyed by each statistic's UniqueName, so adding two statistics with the same UniqueName
		/// makes Dictionary.Add throw.
		/// </summary>
		Dictionary<string, StatisticsApplicator> _parentStatistics;
		public Dictionary<string, StatisticsApplicator> Stats
		{
			get { return _parentStatistics; }
		}

		ClippedDatasetVM _view;
		public ClippedDatasetVM View
		{
			get { return _view; }
		}

		public string Name
		{
			// For example, header "Ch1", title "Probe" and unit label "°C" give "Ch1 Probe (°C)".
			get { return string.Format("{0} {1} ({2})", View.ViewState.ChannelHeaderText, View.ViewState.Title, View.ViewState.Unit.Label); }
		}

        bool _Visible;
        /// <summary>
        /// Boolean that represents whether or not the data is visible on the graph
        /// </summary>
        public bool Visible
		{
            get
            {
                return _Visible;
            }
            set
            {
                if (value == _Visible)
                    return;

                _Visible = value;
                OnPropertyChanged(nameof(Visible));
            }
        }

		#endregion //Properties

		#region Constructors

		public StatisticsGridRow(IEnumerable<Statistic> items, ClippedDatasetVM view)
		{
			_parentStatistics = new Dictionary<string, StatisticsApplicator>();
			foreach (Statistic s in items)
				_parentStatistics.Add(s.UniqueName, new StatisticsApplicator(s, view));

			_view = view;

			// Visible tracks the view state's Visible flag through this observer and is seeded
			// from it on the next line.
			_viewObserver = new PropertyObserver<ViewStateBase>(_view.ViewState)
				.RegisterHandler(val => val.Visible, val => Visible = val.Visible);

			Visible = view.ViewState.Visible;
		}

		#endregion //Constructors

		#region Methods

		public void AddStatistic(Statistic s)
		{
			_parentStatistics.Add(s.UniqueName, new StatisticsApplicator(s, View));
		}

		public void Refresh()
		{
			foreach (StatisticsApplicator stat in _parentStatistics.Values)
				stat.RefreshResult();
		}

		#endregion //Methods

		#region IDisposable Members

		/// <summary>
		/// After disposal Stats returns null and the dataset view has been disposed, so the row
		/// must not be used again.
		/// </summary>
		public void Dispose()
		{
			_viewObserver?.UnregisterHandler(vs => vs.Visible);
			_viewObserver = null;

			_view?.Dispose();

			_parentStatistics = null;
		}


		#endregion
	}

	/// <summary>
	/// Class that manages updating the Statistics VM
	/// </summary>
    public class StatisticsManagementVM : ReportItemManagementVM<Statistic, MTStatisticsView>
	{
		/// <summary>
		/// Manages the statistics of the given view; items are listed by their Name.
		/// </summary>
		public StatisticsManagementVM(MTStatisticsView report) : base(report, "Item.Name")
		{
		}

		#region Overrides
		#region Properties
		public override string DialogTitle
		{
			get { return string.Format(StatisticsRes.StatsWindowTitleFormat, Report.Title); }
		}
		public override string ItemListHeaderText
		{
			get { return (StatisticsRes.CurrentStatistics); }
		}
		public override string PropertiesHeaderText
		{
			get { return Resources.Options; }
		}
		public override string SelectionDialogTitle
		{
			get { return Resources.AddStatistic; }
		}
		public override string NoneAddedText
		{
			get { return StatisticsRes.NoStatisticsAdded; }
		}
		public override string NoneSelectedText
		{
			get { return StatisticsRes.NoStatisticSelected; }
		}
		#endregion //Properties
		#region Methods
        protected override void PopulateItemsOverride()
        {
			// The first two grid columns are fixed ones. Each later column is taken to belong to
			// the statistic at the same index in Report.Statistics.
			List<DataGridColumn> columns = (Report.Content as StatisticsWindow).StatGrid.Columns.ToList();
			List<Tuple<int, int>> indexPairs = new List<Tuple<int, int>>();
			int[] standardIndices = { columns[0].DisplayIndex, columns[1].DisplayIndex };
			//strip the standard stuff out
			columns = columns.Skip(2).ToList();
			// Each pair maps a statistic's index to its position among statistic columns only.
			// That position is its display index minus the fixed columns shown before it. For
			// example, fixed columns at 0 and 5 and a statistic column at 3 give 3 - 1 = 2.
			for (int i = 0; i < Report.Statistics.Count; i++)
				indexPairs.Add(new Tuple<int, int>(i, columns[i].DisplayIndex - standardIndices.Count(a => a < columns[i].DisplayIndex)));

			bool needsMove;

			// needsMove ends a pass as true only if that pass made no move, so passes repeat until
			// Items follows column order. Single throws for an item missing from
			// Report.Statistics, since IndexOf then returns -1 and no pair matches.
			do
			{
				needsMove = true;
				for (int i = 0; i < Items.Count; i++)
				{
					var index = Report.Statistics.IndexOf(Items[i].Item);
					var pair = indexPairs.Single(a => a.Item1 == index);

					if (i != pair.Item2)
					{
						Items.Move(i, pair.Item2);
						needsMove = false;
					}
				}
			}
			while (!needsMove);

			// Units is filled only here, after the items are ordered.
			PopulatePotentialUnits();
        }

		protected virtual void PopulatePotentialUnits()
		{
			// Only visible dataset views supply units, and each unit is listed once.
			var visible = Report.Children.OfType<DatasetViewState>().Where(a => a.Visible);
			var units = new List<Unit>(visible.Select(a => a.Unit).Distinct());

			// Each call replaces the Units collection with a new one.
			Units = new System.Collections.ObjectModel.ObservableCollection<Unit>(units);
		}

		protected override IEnumerable<Statistic> GetCurrentReportItems()
		{
            return Report.Statistics;
		}

        protected override void ProcessAddItem(Statistic item)
        {
            Report.Statistics.Add(item);
            // Each add, like each remove below, writes an audit trail entry naming the statistic
            // and the report's title.
            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.AddedStatisticToReportFormat, item.Name, Report.Title));
        }

        protected override void ProcessRemoveItem(Statistic item)
        {
            Report.Statistics.Remove(item);
            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.RemovedStatisticFromReportFormat, item.Name, Report.Title));
        }

        protected override void ProcessMove(int oldIndex, int newIndex)
        {
			List<DataGridColumn> columns = (Report.Content as StatisticsWindow).StatGrid.Columns.ToList();
			List<Tuple<int, int>> indexPairs = new List<Tuple<int, int>>();
			int[] standardIndices = { columns[0].DisplayIndex, columns[1].DisplayIndex };
			//strip the standard stuff out
			columns = columns.Skip(2).ToList();

			// Item positions are turned into Report.Statistics indices and, through them, into
			// grid columns, because columns follow Report.Statistics order.
			int oldIndexReport = Report.Statistics.IndexOf(Items[oldIndex].Item);
			int newIndexReport = Report.Statistics.IndexOf(Items[newIndex].Item);

			int oldDisplayIndex = columns[oldIndexReport].DisplayIndex;
			int newDisplayIndex = columns[newIndexReport].DisplayIndex;

			var itemToMove = columns.FirstOrDefault(a => a.DisplayIndex == oldDisplayIndex);

			// Only the moved column's DisplayIndex is set, to the target's; the DataGrid shifts
			// the columns in between. Report.Statistics itself is not reordered here.
			if (itemToMove != null)
				itemToMove.DisplayIndex = newDisplayIndex;
        }

		protected override Statistic CreateNewItem(Statistic selectedItem)
		{
			var s = selectedItem.Clone() as Statistic;

			if (s is ISetUnitDefault isu)
			{
				// The default unit is the first visible unit, else the first child view's unit. If
				// the report has no children, null is passed on.
				Unit u = Units.FirstOrDefault();

				if (u == null && Report.Children.Any())
					u = Report.Children.First().Unit;

				isu.SetUnitDefault(u);
			}

			return s;
		}

		protected override ObdaLio.ViewModels.ViewModelBase<Statistic> GetItemVM(Statistic item)
		{
			// Each statistic is shown in the list through a StatisticVM.
			return new StatisticVM(item);
		}
		#endregion //Methods
		#endregion //Overrides		

		public ObservableCollection<Unit> Units { get; private set; }
	}
}
