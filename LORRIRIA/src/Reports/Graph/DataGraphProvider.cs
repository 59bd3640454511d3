/*
 * Draws one view state's readings on a DynamicDataDisplay chart and keeps the drawing in step with
 * that view state. It normalises the readings, splits them into point data sources, and puts line
 * graphs, single-point markers and annotation visuals into the parent chart's plotter. Setup runs
 * in two steps. SetDefaults builds the shared brush and pen and subscribes to the view;
 * FinaliseInit needs a parent MTGraph, runs once, and builds sources, graphs and annotations.
 * After deserialisation, FinaliseInit waits until a parent is assigned. Handlers for view,
 * readings and annotation events rebuild or patch these pieces, and the nested sources expand
 * readings into vertices for line, step and spike plots.
 */
using VelleNix.Helpers;
namespace LORRIRIA.Reports.Graph
{
    using ActiproSoftware.Windows.Themes;
    using Microsoft.Research.DynamicDataDisplay;
    using Microsoft.Research.DynamicDataDisplay.Charts;
    using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
    using Microsoft.Research.DynamicDataDisplay.Charts.Shapes;
    using Microsoft.Research.DynamicDataDisplay.PointMarkers;
    using MTCommon;
    using LORRIRIA.Helper_Classes;
    using LORRIRIA.Reports.DSViewStates;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Serialised through ISerializable rather than field by field. The debugger shows the title of
    /// the bound view.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("DGP: {" + nameof(View) + "." + nameof(View.Title) + "}")]
    public class DataGraphProvider : NotifyPropertyChangedBase, ISerializable, IReportModifications
    {
        private MTGraph _parentGraph;
        private ChartPlotter _plotter;
        private GraphDatasetNormaliser _normaliser;
        /// <summary>
        /// Cooling-flag annotations read during deserialisation. BuildCoolingFlagAnnotations
        /// reattaches them to live flags by position.
        /// </summary>
        private DGPAnnotation[] _detachedCoolingFlagsAnnotations;
        /// <summary>
        /// Absolute point index counted across every split graph in _graphs order, not an index
        /// within one graph.
        /// </summary>
        private int _selectedIndex;
        private LineGraph _SelectedGraph;
        private bool _modified;
        /// <summary>
        /// Each source added here gets its line graph from CreateMarkers in the same order, so
        /// _graphs[i] draws _childSets[i]; index mapping and the live split logic rely on this
        /// pairing.
        /// </summary>
        private readonly List<DatasetDataSource> _childSets = new();
        private readonly List<LineGraph> _graphs = new();
        private readonly List<ElementMarkerPointsGraph> _markers = new();
        private readonly List<Annotation> _visualAnnotations = new();
        private bool _visible = true;

        /// <summary>
        /// SetDefaults must run first so that View, the brush and the pen exist before FinaliseInit
        /// builds graphs with them.
        /// </summary>
        public DataGraphProvider(MTGraph parent, ViewStateBase view)
        {
            SetDefaults(view);
            FinaliseInit(parent);
        }

        /// <summary>
        /// The view state is looked up through the streaming context and may be null. Entries
        /// missing from the stream keep the defaults that SetDefaults set.
        /// </summary>
        public DataGraphProvider(SerializationInfo info, StreamingContext context)
        {
            SetDefaults(DSGetViewHelper(info, context));

            VelleNix.DebugOut.WriteLine("", "DataGraphProvider .ctor");

            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case "Color":
                        // Colour is stored as a packed 32-bit RGBA integer, matching the write in
                        // GetObjectData.
                        LineColor = ColorHelper.FromRgba32(info.GetInt32("Color"));
                        break;

                    case "LineThickness":
                        LineThickness = info.GetDouble("LineThickness");
                        break;

                    case "DetachedAnnotations":
                        // These saved annotation objects are not shown yet; BuildAnnotations pairs
                        // them with the view's live annotations once FinaliseInit runs.
                        _detachedAnnotations = (DGPAnnotation[])info.GetValue("DetachedAnnotations", typeof(DGPAnnotation[]));
                        break;

                    case "DetachedDatasetAnnotations":
                        _detachedDatasetAnnotations = (DGPAnnotation[])info.GetValue("DetachedDatasetAnnotations", typeof(DGPAnnotation[]));
                        break;

                    case "DetachedCoolingFlagsAnnotations":
                        _detachedCoolingFlagsAnnotations = (DGPAnnotation[])info.GetValue("DetachedCoolingFlagsAnnotations", typeof(DGPAnnotation[]));
                        break;
                }
            }

            // The colour and thickness setters above mark the provider as modified, so the flag is
            // cleared to show that freshly loaded state has no edits.
            Modified = false;
        }

        [field: NonSerialized]
        public event EventHandler<GraphSelectionChangedEventArgs> GraphSelectionChanged;

        internal MTGraph ParentGraph
        {
            get => _parentGraph;

            // FinaliseInit returns at once after its first run, so only the first assignment here
            // stores a parent and builds the graphs.
            set
            {
                if (_parentGraph != value)
                {
                    FinaliseInit(value);
                }
            }
        }

        internal ChartPlotter Plotter
        {
            get => _plotter;

            // Moves every owned graph, marker and annotation visual from the old plotter to the
            // new one, so no element stays in a plotter this provider no longer uses.
            set
            {
                if (_plotter == value)
                {
                    return;
                }

                if (_plotter is not null)
                {
                    foreach (LineGraph lineGraph in _graphs)
                    {
                        _plotter.Children.Remove(lineGraph);
                    }

                    foreach (ElementMarkerPointsGraph marker in _markers)
                    {
                        _plotter.Children.Remove(marker);
                    }

                    foreach (Annotation annotation in _visualAnnotations)
                    {
                        _plotter.Children.Remove(annotation);
                    }
                }

                _plotter = value;

                if (_plotter is not null)
                {
                    _plotter.Children.AddMany(_graphs);
                    _plotter.Children.AddMany(_markers);
                    _plotter.Children.AddMany(_visualAnnotations);
                }
            }
        }

        /// <summary>
        /// Normalised view of View's readings, created in FinaliseInit. Members that use it, such
        /// as Denormalise, need initialisation to have run.
        /// </summary>
        private DatasetNormalisedView NormalisedReadings { get; set; }

        public ObservableCollection<DGPAnnotationViewModel> Annotations { get; private set; }

        public ObservableCollection<DGPAnnotationViewModel> DatasetAnnotations { get; private set; }

        public ObservableCollection<DGPAnnotationViewModel> CoolingFlags { get; private set; }

        /// <summary>
        /// Field-style names on auto-properties. They hold annotations restored from the stream
        /// until BuildAnnotations consumes them.
        /// </summary>
        private DGPAnnotation[] _detachedAnnotations { get; set; }

        private DGPAnnotation[] _detachedDatasetAnnotations { get; set; }

        /// <summary>
        /// Writing View.SelectedIndex makes the view raise its own change, and view_PropertyChanged
        /// assigns the same value back. The equality guard here stops that echo.
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex == value)
                {
                    return;
                }

                View.SelectedIndex = _selectedIndex = value;
                OnGraphSelectionChanged(SelectedIndex);

                // The absolute index is turned into a position within one split graph for the
                // chart cursor. A negative index such as -1 comes back as -1 against the first
                // graph, so the cursor is left alone.
                int selectedIndex = IndexAbsoluteToRelative(_selectedIndex, out LineGraph selectedGraph);

                if (selectedIndex > -1)
                {
                    ParentGraph.Chart.MouseCursor.Select(selectedIndex, selectedGraph);
                }
            }
        }

        public LineGraph SelectedGraph
        {
            get => _SelectedGraph;

            set
            {
                if (value == _SelectedGraph)
                {
                    return;
                }

                _SelectedGraph = value;
                OnPropertyChanged("SelectedGraph");
            }
        }

        public bool Visible
        {
            get => _visible;

            set
            {
                if (_visible == value)
                {
                    return;
                }

                // Writing View.Visible echoes back through view_PropertyChanged, which the guard
                // above ends. Hidden keeps the elements in the plotter's children and only stops
                // drawing them.
                View.Visible = _visible = value;

                Visibility visibility = _visible ? Visibility.Visible : Visibility.Hidden;

                foreach (LineGraph graph in _graphs)
                {
                    graph.Visibility = visibility;
                }

                foreach (ElementMarkerPointsGraph marker in _markers)
                {
                    marker.Visibility = visibility;
                }

                foreach (Annotation element in _visualAnnotations)
                {
                    element.Visibility = visibility;
                }

                OnPropertyChanged("Visible");

                Modified = true;
            }
        }

        public Color LineColor
        {
            // The pen and every marker share this single brush, so changing its Color recolours
            // all line graphs and markers without touching them one by one.
            get => LineBrush.Color;

            set
            {
                if (LineBrush.Color != value)
                {
                    LineBrush.Color = value;
                    OnPropertyChanged("LineColor");
                    Modified = true;
                }
            }
        }

        public SolidColorBrush LineBrush { get; private set; }

        public Pen LinePen { get; private set; }
        private const double MIN_LINE_THICKNESS = 0.5;
        private const double MAX_LINE_THICKNESS = 20;
        private bool _finalised;

        /// <summary>
        /// Out-of-range values are clamped by reassigning the bound through this setter. For
        /// example, 25 becomes 20 and 0.2 becomes 0.5. The pen is shared by all line graphs, so
        /// only the markers need updating by hand.
        /// </summary>
        public double LineThickness
        {
            get => LinePen.Thickness;

            set
            {
                if (value > MAX_LINE_THICKNESS)
                {
                    LineThickness = MAX_LINE_THICKNESS;
                    return;
                }

                if (value < MIN_LINE_THICKNESS)
                {
                    LineThickness = MIN_LINE_THICKNESS;
                    return;
                }

                if (LineThickness == value)
                {
                    return;
                }

                LinePen.Thickness = value;

                foreach (ElementMarkerPointsGraph mark in _markers)
                {
                    ((CircleElementPointMarker)mark.Marker).Size = Math.Ceiling(LineThickness) * 2;
                    mark.InvalidateVisual();
                }

                OnPropertyChanged("LineThickness");

                Modified = true;
            }
        }

        public Rect ZoomBox
        {
            get
            {
                // X runs from the first reading's time to the time at the last value index, in
                // ticks; Y spans the view's value range.
                double minimum = View.Range.Minimum;
                double maximum = View.Range.Maximum;

                return new Rect(View.Time[0].Ticks, minimum, View.Time[View.Values.Count - 1].Ticks - View.Time[0].Ticks, maximum - minimum);
            }
        }
        #region Methods

        /// <summary>
        /// Raising DataChanged on each source makes the plotter redraw it. The first numeric axis
        /// is then forced to recompute its labels.
        /// </summary>
        public void Refresh()
        {
            foreach (DatasetDataSource set in _childSets)
            {
                set.Refresh();
            }

            if (Plotter is not null)
            {
                NumericAxis axis = Plotter.Children.OfType<NumericAxis>().FirstOrDefault();

                if (axis is not null)
                {
                    axis.ForceUpdate();
                }
            }
        }

        /// <summary>
        /// Turns a plotted, normalised Y value back into the reading's unit using the current gain
        /// and offset.
        /// </summary>
        public double Denormalise(double value)
        {
            return NormalisedReadings.GainOffset.Denormalise(value);
        }

        public void ZoomToValues()
        {
            // Fits the viewport to the readings' time and value box, zoomed by a factor of 1.1
            // about its centre.
            Plotter.Viewport.Visible = ZoomBox.Zoom(ZoomBox.GetCenter(), 1.1);
        }

        public void ZoomToTime()
        {
            // Keeps the time span of ZoomBox but sets the vertical span to 0 to 1 before zooming
            // by 1.1.
            Rect full = ZoomBox;
            full.Height = 1;
            full.Y = 0;
            Plotter.Viewport.Visible = full.Zoom(full.GetCenter(), 1.1);
        }

        /// <summary>
        /// Removes graphs, markers and every annotation visual, disposes the normalised view, and
        /// drops the view subscriptions made in SetDefaults and BuildAnnotations.
        /// </summary>
        public void Detach()
        {
            ClearSources();
            Annotations.ToArray();

            // Loops over a copy because RemoveAnnotation removes items from the collection being
            // walked.
            foreach (DGPAnnotationViewModel annotation in Annotations.ToArray())
            {
                RemoveAnnotation(Annotations, annotation.DGPAnnotation.VSAnnotation.Index);
            }

            foreach (DGPAnnotationViewModel datasetAnnotation in DatasetAnnotations.ToArray())
            {
                RemoveAnnotation(DatasetAnnotations, datasetAnnotation.DGPAnnotation.VSAnnotation.Index);
            }

            foreach (DGPAnnotationViewModel coolingFlag in CoolingFlags.ToArray())
            {
                RemoveAnnotation(CoolingFlags, coolingFlag.DGPAnnotation.VSAnnotation.Index);
            }

            NormalisedReadings.Dispose();
            View.Annotations.CollectionChanged -= DataGraphProvider_CollectionChanged;
            View.PropertyChanged -= view_PropertyChanged;

            if (View is DatasetViewState dsView)
            {
                dsView.DatasetAnnotations.CollectionChanged -= view_DatasetAnnotationsChanged;
                dsView.CoolingFlags.CollectionChanged -= CoolingFlags_CollectionChanged;
            }
        }

        #endregion Methods

        #region Initialisation

        /// <summary>
        /// Runs after deserialisation, but the deserialisation constructor does not set
        /// _parentGraph, so setup there normally waits for the ParentGraph setter.
        /// </summary>
        [OnDeserialized]
        private void FinaliseInit(StreamingContext context)
        {
            if (_parentGraph is not null)
            {
                FinaliseInit(_parentGraph);
            }
        }

        /// <summary>
        /// The pen is built over the shared brush so that later colour changes reach every line.
        /// The starting thickness comes from user settings and passes through the clamp.
        /// </summary>
        private void SetDefaults(ViewStateBase view)
        {
            LineBrush = new SolidColorBrush(Colors.Black);
            LinePen = new Pen(LineBrush, 1);
            LineThickness = Properties.Settings.Default.LineThickness;

            if (view is not null)
            {
                View = view;
                View.PropertyChanged += view_PropertyChanged;
                // Copies the view's visibility into this provider. The setter returns early when
                // the value already matches.
                Visible = View.Visible;
            }
        }

        /// <summary>
        /// Order matters. The plotter must be set before CreateMarkers adds graphs to it,
        /// NormalisedReadings must exist before CreateSources wraps it, and the annotation
        /// collections must exist before the Build methods fill them.
        /// </summary>
        private void FinaliseInit(MTGraph parent)
        {
            if (_finalised)
            {
                return;
            }

            _finalised = true;

            _parentGraph = parent;
            Plotter = parent.Chart;
            _normaliser = parent.Normaliser;

            NormalisedReadings = new DatasetNormalisedView(View, _normaliser);
            NormalisedReadings.CollectionChanged += _normalisedReadings_CollectionChanged;

            CreateSources();
            CreateMarkers();
            CoolingFlags = new ObservableCollection<DGPAnnotationViewModel>();
            Annotations = new ObservableCollection<DGPAnnotationViewModel>();
            DatasetAnnotations = new ObservableCollection<DGPAnnotationViewModel>();
            BuildAnnotations();
            BuildCoolingFlagAnnotations();
            // Building sources and annotations can mark the provider as modified, so the flag is
            // cleared to show that initialisation is not an edit.
            Modified = false;
        }
        #endregion Initialisation

        /// <summary>
        /// Adds the line graph for every source as well as its markers. A source with one point or
        /// none also gets a circle marker, because a single point draws no visible line.
        /// </summary>
        private void CreateMarkers()
        {
            DatasetDataSource source = null;
            foreach (DatasetDataSource set in _childSets)
            {
                source = set;
                AddLineGraph(source);
                if (source.Length > 1)
                {
                    continue;
                }

                ElementMarkerPointsGraph mark = new()
                {
                    DataSource = source,
                    Marker = new CircleElementPointMarker()
                    {
                        Brush = LineBrush,
                        Fill = LineBrush,
                        Size = Math.Ceiling(LineThickness) * 2,
                    },
                };
                _markers.Add(mark);
                Plotter.Children.Add(mark);
                // A marker made while the provider is hidden starts hidden too.
                mark.Visibility = (Visible ? Visibility.Visible : Visibility.Hidden);
            }
        }

        /// <summary>
        /// Graphs use the shared LinePen and are appended to _graphs in source order. That order is
        /// what index mapping and the live split logic expect.
        /// </summary>
        private void AddLineGraph(DatasetDataSource source)
        {
            LineGraph graph = Plotter.AddLineGraph(source, LinePen);
            _ = View;

            graph.CursorSelectionChanged += CursorSelectionChanged;

            _graphs.Add(graph);
            graph.Visibility = (Visible ? Visibility.Visible : Visibility.Hidden);
        }

        /// <summary>
        /// Unsubscribes before removal so that a graph this provider no longer owns cannot change
        /// the selection.
        /// </summary>
        private void RemoveLineGraph(LineGraph graph)
        {
            graph.CursorSelectionChanged -= CursorSelectionChanged;
            Plotter.Children.Remove(graph);
            _graphs.Remove(graph);
        }

        private void ClearSources()
        {
            foreach (DatasetDataSource set in _childSets)
            {
                // Finds the marker drawn for this source among the plotter's children by matching
                // its data source.
                ElementMarkerPointsGraph datasetMarkers = Plotter.Children.OfType<ElementMarkerPointsGraph>().FirstOrDefault(delegate (ElementMarkerPointsGraph a) { return a.DataSource == set; });
                if (datasetMarkers is not null)
                {
                    Plotter.Children.Remove(datasetMarkers);
                    _markers.Remove(datasetMarkers);
                }
            }

            // Walks a copy because RemoveLineGraph removes items from _graphs.
            foreach (LineGraph graph in _graphs.ToArray())
            {
                RemoveLineGraph(graph);
            }

            _graphs.Clear();
            _childSets.Clear();
        }

        /// <summary>
        /// Event channels get one spike source whose baseline is the normalised value of 0 in the
        /// view's unit. State channels get one step source. Every other channel is split into line
        /// segments at readings marked NoData.
        /// </summary>
        private void CreateSources()
        {
            int start = 0;
            if (View is DatasetViewState dsView)
            {
                if (dsView.Channel.GetType() == typeof(VelleNix.Channels.EventChannel))
                {
                    _childSets.Add(new EventDataSource(NormalisedReadings, View.Time, NormalisedReadings.GainOffset.Normalise(VelleNix.Units.State.Instance.Convert(0, View.Unit))));
                    return;
                }
                else if (dsView.Channel.GetType() == typeof(VelleNix.Channels.StateChannel))
                {
                    _childSets.Add(new DigitalDataSource(NormalisedReadings, View.Time));
                    return;
                }
            }

            for (int nReading = 0; nReading < View.Values.Count; ++nReading)
            {
                if (View.Status[nReading] == VelleNix.Device.ReadingStatus.NoData)
                {
                    // Each NoData reading closes the current segment just before it and starts the
                    // next. For statuses Ok, Ok, NoData, Ok, Ok the split adds a source for
                    // readings 0 to 1, and the to-end source below covers readings 2 to 4.
                    _childSets.Add(new SplitDatasetDataSource(NormalisedReadings, View.Time, start, nReading - 1));
                    start = nReading;
                }
            }

            // The last segment is always open-ended so that it follows readings appended later.
            // With no gaps, start is still 0, so both branches build the same kind of to-end
            // source.
            if (_childSets.Count is 0)
            {
                _childSets.Add(new SplitDatasetDataSource(NormalisedReadings, View.Time, 0));
            }
            else
            {
                _childSets.Add(new SplitDatasetDataSource(NormalisedReadings, View.Time, start));
            }
        }

        /// <summary>
        /// Full rebuild of sources, graphs and single-point markers from the current readings.
        /// </summary>
        private void RefreshSources()
        {
            ClearSources();
            CreateSources();
            CreateMarkers();
        }

        /// <summary>
        /// Fetches the view state by the 64-bit key saved in GetObjectData, through the
        /// ISerializerDestination in the streaming context. Any failure, including a context
        /// without a destination, gives null instead of an exception.
        /// </summary>
        private static ViewStateBase DSGetViewHelper(SerializationInfo info, StreamingContext context)
        {
            ISerializerDestination destination = context.Context as ISerializerDestination;

            try
            {
                return destination.FetchDSVS(info.GetInt64("DataSetViewState"));
            }
            catch
            {
                return null;
            }
        }

        internal void UpdateGainOffset()
        {
            NormalisedReadings.UpdateGainOffset();
        }

        #region Event Handlers

        /// <summary>
        /// Mirrors view changes into this provider. A change to the gain or offset multiplier
        /// re-normalises the readings and refreshes the first non-horizontal numeric axis. A change
        /// to Sorts rebuilds the sources, because the order of readings changes where the splits
        /// fall.
        /// </summary>
        private void view_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedIndex":
                    SelectedIndex = View.SelectedIndex;
                    break;

                case "Visible":
                    Visible = View.Visible;
                    break;

                case "GainOffsetMultiplier":
                    NormalisedReadings.UpdateGainOffset();
                    if (Plotter is not null)
                    {
                        NumericAxis axis = Plotter.Children.OfType<NumericAxis>().Where(delegate (NumericAxis a) { return a is not HorizontalAxis; }).FirstOrDefault();
                        if (axis is not null)
                        {
                            axis.ForceUpdate();
                        }
                    }
                    OnPropertyChanged("Readings");
                    break;

                case "Sorts":
                    RefreshSources();
                    break;
            }
        }

        /// <summary>
        /// Keeps the sources in step with readings appended live, and rebuilds everything on Reset.
        /// Refresh runs after either action.
        /// </summary>
        private void _normalisedReadings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (EventDataSource set in _childSets.OfType<EventDataSource>())
                        {
                            // The new readings are the last NewItems.Count items, which are
                            // expanded into extra vertices for the spike and step sources.
                            set.AddPoints(NormalisedReadings.Skip(NormalisedReadings.Count - e.NewItems.Count));
                        }

                        foreach (DigitalDataSource set in _childSets.OfType<DigitalDataSource>())
                        {
                            set.AddPoints(NormalisedReadings.Skip(NormalisedReadings.Count - e.NewItems.Count));
                        }

                        if (_childSets.LastOrDefault() is SplitDatasetDataSource last)
                        {
                            // A NoData reading among the new ones replaces the open last source
                            // and its graph with a closed source and a new open one. For example,
                            // if the last source starts at 10 and reading 21 arrives as NoData,
                            // the sources become 10 to 20 and 21 onward.
                            for (int i = NormalisedReadings.Count - e.NewItems.Count; i < NormalisedReadings.Count; ++i)
                            {
                                if (NormalisedReadings.UnitView.Status[i] == VelleNix.Device.ReadingStatus.NoData)
                                {
                                    _childSets.Remove(last);
                                    // The last graph is removed as the one drawing the last
                                    // source, which relies on _graphs and _childSets keeping the
                                    // same order.
                                    LineGraph toReplace = _graphs.LastOrDefault();

                                    if (toReplace is not null)
                                    {
                                        RemoveLineGraph(toReplace);
                                    }

                                    last = new SplitDatasetDataSource(NormalisedReadings, NormalisedReadings.UnitView.Time, last.StartPoint, i - 1);
                                    _childSets.Add(last);
                                    AddLineGraph(last);

                                    last = new SplitDatasetDataSource(NormalisedReadings, NormalisedReadings.UnitView.Time, i);
                                    _childSets.Add(last);
                                    AddLineGraph(last);
                                }
                            }
                        }

                        // A source that now has more than one point draws a visible line, so its
                        // single-point marker is dropped.
                        foreach (DatasetDataSource set in _childSets)
                        {
                            if (set.Length > 1)
                            {
                                ElementMarkerPointsGraph datasetMarkers = _markers.FirstOrDefault(delegate (ElementMarkerPointsGraph a) { return a.DataSource == set; });
                                if (datasetMarkers is not null)
                                {
                                    Plotter.Children.Remove(datasetMarkers);
                                    _markers.Remove(datasetMarkers);
                                }
                            }
                        }

                        if (ParentGraph is not null)
                        {
                            ParentGraph.UpdateTicks(this);
                        }

                        break;
                    }
                case NotifyCollectionChangedAction.Reset:
                    {
                        // The cursor is cleared before the rebuild because its selection points
                        // into graphs that are about to be removed.
                        ParentGraph.Chart.MouseCursor.DeSelect();
                        RefreshSources();
                    }
                    break;
            }

            Refresh();
        }

        /// <summary>
        /// The nth view annotation takes the nth restored DGPAnnotation, re-pointed at the live
        /// VSAnnotation. View annotations beyond the restored count get fresh objects. Dataset
        /// annotations are read-only in their view models.
        /// </summary>
        private void BuildAnnotations()
        {
            int nDetached = 0;
            foreach (KeyValuePair<int, VSAnnotation> annotation in View.Annotations)
            {
                if (_detachedAnnotations is null || _detachedAnnotations.Length <= nDetached)
                {
                    AddAnnotation(Annotations, annotation.Value, false, false);
                }
                else
                {
                    DGPAnnotation dgpAnnotation = _detachedAnnotations[nDetached++];
                    dgpAnnotation.VSAnnotation = annotation.Value;
                    AddAnnotation(Annotations, dgpAnnotation, false);
                }
            }
            View.Annotations.CollectionChanged += DataGraphProvider_CollectionChanged;

            if (View is DatasetViewState dsView)
            {
                nDetached = 0;
                foreach (KeyValuePair<int, VSAnnotation> annotation in dsView.DatasetAnnotations)
                {
                    if (_detachedDatasetAnnotations is null || _detachedDatasetAnnotations.Length <= nDetached)
                    {
                        AddAnnotation(DatasetAnnotations, annotation.Value, true, false);
                    }
                    else
                    {
                        DGPAnnotation dgpAnnotation = _detachedDatasetAnnotations[nDetached++];
                        dgpAnnotation.VSAnnotation = annotation.Value;
                        AddAnnotation(DatasetAnnotations, dgpAnnotation, true);
                    }
                }
                dsView.DatasetAnnotations.CollectionChanged += view_DatasetAnnotationsChanged;
            }
        }

        private void view_DatasetAnnotationsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ManageAnnotationCollection(sender, e, DatasetAnnotations, true, true);
        }

        /// <summary>
        /// Cooling flags exist only on dataset views. They are restored by position the same way as
        /// annotations and are read-only and sticky.
        /// </summary>
        private void BuildCoolingFlagAnnotations()
        {
            if (View is not DatasetViewState dsView)
            {
                return;
            }

            dsView.CoolingFlags.CollectionChanged += CoolingFlags_CollectionChanged;

            int nDetached = 0;
            foreach (KeyValuePair<int, VSAnnotation> coolingFlag in dsView.CoolingFlags)
            {
                if (_detachedCoolingFlagsAnnotations is null || _detachedCoolingFlagsAnnotations.Length <= nDetached)
                {
                    AddAnnotation(CoolingFlags, coolingFlag.Value, true, true);
                }
                else
                {
                    DGPAnnotation dgpAnnotation = _detachedCoolingFlagsAnnotations[nDetached++];
                    dgpAnnotation.VSAnnotation = coolingFlag.Value;
                    AddAnnotation(CoolingFlags, dgpAnnotation, true);
                }
            }
        }

        private void DataGraphProvider_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ManageAnnotationCollection(sender, e, Annotations, false, false);
        }

        private void CoolingFlags_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ManageAnnotationCollection(sender, e, CoolingFlags, true, true);
        }

        /// <summary>
        /// Applies changes from an observable dictionary keyed by annotation index to the matching
        /// view-model collection and to the plotter visuals.
        /// </summary>
        private void ManageAnnotationCollection(object sender, NotifyCollectionChangedEventArgs e, ObservableCollection<DGPAnnotationViewModel> collection, bool readOnly, bool isSticky)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (KeyValuePair<int, VSAnnotation> item in e.NewItems)
                    {
                        AddAnnotation(collection, item.Value, readOnly, isSticky);
                    }
                    Modified = true;
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (KeyValuePair<int, VSAnnotation> item in e.OldItems)
                    {
                        // Removal uses the dictionary key and matches it against
                        // VSAnnotation.Index, so the two are expected to be equal.
                        RemoveAnnotation(collection, item.Key);
                    }
                    Modified = true;
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Reset clears the collection and rebuilds it from the sender dictionary's
                    // current contents. Replace and Move are ignored.
                    ObservableDictionary<int, VSAnnotation> dictionary = sender as ObservableDictionary<int, VSAnnotation>;
                    foreach (DGPAnnotationViewModel annotation in collection.ToArray())
                    {
                        RemoveAnnotation(collection, annotation.DGPAnnotation.VSAnnotation.Index);
                    }

                    foreach (KeyValuePair<int, VSAnnotation> item in dictionary)
                    {
                        AddAnnotation(collection, item.Value, readOnly, isSticky);
                    }

                    break;

                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                default:
                    break;
            }
        }

        /// <summary>
        /// Any property change on an annotation, or on the view annotation it wraps, marks the
        /// provider as modified.
        /// </summary>
        private void Annotation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Modified = true;
        }

        /// <summary>
        /// Wraps a live view annotation in a new DGPAnnotation carrying the sticky setting, then
        /// adds it.
        /// </summary>
        private void AddAnnotation(ObservableCollection<DGPAnnotationViewModel> collection, VSAnnotation annotation, bool readOnly, bool isSticky)
        {
            DGPAnnotation dgpAnnotation = new(annotation)
            {
                IsSticky = isSticky,
            };
            AddAnnotation(collection, dgpAnnotation, readOnly);
        }

        /// <summary>
        /// Subscribes to both annotation objects, creates the view model and its visual, themes the
        /// visual, binds its localised text, and adds it to the plotter. RemoveAnnotation later
        /// finds the visual by its DataContext matching this view model.
        /// </summary>
        private void AddAnnotation(ObservableCollection<DGPAnnotationViewModel> collection, DGPAnnotation annotation, bool readOnly)
        {
            annotation.VSAnnotation.PropertyChanged += Annotation_PropertyChanged;
            annotation.PropertyChanged += Annotation_PropertyChanged;
            DGPAnnotationViewModel itemsVM = new(this, annotation, annotation.VSAnnotation.Index, readOnly);
            Annotation visualAnnotation = new(itemsVM);
            ThemeManager.SetTheme(visualAnnotation, "Default");
            _visualAnnotations.Add(visualAnnotation);
            LocalizationHelpers.BindLocalizedStringToObject(visualAnnotation, "Graph_AnnotationToolTip", nameof(Annotation.Text));
            Plotter.Children.Add(visualAnnotation);
            collection.Add(itemsVM);
        }

        /// <summary>
        /// Finds the view model by annotation index. An unknown index is ignored; otherwise the
        /// subscriptions, the view model and the visual are all removed.
        /// </summary>
        private void RemoveAnnotation(ObservableCollection<DGPAnnotationViewModel> collection, int index)
        {
            DGPAnnotationViewModel toRemove = collection.FirstOrDefault(a => a.DGPAnnotation.VSAnnotation.Index == index);

            if (toRemove is null)
            {
                return;
            }

            toRemove.DGPAnnotation.VSAnnotation.PropertyChanged -= Annotation_PropertyChanged;
            toRemove.DGPAnnotation.PropertyChanged -= Annotation_PropertyChanged;
            collection.Remove(toRemove);

            Annotation visualToRemove = _visualAnnotations.First(a => a.DataContext == toRemove);
            _visualAnnotations.Remove(visualToRemove);
            Plotter.Children.Remove(visualToRemove);
        }
        #endregion Event Handlers

        /// <summary>
        /// Adds the lengths of the graphs before the given one. With graph lengths 5, 3 and 4,
        /// index 2 on the third graph gives 5 + 3 + 2 = 10. A graph not owned here throws
        /// ArgumentException.
        /// </summary>
        internal int IndexRelativeToAbsolute(int index, LineGraph graph)
        {
            int absoluteIndex = 0;
            foreach (LineGraph relative in _graphs)
            {
                if (relative == graph)
                {
                    return absoluteIndex + index;
                }

                absoluteIndex += ((IPointDataSource<Point>)relative.DataSource).Length;
            }

            throw new ArgumentException(LORRIRIA.Properties.ExceptionsRes.UnableToFindPoint);
        }

        /// <summary>
        /// Inverse of IndexRelativeToAbsolute. With lengths 5, 3 and 4, index 10 becomes 5, then 2,
        /// which falls in the third graph, so it returns 2. Any index of 12 or more throws
        /// ArgumentException.
        /// </summary>
        internal int IndexAbsoluteToRelative(int index, out LineGraph graph)
        {
            int relativeIndex = index;

            foreach (LineGraph relative in _graphs)
            {
                if (relativeIndex < ((IPointDataSource<Point>)relative.DataSource).Length)
                {
                    graph = relative;
                    return relativeIndex;
                }
                else
                {
                    relativeIndex -= ((IPointDataSource<Point>)relative.DataSource).Length;
                }
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Only reacts for graphs this provider owns. It turns the cursor's position within one
        /// graph into the absolute SelectedIndex.
        /// </summary>
        private void CursorSelectionChanged(object sender, CursorCoordinateEventArgs e)
        {
            if (_graphs.Contains(sender as LineGraph))
            {
                SelectedIndex = IndexRelativeToAbsolute(e.Index, e.SelectedGraph);
                OnGraphSelectionChanged(SelectedIndex);
            }
        }

        protected void OnGraphSelectionChanged(int index)
        {
            GraphSelectionChanged?.Invoke(this, new GraphSelectionChangedEventArgs(index));
        }

        public ViewStateBase View { get; private set; }

        /// <summary>
        /// In a persistence context the parent is stored by its database key; otherwise it is
        /// stored through the destination. The annotation arrays are written in collection order,
        /// which is the order BuildAnnotations uses to pair them back up.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            ISerializerDestination destination = context.Context as ISerializerDestination;
            if (context.State == StreamingContextStates.Persistence)
            {
                VelleNix.DebugOut.WriteLine("", "DataGraphProvider.GetObjectData persistence");
                info.AddValue("ParentGraph", _parentGraph.DatabaseKey);
            }
            else
            {
                VelleNix.DebugOut.WriteLine("", "DataGraphProvider.GetObjectData not persisting");
                info.AddValue("ParentGraph", destination.StoreObject(_parentGraph));
            }

            info.AddValue("DataSetViewState", destination.StoreObject(View));
            info.AddValue("Color", ColorHelper.ToRgba32(LineColor));
            info.AddValue("LineThickness", LineThickness);
            info.AddValue("DetachedAnnotations", Annotations.Select(delegate (DGPAnnotationViewModel a) { return a.DGPAnnotation; }).ToArray());
            info.AddValue("DetachedDatasetAnnotations", DatasetAnnotations.Select(delegate (DGPAnnotationViewModel a) { return a.DGPAnnotation; }).ToArray());
            info.AddValue("DetachedCoolingFlagsAnnotations", CoolingFlags.Select(delegate (DGPAnnotationViewModel a) { return a.DGPAnnotation; }).ToArray());
            // Saving counts as committing the current state, so the modified flag is cleared.
            Modified = false;
        }

        public bool Modified
        {
            get => _modified;

            set
            {
                if (value != _modified)
                {
                    _modified = value;
                    OnPropertyChanged(StringResolver.GetString(1311462988));
                }
            }
        }

        /// <summary>
        /// Wraps parallel lists of values and times as a chart point source. X is the time
        /// converted to UTC, in ticks, and Y is the value. The lists are stored as given, so later
        /// additions show up on refresh.
        /// </summary>
        public class DatasetDataSource : IPointDataSource, IPointDataSource<Point>
        {
            public DatasetDataSource(IList<double> values, IList<DateTime> times)
            {
                _times = times;
                _values = values;
            }
            protected IList<DateTime> _times;
            protected IList<double> _values;

            #region IPointDataSource Members

            public void Refresh()
            {
                RaiseDataChanged();
            }

            protected virtual Point GetPoint(int ReadingNumber)
            {
                DateTime time = _times[ReadingNumber];
                time = time.ToUniversalTime();
                return new Point(time.Ticks, _values[ReadingNumber]);
            }

            private EventHandler m_dataChanged;
            public event EventHandler DataChanged
            {
                add { m_dataChanged += value; }
                remove { m_dataChanged -= value; }
            }

            /// <summary>
            /// Notifies the plotter that the points changed so it enumerates them again.
            /// </summary>
            protected void RaiseDataChanged()
            {
                if (m_dataChanged is not null)
                {
                    m_dataChanged(this, EventArgs.Empty);
                }
            }

            public virtual IPointEnumerator GetEnumerator(DependencyObject context)
            {
                return new DatasetEnumerator(_values, _times);
            }

            #endregion IPointDataSource Members

            #region IPointDataSource<Point> Members

            public Point this[int index] => GetPoint(index);
            public virtual int Length => _values.Count;

            #endregion IPointDataSource<Point> Members

            #region Dataset Enumerators

            /// <summary>
            /// Starts at -1 so that the first MoveNext lands on index 0. It stops when the index
            /// reaches the number of values.
            /// </summary>
            public class DatasetEnumerator : IPointEnumerator
            {
                protected IList<DateTime> _times;
                protected IList<double> _values;
                protected int _index = -1;
                internal DatasetEnumerator(IList<double> values, IList<DateTime> times)
                {
                    _times = times;
                    _values = values;
                }

                #region IPointEnumerator Members

                public virtual void Reset()
                {
                    _index = -1;
                }

                public virtual bool MoveNext()
                {
                    _index++;
                    return _index < _values.Count;
                }

                public virtual void GetCurrent(ref Point p)
                {
                    DateTime time = _times[_index];
                    time = time.ToUniversalTime();
                    p.X = time.Ticks;
                    p.Y = _values[_index];
                }

                /// <summary>
                /// Doesn't do anything, since no properties from databounddependency are used.
                /// </summary>
                public void ApplyMappings(DependencyObject target)
                {
                }

                #endregion IPointEnumerator Members

                #region IDisposable Members

                /// <summary>
                /// Drops the list references; GetCurrent must not be called afterwards.
                /// </summary>
                public void Dispose()
                {
                    _times = null;
                    _values = null;
                }

                #endregion IDisposable Members
            }

            #endregion Dataset Enumerators
        }

        /// <summary>
        /// Step-plot source. Before each value after the first, it inserts a copy of the previous
        /// value, so every change is drawn as a flat run followed by a vertical jump.
        /// </summary>
        public class DigitalDataSource : DatasetDataSource
        {
            public DigitalDataSource(IList<double> values, IList<DateTime> times) : base(values, times)
            {
                // Replaces the shared value list with a private vertex list. For readings 0, 1, 1,
                // 0 the vertices are 0, 0, 1, 1, 1, 1, 0, which is 2n - 1 for n readings.
                _values = new List<double>();
                CreatePointVertices(values);
            }

            public void AddPoints(IEnumerable<double> values)
            {
                CreatePointVertices(values);
            }

            private void CreatePointVertices(IEnumerable<double> values)
            {
                foreach (double value in values)
                {
                    if (_values.Count > 0)
                    {
                        _values.Add(_values.Last());
                    }

                    _values.Add(value);
                }
            }

            public override IPointEnumerator GetEnumerator(DependencyObject context)
            {
                return new DigitalEnumerator(_values, _times);
            }

            /// <summary>
            /// Reading i is at vertex 2i. For example, reading 2 maps to vertex 4, and the reported
            /// Length counts readings, not vertices.
            /// </summary>
            protected override Point GetPoint(int ReadingNumber)
            {
                DateTime time = _times[ReadingNumber];
                time = time.ToUniversalTime();
                return new Point(time.Ticks, _values[ReadingNumber * 2]);
            }

            public override int Length => _times.Count;

            public class DigitalEnumerator : DatasetEnumerator
            {
                internal DigitalEnumerator(IList<double> values, IList<DateTime> times) : base(values, times)
                {
                }

                /// <summary>
                /// Vertex k takes the time of reading k/2 + k%2 once k is 2 or more. Vertex 1 is
                /// the copy of reading 0 placed at time 1, vertex 2 is reading 1 at time 1, and
                /// vertex 3 is the copy of reading 1 at time 2.
                /// </summary>
                public override void GetCurrent(ref Point p)
                {
                    if (_index < 2)
                    {
                        DateTime time = _times[_index];
                        time = time.ToUniversalTime();
                        p.X = time.Ticks;
                    }
                    else
                    {
                        p.X = _times[_index / 2 + (_index % 2)].ToUniversalTime().Ticks;
                    }
                    p.Y = _values[_index];
                }
            }
        }

        /// <summary>
        /// Spike source for event channels. Each reading becomes three vertices at the same time,
        /// zero, value, zero, so every event is drawn as a vertical line from the baseline.
        /// </summary>
        public class EventDataSource : DatasetDataSource
        {
            private double _zero;

            public EventDataSource(IList<double> values, IList<DateTime> times, double zero) : base(values, times)
            {
                _zero = zero;
                _values = new List<double>();
                CreatePointVertices(values);
            }

            public void AddPoints(IEnumerable<double> values)
            {
                CreatePointVertices(values);
            }

            private void CreatePointVertices(IEnumerable<double> values)
            {
                foreach (double value in values)
                {
                    _values.Add(_zero);
                    _values.Add(value);
                    _values.Add(_zero);
                }
            }

            public override IPointEnumerator GetEnumerator(DependencyObject context)
            {
                return new EventEnumerator(_values, _times);
            }

            protected override Point GetPoint(int ReadingNumber)
            {
                DateTime time = _times[ReadingNumber];
                time = time.ToUniversalTime();
                // The reading's own value is the middle of its three vertices. For example,
                // reading 2 is vertex 7.
                return new Point(time.Ticks, _values[ReadingNumber * 3 + 1]);
            }

            public override int Length => _times.Count;

            public class EventEnumerator : DatasetEnumerator
            {
                internal EventEnumerator(IList<double> values, IList<DateTime> times) : base(values, times)
                {
                }

                public override void GetCurrent(ref Point p)
                {
                    // All three vertices of a reading share its time, so the time index is the
                    // vertex index divided by 3.
                    DateTime time = _times[_index / 3];
                    time = time.ToUniversalTime();
                    p.X = time.Ticks;

                    p.Y = _values[_index];
                }
            }
        }

        /// <summary>
        /// Views a slice of the shared lists, from StartPoint through EndPoint inclusive, or from
        /// StartPoint to the current end when ToEnd is set.
        /// </summary>
        public class SplitDatasetDataSource : DatasetDataSource
        {
            private int _startPoint = -1;
            private int _endPoint = -1;
            private bool _toEnd;

            public SplitDatasetDataSource(IList<double> values, IList<DateTime> times, int startPoint, int endPoint) : base(values, times)
            {
                _startPoint = startPoint;
                _endPoint = endPoint;
            }

            public SplitDatasetDataSource(IList<double> values, IList<DateTime> times, int startPoint) : this(values, times, startPoint, -1)
            {
                ToEnd = true;
            }

            public int StartPoint => _startPoint;

            public int EndPoint => _endPoint;

            public bool ToEnd
            {
                get { return _toEnd; }
                private set { _toEnd = value; }
            }

            protected override Point GetPoint(int ReadingNumber)
            {
                // Point indices are relative to StartPoint. Only closed slices check their upper
                // bound.
                if (!ToEnd && ReadingNumber > _endPoint - _startPoint)
                {
                    throw new IndexOutOfRangeException();
                }
                return base.GetPoint(ReadingNumber + _startPoint);
            }

            public override IPointEnumerator GetEnumerator(DependencyObject context)
            {
                if (ToEnd)
                {
                    return new PointToEndDatasetEnumerator(_values, _times, _startPoint);
                }
                else
                {
                    return new PointToPointDatasetEnumerator(_values, _times, _startPoint, _endPoint);
                }
            }

            /// <summary>
            /// Switches the slice to a closed range whose end is the current count of times.
            /// </summary>
            public void FreezeEndPoint()
            {
                ToEnd = false;
                _endPoint = _times.Count;
            }

            /// <summary>
            /// An open slice grows with the lists. A closed slice from 3 to 7 has Length 5, and a
            /// slice from 0 to -1 has Length 0.
            /// </summary>
            public override int Length
            {
                get
                {
                    if (ToEnd)
                    {
                        return _times.Count - _startPoint;
                    }
                    else
                    {
                        return _endPoint - _startPoint + 1;
                    }
                }
            }

            public class PointToEndDatasetEnumerator : DatasetEnumerator
            {
                private int _startPoint = -1;

                internal PointToEndDatasetEnumerator(IList<double> values, IList<DateTime> times, int startPoint)
                    : base(values, times)
                {
                    _startPoint = startPoint;
                    Reset();
                }

                /// <summary>
                /// Starts one before StartPoint so that the first MoveNext lands on it. The
                /// constructor calls this because the base starts at -1.
                /// </summary>
                public override void Reset()
                {
                    _index = _startPoint - 1;
                }
            }

            public class PointToPointDatasetEnumerator : PointToEndDatasetEnumerator
            {
                private int _endPoint = -1;

                internal PointToPointDatasetEnumerator(IList<double> values, IList<DateTime> times, int startPoint, int endPoint)
                    : base(values, times, startPoint)
                {
                    _endPoint = endPoint;
                }

                /// <summary>
                /// Stops once the index passes EndPoint, so EndPoint itself is included.
                /// </summary>
                public override bool MoveNext()
                {
                    return (base.MoveNext() && _index <= _endPoint);
                }
            }
        }
    }
}
