/*
 * Hosts a DynamicDataDisplay ChartPlotter inside a report and binds its viewport, cursor, mouse
 * mode, background and context menu to bindable properties on the report. Regular constructors
 * share one order: SetDefaults builds the plotter, collections and handlers, then the constructor
 * applies its own data (a dataset, a base report's children or explicit chart settings), then
 * FinalizeInit attaches handlers, and only then is _isInitializing cleared. The serialization
 * constructor instead unlocks the report, runs SetDefaults and parks the stored providers, axis
 * placements, viewport rectangles and value lines in temporary fields. View is bound two-way to
 * the plotter's visible rectangle, so chart navigation flows back into the report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Navigation;
using Microsoft.Research.DynamicDataDisplay.ViewportConstraints;
using PRIRONOR;
using ObdaLio;
using LORRIRIA.Properties;
using LORRIRIA.Reports.Grid.Models;
using CA = ObdaLio.CultureAwareBinding;
using Resources = LORRIRIA.Properties.Resources;

namespace LORRIRIA.Reports.Graph
{
	/// <summary>
	/// This graph supports VelleNix chart elements
	/// </summary>
	[Serializable]
	public partial class MTGraph : MTReport
	{
		// Has users supplied aggregations?
		private DataGraphProviderViewModel _aggregator = null;
		/// <summary>
		/// Created on the first read with this graph as its owner, then reused by every later read.
		/// </summary>
		public DataGraphProviderViewModel DGVAggregator
		{
			get
			{
				if (_aggregator == null)
					_aggregator = new DataGraphProviderViewModel(this);
				return _aggregator;
			}
		}

		/// <summary>
		/// The report's content is the plotter built in SetDefaults, so whatever displays the
		/// report shows that plotter.
		/// </summary>
		public override object Content { get { return _chart; } }
		private System.Windows.Media.Brush _BackgroundBrush;
		public System.Windows.Media.Brush BackgroundBrush
		{
			get { return _BackgroundBrush; }
			// The brush is pushed straight onto the plotter's central grid, so _chart must already
			// exist; SetDefaults creates the chart before its own assignment, and the
			// serialization constructor runs SetDefaults before reading "backgroundBrush".
			set
			{
				if (value == _BackgroundBrush)
					return;
				_BackgroundBrush = value;
				_chart.CentralGrid.Background = _BackgroundBrush;
				OnPropertyChanged("BackgroundBrush");
				UpdateLastUser();
			}
		}

		public ObservableCollection<DataGraphProvider> Providers { get; set; }

		public ObservableCollection<GraphAnnotation> Annotations { get; set; }
		public int SelectedIndex { get; private set; }

		public DataGraphProvider SelectedGraph
		{
			get { return _cursorGraph; }
			// Assigning null does not leave the graph without a selection: it clears the cursor
			// and the selected flag of every child view, then falls back to the first visible
			// provider, which is null only when no provider is visible. Assigning a provider marks
			// its view selected but does not clear other views here.
			set
			{
				if (_cursorGraph != value)
				{
					if (value == null)
					{
						_cursorGraph = null;
						_cursor.DeSelect();
						foreach (DSViewStates.ViewStateBase child in Children)
						{
							child.IsSelected = false;
						}
						_cursorGraph = Providers.FirstOrDefault(a => a.Visible);
						UpdateSelectedGraph();
						OnPropertyChanged("SelectedGraph");
						return;
					}
					_cursorGraph = value;
					_cursorGraph.View.IsSelected = true;
					UpdateSelectedGraph();
					OnPropertyChanged("SelectedGraph");
				}
			}
		}

		private eMouseFunction _mouseFunction;

		public eMouseFunction MouseFunction
		{
			get { return _mouseFunction; }
			// The mode is forwarded to the plotter's mouse navigation; an unchanged value raises
			// no notification.
			set
			{
				if (value != _mouseFunction)
				{
					_mouseFunction = value;
					_chart.MouseNavigation.MouseFunction = _mouseFunction;
					OnPropertyChanged("MouseFunction");
				}
			}
		}
		private DataRect _View;
		public DataRect View
		{
			get { return _View; }
			// While the report is locked and editable, new rectangles are ignored; a read-only
			// report still accepts them but never records a last user. For example, IsLocked true
			// and IsReadOnly false leaves _View unchanged.
			set
			{
				if (value == _View || (IsLocked && !IsReadOnly))
					return;
				_View = value;
				OnPropertyChanged("View");
				if (!IsReadOnly)//sometimes we want it to stay read-only
					UpdateLastUser();
			}
		}

		private ObjectCollection _GraphCommands = new ObjectCollection();
		public ObjectCollection GraphCommands
		{
			get { return _GraphCommands; }
			set
			{
				if (value == _GraphCommands)
					return;
				_GraphCommands = value;
				OnPropertyChanged("GraphCommands");
			}
		}

		private ObjectCollection _HorizontalAxisCommands = new ObjectCollection();
		public ObjectCollection HorizontalAxisCommands
		{
			get { return _HorizontalAxisCommands; }
			set
			{
				if (value == _HorizontalAxisCommands)
					return;
				_HorizontalAxisCommands = value;
				OnPropertyChanged("HorizontalAxisCommands");
			}
		}

		public override ReportType Type { get { return ReportType.Graph; } }

		private bool isVerticalLocked = false;
		public bool IsVerticalLocked
		{
			get { return isVerticalLocked; }
			private set
			{
				if (isVerticalLocked == value)
					return;
				isVerticalLocked = value;
				OnPropertyChanged("IsVerticalLocked");
			}
		}

		private bool isHorizontalAutoscrolling = false;
		public bool IsHorizontalAutoscrolling
		{
			get { return isHorizontalAutoscrolling; }
			private set
			{
				if (isHorizontalAutoscrolling == value)
					return;
				isHorizontalAutoscrolling = value;
				OnPropertyChanged("IsHorizontalAutoscrolling");
			}
		}

		/// <summary>
		/// Exposed only as IEnumerable so callers cannot change the list directly.
		/// </summary>
		private List<AxisInfo> axes = new List<AxisInfo>();
		public IEnumerable<AxisInfo> Axes { get { return axes; } }

		private List<int> leftNums = new List<int>();
		private List<int> rightNums = new List<int>();

		/// <summary>
		/// Value lines read during deserialization; the empty array means a stream without
		/// "valuelines" leaves an empty array rather than null.
		/// </summary>
		private ValueLine[] _tempLines = new ValueLine[] { };

		private readonly ObservableCollection<ValueLine> _valueLines = new ObservableCollection<ValueLine>();
		public ObservableCollection<ValueLine> ValueLines { get { return _valueLines; } }

		private readonly List<TimeMarkerLine> _timeLines = new List<TimeMarkerLine>();
		private IList<DataGraphProvider> _tempDeserializationProviders = new ObservableCollection<DataGraphProvider>();

		private GraphDatasetNormaliser _normaliser;
		internal GraphDatasetNormaliser Normaliser { get { return _normaliser; } }

		private ChartPlotter _chart;
		public ChartPlotter Chart { get { return _chart; } }

		private bool _chartLoaded = false;
		private Microsoft.Research.DynamicDataDisplay.Charts.Navigation.CursorCoordinateGraph _cursor;
		private DataGraphProvider _cursorGraph;

		/// <summary>
		/// Axis placements from the stream; stays null when the stream has no "axes" entry.
		/// </summary>
		private List<Tuple<AxisPlacement, int>> tempPlaces;
		private Rect _tempViewportWindow;
		private bool _tempWasLocked;
		private TimeSpan? _graphTimeZoneOffset;
		private IEnumerable<Rect> _tempPlotterViews;
		private List<GraphAnnotationViewModel> annotationVMs;
		private ObservableCollection<LORRIRIA.Helper_Classes.CommandViewModel> _valueLineCommands;
		private ObservableCollection<LORRIRIA.Helper_Classes.CommandViewModel> _timeMarkerCollectionCommands;
		private bool doZoom;
		private bool _smallHeight;
		private double _hysteresisHeight;
		private MTNumericTicksProvider _ticksProvider = new MTNumericTicksProvider();
		private AxisPlacement lastPlacement = AxisPlacement.Right;

		/// <summary>
		/// Stays true through each constructor until its final statement.
		/// </summary>
		protected override bool IsInitializing { get { return _isInitializing; } }
		private bool _isInitializing = true;

		internal MTGraph()
		{
			InitializeDefaultGraph();
			FinalizeInit();
			_isInitializing = false;
		}

		protected MTGraph(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
			_GraphCommands = new ObjectCollection();
			_HorizontalAxisCommands = new ObjectCollection();
			_ticksProvider = new MTNumericTicksProvider();
			_isInitializing = true;
			lastPlacement = AxisPlacement.Right;
			// These collections are replaced before SetDefaults runs, so the handler that
			// SetDefaults attaches to _valueLines lands on the collection actually kept.
			_tempDeserializationProviders = new ObservableCollection<DataGraphProvider>();
			_tempLines = new ValueLine[] { };
			_valueLines = new ObservableCollection<ValueLine>();
			_timeLines = new List<TimeMarkerLine>();
			axes = new List<AxisInfo>();
			leftNums = new List<int>();
			rightNums = new List<int>();
			
			// Unlocking first lets setters gated by IsLocked, such as View, accept restored
			// values; _tempWasLocked keeps the original state.
			_tempWasLocked = IsLocked;
			if (_tempWasLocked)
				Unlock();
			SetDefaults();

			VelleNix.DebugOut.WriteLine(VelleNix.DebugLevels.CommonReport, ctxt.State == StreamingContextStates.Persistence ? "Reading {0}form EEPROM" : "Reading {0}from Disk");

			GraphAnnotation[] annotations = null;
			// Walking the stored entries means a missing key just leaves the default or temporary
			// value in place, and unknown names are skipped.
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
			{
				SerializationEntry entry = enumerator.Current;
				switch (entry.Name)
				{
					case "backgroundBrush":
						// The colour is stored as one packed 32-bit integer and rebuilt as a solid
						// brush, which the setter applies to the chart.
						BackgroundBrush = new SolidColorBrush(ColorHelper.FromRgba32(info.GetInt32("backgroundBrush")));
						break;
					case "providers":
						_tempDeserializationProviders = (IList<DataGraphProvider>)info.GetValue("providers", typeof(IList<DataGraphProvider>));
						break;
					case "axes":
						tempPlaces = (List<Tuple<AxisPlacement, int>>)info.GetValue("axes", typeof(List<Tuple<AxisPlacement, int>>));
						break;
					case "viewportWindow":
						_tempViewportWindow = (Rect)info.GetValue("viewportWindow", typeof(Rect));
						break;
					case "plotterViews":
						_tempPlotterViews = (IEnumerable<Rect>)info.GetValue("plotterViews", typeof(IEnumerable<Rect>));
						break;
					case "valuelines":
						_tempLines = (ValueLine[])info.GetValue("valuelines", typeof(ValueLine[]));
						break;
					case "annotations":
						annotations = (GraphAnnotation[])info.GetValue("annotations", typeof(GraphAnnotation[]));
						break;
					case "timezone":
						_graphTimeZoneOffset = (TimeSpan)info.GetValue(entry.Name, typeof(TimeSpan));
						break;
					default:
						break;
				}
			}
			// Annotations are added one at a time through the collection from SetDefaults, so its
			// CollectionChanged handler sees each item.
			if (annotations != null)
				foreach (var item in annotations)
					Annotations.Add(item);
			annotations = null;
		}

		/// <summary>
		/// This graph is primarily used at Tag selection - this ctor makes it a little less GUI heavy
		/// </summary>
		/// <param name="dataset"></param>
		internal MTGraph(VelleNix.Dataset dataset)
		{
			InitializeDefaultGraph();
			AddDataset(dataset);
			// A graph that received at least one child is flagged for zooming.
			if (Children != null)
				if (Children.Count > 0)
					doZoom = true;
			FinalizeInit();
			_isInitializing = false;
		}

		public MTGraph(MTReport baseReport)
		{
			InitializeDefaultGraph();
			// A null baseReport yields an empty default graph.
			if (baseReport != null)
			{
				Children = baseReport.Children;
				CoolingFlags = baseReport.CoolingFlags;
				TimeMarkerCollections = baseReport.TimeMarkerCollections;
				IsReadOnly = baseReport.IsReadOnly;
			}
			if (Children != null && Children.Count > 0)
				doZoom = true;
			FinalizeInit();
			// Adopting a read-only report's content does not count as an edit.
			if (IsReadOnly)
				Modified = false;
			_isInitializing = false;
		}

		internal MTGraph(VelleNix.Dataset dataset, string title,
			Color? chartColor, DateTime? chartStartTime, DateTime? chartEndTime, //// Chart Settings
			List<bool> channelVisibilities, List<double> channelMinScaleValues, List<double> channelMaxScaleValues, //// Channel Visibilities
			List<Color> channelColors, List<int> channelLineThicknesses, List<VelleNix.Units.Unit> channelUnits, //// Channel Settings
			CoolingFlagCollection coolingFlags,
			string createdByUsername, string ownerUsername, DateTime creationDate, LORRIRIA.Security.Signature signature)
			: this(dataset)
		{
			// Chains to the dataset constructor, so Providers already exists; every per-channel
			// list is indexed by provider position and must hold at least Providers.Count entries.
			if (!string.IsNullOrWhiteSpace(title))
				Title = title;
			if (chartColor.HasValue)
				BackgroundBrush = new SolidColorBrush(chartColor.Value);
			if (chartStartTime.HasValue && chartEndTime.HasValue)
				ChangeHorizontalScale(chartStartTime.Value, chartEndTime.Value);			
			CreatedDate = creationDate;
			CreationUser = createdByUsername;
			LastModifiedUser = ownerUsername;
			for (int i = 0; i < Providers.Count; i++)
			{
				var prov = Providers[i];
				prov.Visible = channelVisibilities[i];
				prov.LineColor = channelColors[i];
				prov.LineThickness = channelLineThicknesses[i];
				prov.View.Unit = channelUnits[i];
				prov.UpdateGainOffset();
				// The provider is selected only around the ChangeVerticalScale call and deselected
				// afterwards.
				prov.View.IsSelected = true;
				ChangeVerticalScale(prov.View.ViewBaseUnit.Type, prov.View.Unit, channelMinScaleValues[i], channelMaxScaleValues[i]);
				prov.View.IsSelected = false;
			}
			SelectedGraph = Providers.FirstOrDefault();
			// coolingFlags must not be null, since its Flags are read unconditionally.
			if (coolingFlags.Flags.Count > 0)
			{
				CoolingFlags = coolingFlags;
				RecalculateCoolingFlags(true);
			}
			if (signature != null)
			{
				SignedUser = signature;
				IsSigned = true;
				LastModifiedUser = signature.UserName;
				ModifiedDate = signature.SignTime;
			}
			else
				ModifiedDate = new DateTime(Math.Max(creationDate.Ticks, dataset.EndTime.Ticks), DateTimeKind.Local);
			// The finished graph is read-only and unmodified, and doZoom set by the dataset
			// constructor is switched off again.
			IsReadOnly = true;
			Modified = false;
			doZoom = false;
		}

		private void InitializeDefaultGraph()
		{
			SetDefaults();
			// Writes the backing field directly instead of going through Title.
			if (UserDefaultTitle)
				_title = Resources.UntitledGraph;
		}

		private void FinalizeInit()
		{
			// Runs after Children and the marker collections may have been replaced by a base
			// report's or a restored one, so the handlers attach to the ones actually in use.
			Children.UnitView.PropertyChanged += UnitView_PropertyChanged;
			TimeMarkerCollections.CollectionChanged += TimeMarkerCollections_CollectionChanged;
		}

		private void SetDefaults()
		{
			Providers = new ObservableCollection<DataGraphProvider>();
			Annotations = new ObservableCollection<GraphAnnotation>();
			Annotations.CollectionChanged += Annotations_CollectionChanged;
			annotationVMs = new List<GraphAnnotationViewModel>();
			// The value-line handler is attached here, so in the serialization constructor it
			// follows the replacement of _valueLines.
			_valueLines.CollectionChanged += ValueLines_CollectionChanged;

			_normaliser = new GraphDatasetNormaliser(this);
			_normaliser.Changed += _normaliser_Changed;

			_chart = new ChartPlotter();
			_chart.Loaded += _chart_Loaded;
			_cursor = _chart.MouseCursor;
			_cursor.Foreground = Brushes.Black;

			HorizontalAxis ha = (HorizontalAxis)_chart.MainHorizontalAxis;
			ha.Foreground = Brushes.Black;
			// Each tick label is cast to a TextBlock and centred under its tick.
			ha.LabelProvider.CustomView = (a, b) => (b as TextBlock).TextAlignment = TextAlignment.Center;

			UpdateTimeBase();

			// Axis background uses a fixed colour; the grid background comes from the user
			// settings.
			SetAxisBackground(Color.FromRgb(208, 217, 231));
			var color = LORRIRIA.Properties.Settings.Default.GridBG;
			BackgroundBrush = new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B));
			Chart.MouseNavigation.PropertyChanged += MouseNavigation_PropertyChanged;
			MouseFunction = eMouseFunction.Cursor;
			_chart.SizeChanged += chart_SizeChanged;
			//// Limit the minimum pixel size of the graph
			_chart.Viewport.Constraints.Add(new MaxSizeRestrictionMT());

			//// Limit the minimum size so that the graph cannot collapse to 0 along x axis so we can always see the scroll bar
			_chart.Viewport.Constraints.Add(new MinimalSizeXRestriction());
			var dRange = new VerticalRange(Children.DateRangeVM);
			Panel.SetZIndex(dRange, 60);
			_chart.Children.Add(dRange);
			_chart.Children.Add(new Microsoft.Research.DynamicDataDisplay.Charts.Navigation.AxisCursorGraph { ShowHorizontalLine = true, ShowVerticalLine = true });

			if (Children == null || Children.Count == 0)
			{
				// With no children, the view shows one hour starting now in UTC ticks: x = now,
				// width = 36,000,000,000 ticks, y from 0 to 1.
				_chart.Viewport.Visible = new Rect(DateTime.UtcNow.Ticks, 0, TimeSpan.FromHours(1).Ticks, 1);
				Chart.MouseCursor.DeSelect();
			}
			// View is set before the two-way binding is created, because binding first copies the
			// source into the target; otherwise the initial View would overwrite the plotter's
			// rectangle.
			View = _chart.Viewport.Visible;

			Binding binding = new CA("View")
			{
				Source = this,
				Mode = BindingMode.TwoWay
			};
			_chart.Viewport.SetBinding(Viewport2D.VisibleProperty, binding);
			InitializeCommands();
			
			// The context menu follows GraphCommands through the binding, so replacing the
			// collection via its setter updates the menu.
			_chart.MouseNavigation.SetBinding(DefaultContextMenu.PlotterContextMenuProperty,
				new CA("GraphCommands") { Source = this });
		}
	}
}
