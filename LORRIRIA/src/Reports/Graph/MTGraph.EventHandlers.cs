/*
 * Handles the graph report's reactions to outside changes and restores its state after
 * deserialization. When the unit view's unit changes, the vertical axes are retargeted. An axis
 * adopts a new unit when all its providers share it, providers that no longer match go through
 * AddVerticalAxis, and axes left empty or fully hidden are removed. Value line and time marker
 * collection changes are mirrored into context-menu submenus by RearrangeContextItems, which keeps
 * up to six item entries above a null separator and the two fixed commands that InitializeCommands
 * creates. OnDeserialized replays the saved lines and viewports, then clears Modified and the
 * initializing flag.
 */
using ActiproSoftware.Windows.Themes;

using VelleNix.Units;

using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using Microsoft.Research.DynamicDataDisplay.Charts.Shapes;
using Microsoft.Research.DynamicDataDisplay.Navigation;

using MTCommon.Extensions;

using ObdaLio;
using ObdaLio.Helpers;

using LORRIRIA.Helper_Classes;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LORRIRIA.Reports.Graph
{
    public partial class MTGraph : MTReport
    {
        #region Events
        /// <summary>
        /// Reacts to a property change only when it is "Unit" and the unit is not null. Each axis
        /// is checked against the providers it holds. If any axis changed, the axis set is tidied
        /// afterwards, and the selected graph is refreshed at the end in every case.
        /// </summary>
        void UnitView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Unit") && Children.UnitView.Unit != null)
            {
                // Iterates over a copy because AddVerticalAxis below can change the axes
                // collection while the loop runs.
                List<AxisInfo> temp = new List<AxisInfo>(axes);
                bool updatedAxes = false;
                foreach (AxisInfo info in temp)
                {
                    Unit dispUnit = info.DisplayUnit;
                    // This query is lazy, so it is re-evaluated each time group is counted or
                    // enumerated. It always compares against the base captured in dispUnit before
                    // the axis unit is replaced.
                    IEnumerable<DataGraphProvider> group = info.Providers
                        .Where(a => a.View.Unit.Base.Equals(dispUnit.Base));
                    int matches = group.Count();
                    // An axis where no provider shares its display unit's base is left as it is;
                    // when all of them now show one unit, the axis takes that unit.
                    if (matches == 0)
                        continue;
                    if (matches == info.Providers.Count)
                    {
                        // The new unit is adopted only when the matching providers use a single
                        // unit. For example, two providers with different units of the same base
                        // leave the axis display unit as it was, and the loop below then handles
                        // the mismatched ones.
                        if (group.DistinctBy(a => a.View.Unit).Count() < 2)
                        {
                            updatedAxes = true;
                            DataGraphProvider model = group.First();
                            info.DisplayUnit = model.View.Unit;
                            // The first provider's gain and offset are recomputed before the
                            // Normaliser lookup. Every provider in the group, this one included,
                            // is then updated again and redrawn.
                            model.UpdateGainOffset();
                            // Update our ticks provider from our gain & offset mapping
                            if (Normaliser.ContainsUnit(info.DisplayUnit))
                            {
                                // Normaliser is indexed by the unit's base. The ticks provider
                                // takes its resolution as the minimum step, plus its gain and
                                // offset mapping.
                                info.TicksProvider.MinStep = Normaliser[info.DisplayUnit.Base].Resolution;
                                info.TicksProvider.Gain = Normaliser[info.DisplayUnit.Base].Gain;
                                info.TicksProvider.Offset = Normaliser[info.DisplayUnit.Base].Offset;
                            }
                            foreach (DataGraphProvider p in group)
                            {
                                p.UpdateGainOffset();
                                p.Refresh();
                            }
                        }
                    }

                    // Snapshot with ToArray, since AddVerticalAxis may change which axis holds the
                    // provider. This picks the axis's providers whose unit differs from the axis
                    // display unit, including those whose base no longer matches.
                    foreach (DataGraphProvider prov in Providers.Where(a => info.Providers.Contains(a) && a.View.Unit != info.DisplayUnit).ToArray())
                    {
                        ChartPlotter tempChart = prov.Plotter;
                        AddVerticalAxis(prov);
                        updatedAxes = true;
                        // When the provider ended up on a different plotter, the new plotter
                        // inherits the old visible rectangle so the view keeps its position.
                        if (prov.Plotter != tempChart)
                        {
                            prov.Plotter.Visible = tempChart.Visible;
                        }
                    }
                    info.Plotter.UpdateLayout();
                }
                // Cleanup works on a ToArray copy because RemoveVerticalAxis changes the
                // collection. Axes with no providers are removed with false, and axes whose
                // providers are all hidden are removed with true. The rest get their ticks
                // refreshed from the Normaliser.
                if (updatedAxes)
                {
                    // Clean up axes, remove any that don't have any providers or are not visible
                    foreach (AxisInfo info in axes.ToArray())
                    {
                        if (info.Providers.Count == 0)
                        {
                            RemoveVerticalAxis(info, false);
                        }
                        else if (!info.Providers.Any(a => a.Visible))
                        {
                            RemoveVerticalAxis(info, true);
                        }
                        else
                        {
                            if (Normaliser.ContainsUnit(info.DisplayUnit))
                            {
                                info.TicksProvider.MinStep = Normaliser[info.DisplayUnit.Base].Resolution;
                                info.TicksProvider.Gain = Normaliser[info.DisplayUnit.Base].Gain;
                                info.TicksProvider.Offset = Normaliser[info.DisplayUnit.Base].Offset;
                            }
                        }

                        // Only auto-scale the plotter's viewport if the chart is auto scaled
                        //  Otherwise, view size remains unaffected.
                        if (Chart.Viewport.IsFittedToView)
                            info.Plotter.Viewport.FitToView();
                    }
                }

                // Called whether or not any axis changed.
                UpdateSelectedGraph();
            }
        }

        /// <summary>
        /// One-shot handler that unsubscribes itself at the end, so this setup runs on the first
        /// load only. doZoom is cleared before zooming so the pending zoom is not repeated.
        /// </summary>
        void _chart_Loaded(object sender, RoutedEventArgs e)
        {
            if (doZoom)
            {
                // Update chart (view size, etc.)
                doZoom = false;
                ZoomAll();
                AutoscaleAllAxes();
            }

            _chart.ContextMenu.ItemContainerStyleSelector = new CommandStyleSelector();
            _cursor.DeSelect();
            // Only the first visible axis draws vertical ticks. _chart_SizeChanged finds that same
            // axis by this flag.
            AxisInfo info = axes.FirstOrDefault(a => a.Plotter.Visibility == Visibility.Visible);
            if (info != null)
            {
                ((ChartPlotter)info.Plotter).AxisGrid.DrawVerticalTicks = true;
            }

            // Listen to any change in size
            _chart.SizeChanged += _chart_SizeChanged;
            // SizeChanged is subscribed only here, so size handling starts after the first load.
            _chart.Loaded -= _chart_Loaded;
            _chartLoaded = true;
        }

        void _chart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // For some reason, the vertical axis is always nice and wide before this is called,
            //  then shrinks a bit after. If we call updateLayout on it then, manual ticks on
            //  vertical are maintained.
            _chart.MainHorizontalAxis.ForceUpdate();
            // If no axis draws vertical ticks, only the main horizontal axis is forced to update.
            AxisInfo info = axes.FirstOrDefault(a => ((ChartPlotter)a.Plotter).AxisGrid.DrawVerticalTicks);
            if (info != null)
                ((GeneralAxis)info.Axis).ForceUpdate();
        }

        void TimeMarkerCollections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Time marker collections need no attach or detach work, so both per-item actions are
            // null and only the submenu is rearranged.
            RearrangeContextItems<TimeMarkerCollection>(_timeMarkerCollectionCommands, TimeMarkerCollections, e.NewItems, e.OldItems, null, null, ToggleTimeMarkerCollectionCommand_Executed);
        }
       
        protected override void ProcessAddTimeMarker(TimeMarker marker)
        {
            // Each marker gets its own TimeMarkerLine, kept in _timeLines so
            // ProcessRemoveTimeMarker can find it by marker. The line is listed before it is
            // attached.
            TimeMarkerLine line = new TimeMarkerLine(marker);

            _timeLines.Add(line);
            line.OnReportAttached(this);
        }
        protected override void ProcessRemoveTimeMarker(TimeMarker marker)
        {
            // A marker with no line is ignored. A matching line is detached before it leaves
            // _timeLines.
            TimeMarkerLine line = _timeLines.FirstOrDefault(a => a.Marker == marker);
            if (line != null)
            {
                line.OnReportDetached(this);
                _timeLines.Remove(line);
            }
        }

        /// <summary>
        /// Keeps a submenu in the shape: item entries, null separator, then two fixed commands,
        /// with at most six item entries, newest first. start counts the non-item entries at the
        /// end (3 with separator, 2 without), and count is start + 6, the full capacity. Worked
        /// case: with a separator, count is 9. Inserting a seventh item gives 10 entries, and
        /// RemoveAt(6) drops the last item entry, the oldest one shown.
        /// </summary>
        void RearrangeContextItems<T>(ObservableCollection<CommandViewModel> commands, 
            IEnumerable<T> collection, IList newItems, IList oldItems,
            Action<T> ProcessAddItem, Action<T> ProcessRemoveItem,
            Action<object> ExecutedHandler)
        {
            
            // The separator is stored as a null entry, so its presence is detected by searching
            // for null.
            bool addedSeparator = commands.Any(a => a == null);

            // start and count are computed once and are not updated within the call, even if the
            // separator is added or removed later.
            byte start = (byte)(addedSeparator ? 3 : 2);
           
            byte count = (byte)(start + 6);
            if (newItems != null)
            {
                foreach (T item in newItems)
                {
                    if (ProcessAddItem != null)
                        ProcessAddItem(item);
                    // Each new item goes to the top. The item itself is the command parameter,
                    // which is later used to find its entry.
                    commands.Insert(0, new CommandViewModel(new RelayCommand(ExecutedHandler), string.Empty, item));
                    // Item entries occupy the front, so whenever the list is over capacity, index
                    // 6 is the seventh item entry.
                    if (commands.Count > count)
                        commands.RemoveAt(6);
                }
            }


            if (oldItems != null)
            {
                foreach (T item in oldItems)
                {
                    if (ProcessRemoveItem != null)
                        ProcessRemoveItem(item);
                    // The entry for a removed item is found by its parameter, the item itself; the
                    // separator and an item no longer shown are passed over.
                    CommandViewModel command = commands.FirstOrDefault(a => a != null && a.Parameter == (object)item);
                    if (command != null)
                    {
                        // Remove from our list
                        commands.Remove(command);
                    }
                }
            }


            // Add more commands if there's space
            if (commands.Count < count && commands.Count - start < collection.Count())
            {
                // Refills after removals, where space is the number of item entries shown. The
                // collection is read in reverse, skipping as many as are shown and taking enough
                // to reach six. For example, 8 items with 4 shown appends the 5th and 6th from the
                // end. Each is inserted just above the separator, so the order stays newest first.
                int space = commands.Count - start;
                foreach (T item in collection.Reverse().Skip(space).Take(6 - space))
                {
                    commands.Insert(commands.Count - start, new CommandViewModel(new RelayCommand(ExecutedHandler), string.Empty, item));
                }
            }
            // With no item entries left, only the separator and the two fixed commands remain, so
            // the separator is dropped. When items exist and no separator does, null is inserted
            // just above the last two entries.
            if (addedSeparator && commands.Count == start)
            {
                commands.Remove(null);
            }
            else if (!addedSeparator && commands.Count > start)
            {
                commands.Insert(commands.Count - 2, null);
            }
        }
        void ValueLines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Value lines, unlike time marker collections, are attached to this report on add and
            // detached on remove. Their property changes are tracked while they are in the
            // collection. For an action that supplies neither list, such as a reset, only the
            // refill and separator steps run.
            Action<ValueLine> AddItem = line =>
            {
                line.OnReportAttached(this);
                line.PropertyChanged += line_PropertyChanged;
            };


            Action<ValueLine> RemoveItem = line =>
            {
                line.OnReportDetached(this);
                line.PropertyChanged -= line_PropertyChanged;
            };

            RearrangeContextItems<ValueLine>(_valueLineCommands, ValueLines, e.NewItems, e.OldItems, AddItem, RemoveItem, ToggleLineCommand_Executed);
        }

        void line_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on a tracked value line counts as a user change.
            UpdateLastUser();
        }
        void Annotations_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            GraphAnnotation annotation;
            // Only Add and Remove change the chart. Other actions make no chart change but still
            // reach UpdateLastUser.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach(GraphAnnotation item in e.NewItems)
                    {
                        annotation = item;
                        AddAnnotation(annotation);
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (GraphAnnotation item in e.OldItems)
                    {
                        RemoveAnnotation(item);
                    }
                    break;
            }
            // Also, the annotations are defined by the GUI, so don't notify of changes until
            //  loaded.
            if (!IsInitializing)
            {
                UpdateLastUser();
            }
        }


        void _normaliser_Changed(object sender, GraphRangeChangedEventArgs e)
        {
            // Refreshes only when the changed range is for the selected graph's unit and some axis
            // displays that unit. Other range changes are ignored here.
            if (SelectedGraph != null && SelectedGraph.View.Unit == e.Unit
                && axes.Any(a => a.DisplayUnit == SelectedGraph.View.Unit))
                UpdateSelectedGraph();
        }
        #endregion

        #region Deserialization methods
        /// <summary>
        /// Runs after the serializer has filled the fields and turns the _temp values into live
        /// state. Ticks are rebuilt for each provider, and the saved value lines are added to
        /// ValueLines.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            foreach (DataGraphProvider provider in Providers)
            {
                UpdateTicks(provider);
            }
            foreach (var line in _tempLines)
            {
                ValueLines.Add(line);
            }
            Chart.Viewport.Visible = _tempViewportWindow;
            if (_tempPlotterViews != null)
            {
                var views = new List<AxisInfo>();
                views.AddRange(axes);
                foreach (var view in _tempPlotterViews)
                {
                    // Saved views are paired with axes by position. Each saved rectangle goes to
                    // the first remaining axis, which is then taken off the working list. Once no
                    // axis is returned, the remaining rectangles are not applied.
                    var info = views.ListFirstOrDefault();
                    if (info != null)
                    {
                        var newView = view;
                        // For views saved before version 9 with a stored offset, Left holds
                        // DateTime ticks. These pass through ToActualLocalTime with that offset
                        // and then ToUniversalTime, and the rectangle is rebuilt with the same Y,
                        // width and height.
                        if (DeserializationVersion < 9 && _graphTimeZoneOffset.HasValue)
                        {
                            var offset = _graphTimeZoneOffset.Value;
                            DateTime actualDateTime = new DateTime((long)newView.Left);
                            actualDateTime = actualDateTime.ToActualLocalTime(offset);
                            actualDateTime = actualDateTime.ToUniversalTime();
                            newView = new Rect(actualDateTime.Ticks, newView.Y, newView.Width, newView.Height);
                        }
                        info.Plotter.Visible = newView;
                        views.RemoveAt(0);
                    }
                }
            }
            else
            {
                // Without saved per-axis views, every axis plotter takes the chart's viewport
                // window.
                foreach (var axisInfo in axes.Select(a => a.Plotter))
                {
                    axisInfo.Viewport.Visible = _tempViewportWindow;
                }
            }

            FinalizeInit();
            // Cleared after the restore steps so a just-loaded report starts unmodified. The lock,
            // if the report was saved locked, is applied after that, and the initializing flag is
            // dropped last.
            Modified = false;
            if (_tempWasLocked)
            {
                Lock();
            }
            _isInitializing = false;
        }
        #endregion

        #region Methods


        /// <summary>
        /// Initializes our commands.
        /// </summary>
        private void InitializeCommands()
        {
            #region Graph Commands

            // Each command pairs an execute and a can-execute handler, and gets a localized name
            // bound to its Name property from a resource key. The ten commands are added to
            // GraphCommands in the order given below.
            CommandViewModel cmdViewAnn = new CommandViewModel(new RelayCommand(AddAnnotationToPointCommand_Executed, AddAnnotationToPointCommand_CanExecute), string.Empty, "Annotation");
            LocalizationHelpers.BindLocalizedStringToObject(cmdViewAnn, "StrMTGraphAnnotatePoint", "Name");
            CommandViewModel cmdAddAnnotationToGraph = new CommandViewModel(new RelayCommand(AddAnnotationToGraphCommand_Executed, AddAnnotationToGraphCommand_CanExecute), string.Empty, "Annotation");
            LocalizationHelpers.BindLocalizedStringToObject(cmdAddAnnotationToGraph, "StrMTGraphAnnotateGraph", "Name");
            CommandViewModel cmdViewPlt = new CommandViewModel(new RelayCommand(SelectCommand_Executed, SelectCommand_CanExecute), string.Empty, "Cursor");
            LocalizationHelpers.BindLocalizedStringToObject(cmdViewPlt, "StrMTGraphSelect", "Name");
            CommandViewModel cmdViewBZ = new CommandViewModel(new RelayCommand(BoxZoomCommand_Executed, BoxZoomCommand_CanExecute), string.Empty, "MagnifierZoom");
            LocalizationHelpers.BindLocalizedStringToObject(cmdViewBZ, "StrMTGraphBoxZoom", "Name");
            CommandViewModel cmdViewHZ = new CommandViewModel(new RelayCommand(HorZoomCommand_Executed, HorZoomCommand_CanExecute), string.Empty, "MagnifierHZoom");
            LocalizationHelpers.BindLocalizedStringToObject(cmdViewHZ, "StrMTGraphHorizontalZoom", "Name");
            CommandViewModel cmdViewVZ = new CommandViewModel(new RelayCommand(VertZoomCommand_Executed, VertZoomCommand_CanExecute), string.Empty, "MagnifierVZoom");
            LocalizationHelpers.BindLocalizedStringToObject(cmdViewVZ, "StrMTGraphVerticalZoom", "Name");
            CommandViewModel cmdViewFS = new CommandViewModel(new RelayCommand(ZoomAllCommand_Executed, ZoomAllCommand_CanExecute), string.Empty, "ZoomAll");
            LocalizationHelpers.BindLocalizedStringToObject(cmdViewFS, "StrMTGraphZoomAll", "Name");

            CommandViewModel cmdZoomScale = new CommandViewModel(new RelayCommand(SetScaleCommand_Executed, SetScaleCommand_CanExecute), string.Empty, "MagnifierScale");
            LocalizationHelpers.BindLocalizedStringToObject(cmdZoomScale, "StrMTGraphSetScale", "Name");
            CommandViewModel cmdViewVLBase = new CommandViewModel(new RelayCommand(ToggleLockVerticalCommand_Executed, ToggleLockVerticalCommand_CanExecute), string.Empty, "LockVertical");
            LocalizationHelpers.BindLocalizedStringToObject(cmdViewVLBase, "StrMTGraphLockVertical", "Name");
            CommandViewModel cmdViewAS = new CommandViewModel(new RelayCommand(ToggleHorizontalAutoscrollCommand_Executed, ToggleHorizontalAutoscrollCommand_CanExecute), string.Empty, "Autoscroll");
            LocalizationHelpers.BindLocalizedStringToObject(cmdViewAS, "StrMTGraphAutoscroll", "Name");

            GraphCommands.AddMany(cmdViewAnn, cmdAddAnnotationToGraph, cmdViewPlt, cmdViewBZ, cmdViewHZ, cmdViewVZ, cmdViewFS, cmdZoomScale, cmdViewVLBase, cmdViewAS);

            #endregion

            #region Value Line Commands
            // The parent entry's execute does nothing; it holds the submenu and is enabled by
            // CanAccessLineOptions. Its ChildCommands list becomes _valueLineCommands. The Add and
            // Manage entries added here are the two fixed trailing entries that
            // RearrangeContextItems counts in start.
            CommandViewModel cmdValueLineCommands = new CommandViewModel(new RelayCommand(a => { }, CanAccessLineOptions), string.Empty);
            CommandViewModel cmdAddLine = new CommandViewModel(new RelayCommand(AddValueLineCommand_Executed), string.Empty);
            CommandViewModel cmdManageVLines = new CommandViewModel(new RelayCommand(ManageLinesCommand_Executed), string.Empty);
            LocalizationHelpers.BindLocalizedStringToObject(cmdValueLineCommands, "StrMTGraphValueLines", "Name");
            LocalizationHelpers.BindLocalizedStringToObject(cmdAddLine, "StrMTGraphAddValueLine", "Name");
            LocalizationHelpers.BindLocalizedStringToObject(cmdManageVLines, "StrMTGraphManageValueLines", "Name");
            _valueLineCommands = cmdValueLineCommands.ChildCommands;
            _valueLineCommands.Add(cmdAddLine);
            _valueLineCommands.Add(cmdManageVLines);

            GraphCommands.Add(cmdValueLineCommands);
            #endregion

            #region Time Marker Collection Commands
            // Same layout for time marker collections, sharing CanAccessLineOptions with the value
            // line submenu.
            CommandViewModel cmdMarkerCollectionCommands = new CommandViewModel(new RelayCommand(a => { }, CanAccessLineOptions), string.Empty);
            CommandViewModel cmdAddTimeMarkerCollection = new CommandViewModel(new RelayCommand(AddTimeMarkerCollectionCommand_Executed), string.Empty);
            CommandViewModel cmdManageMarkerCollections = new CommandViewModel(new RelayCommand(ManageTimeMarkerCollectionsCommand_Executed), string.Empty);
            LocalizationHelpers.BindLocalizedStringToObject(cmdMarkerCollectionCommands, "StrMTGraphTimeMarkers", "Name");
            LocalizationHelpers.BindLocalizedStringToObject(cmdAddTimeMarkerCollection, "StrMTGraphAddMarkerCollection", "Name");
            LocalizationHelpers.BindLocalizedStringToObject(cmdManageMarkerCollections, "StrMTGraphManageMarkerCollections", "Name");
            _timeMarkerCollectionCommands = cmdMarkerCollectionCommands.ChildCommands;
            _timeMarkerCollectionCommands.Add(cmdAddTimeMarkerCollection);
            _timeMarkerCollectionCommands.Add(cmdManageMarkerCollections);

            GraphCommands.Add(cmdMarkerCollectionCommands);
            #endregion
        }

        /// <summary>
        /// Mirrors the chart's mouse function into MouseFunction and gives each line graph on the
        /// chart the navigation's current cursor. Other property names are ignored.
        /// </summary>
        void MouseNavigation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MouseFunction")
            {
                MouseFunction = Chart.MouseNavigation.MouseFunction;
                // Update cursors
                foreach (LineGraph graph in Chart.Children.OfType<LineGraph>())
                {
                    graph.Cursor = Chart.MouseNavigation.Cursor;
                }
            }
        }
        #region Chart Annotation methods

        /// <summary>
        /// Subscribes to the annotation's own changes, wraps it in a GraphAnnotationViewModel, and
        /// shows it as an Annotation element on the chart using the current theme.
        /// </summary>
        private void AddAnnotation(GraphAnnotation annotation)
        {
            annotation.PropertyChanged += annotation_PropertyChanged;
            GraphAnnotationViewModel model = new GraphAnnotationViewModel(this, annotation);

            Annotation graphAnnotation = new Annotation(model) { Tag = model };
            ThemeManager.SetTheme(graphAnnotation, ThemeManager.CurrentTheme);
            Chart.Children.Add(graphAnnotation);

            // The view model is stored so RemoveAnnotation can find the chart element by its
            // Tag.
            annotationVMs.Add(model);
        }
        #endregion

        #endregion
    }

}
