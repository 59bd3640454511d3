/*
 * Keeps a graph report's vertical axes, context menus, annotations and markers in step with
 * changes to its units, collections and chart. When a unit changes, providers are regrouped onto
 * vertical axes by base unit. Axes left with no providers, or with only hidden ones, are then
 * removed. Value-line and time-marker-collection changes flow through one routine that rebuilds a
 * capped submenu. `InitializeCommands` must run before that routine, because it creates the
 * `_valueLineCommands` and `_timeMarkerCollectionCommands` lists. After deserialization, the saved
 * temporary fields are applied to the chart, then `FinalizeInit` runs, and the modified flag, lock
 * state and initialization flag are reset last.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using Microsoft.Research.DynamicDataDisplay.Charts.Shapes;
using Microsoft.Research.DynamicDataDisplay.Navigation;
using Microsoft.Win32;
using MTCommon.Extensions;
using ObdaLio.Helpers;
using VelleNix.Units;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using ICommand = System.Windows.Input.ICommand;

namespace LORRIRIA.Reports.Graph
{
    public partial class MTGraph : MTReport
    {
        #region Update methods
        /// <summary>
        /// Reacts only to "Unit" changes with a non-null unit, and calls `UpdateSelectedGraph` on
        /// every such change even when no axis was altered.
        /// </summary>
        private void UnitView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Unit"))
            {
                if (Children.UnitView.Unit != null)
                {
                    bool modified = false;
                    // Loops over a copy of `axes` so that adding or removing vertical axes inside
                    // the loop does not break the enumeration.
                    var plots = new List<AxisInfo>(axes);
                    foreach (var plot in plots)
                    {
                        AxisInfo info = plot;
                        var dispUnit = info.DisplayUnit;
                        // Selects this axis's providers whose unit shares a base with the axis's
                        // display unit; an axis with none of these is skipped.
                        var providers = info.Providers.Where(a => a.View.Unit.Base.Equals(dispUnit.Base));
                        int count = providers.Count();
                        if (count == 0)
                        {
                            continue;
                        }
                        // The display unit is switched only when every provider on the axis shares
                        // the base and they all use one unit. For example, two providers that both
                        // changed to unit U, with U on the same base as the display unit, give a
                        // distinct count of 1, so the axis now displays U.
                        if (count == info.Providers.Count)
                        {
                            if (providers.DistinctBy(a => a.View.Unit).Count() < 2)
                            {
                                modified = true;
                                var graph = providers.First();
                                info.DisplayUnit = graph.View.Unit;
                                graph.UpdateGainOffset();
                                // The tick provider takes its minimum step, gain and offset from
                                // the `Normaliser` entry for the base unit, so the tick labels
                                // follow the new unit.
                                if (Normaliser.ContainsUnit(info.DisplayUnit))
                                {
                                    info.TicksProvider.MinStep = Normaliser[info.DisplayUnit.Base].Resolution;
                                    info.TicksProvider.Gain = Normaliser[info.DisplayUnit.Base].Gain;
                                    info.TicksProvider.Offset = Normaliser[info.DisplayUnit.Base].Offset;
                                }

                                foreach (var prov in providers)
                                {
                                    prov.UpdateGainOffset();
                                    prov.Refresh();
                                }
                            }
                        }

                        // Searches every provider in the graph, not just this axis's, and moves
                        // each one whose base differs from this axis's display base onto a
                        // vertical axis of its own.
                        var otherProviders = Providers.Where(a => !a.View.Unit.Base.Equals(info.DisplayUnit.Base)).ToArray();
                        foreach (var prov in otherProviders)
                        {
                            var p = prov.Plotter;
                            AddVerticalAxis(prov);
                            modified = true;
                            // When `AddVerticalAxis` gives the provider a different plotter, the
                            // new plotter copies the old visible rectangle so the trace keeps its
                            // position on screen.
                            if (prov.Plotter != p)
                            {
                                prov.Plotter.Visible = p.Visible;
                            }
                        }
                        info.Plotter.UpdateLayout();
                    }
                    if (modified)
                    {
                        // A cleanup pass over a snapshot, since `RemoveVerticalAxis` changes
                        // `axes`. Axes that kept visible providers get their tick settings
                        // reapplied from the `Normaliser`.
                        foreach (AxisInfo info in axes.ToArray())
                        {
                            //if none of the providers for a plotter match it's displayed unit, delete it
                            if (info.Providers.Count == 0)
                            {
                                RemoveVerticalAxis(info, false);
                            }
                            else if (!info.Providers.Any(a => a.Visible))
                            {
                                RemoveVerticalAxis(info, true);
                            }
                            else if (Normaliser.ContainsUnit(info.DisplayUnit))
                            {
                                info.TicksProvider.MinStep = Normaliser[info.DisplayUnit.Base].Resolution;
                                info.TicksProvider.Gain = Normaliser[info.DisplayUnit.Base].Gain;
                                info.TicksProvider.Offset = Normaliser[info.DisplayUnit.Base].Offset;
                            }

                            // Carries the main chart's fitted-to-view state over to each axis
                            // plotter, so each axis refits to its own data.
                            if (Chart.Viewport.IsFittedToView)
                            {
                                info.Plotter.Viewport.FitToView();
                            }
                        }
                    }
                    UpdateSelectedGraph();
                }
            }
        }

        /// <summary>
        /// Runs once: the handler unsubscribes itself, and a zoom requested before loading
        /// (`doZoom`) is carried out now that the chart has a layout.
        /// </summary>
        private void _chart_Loaded(object sender, RoutedEventArgs e)
        {
            if (doZoom)
            {
                doZoom = false;
                ZoomAll();
                AutoscaleAllAxes();
            }

            _chart.ContextMenu.ItemContainerStyleSelector = new ContextMenuItemStyleSelector();
            _cursor.DeSelect();
            // Only the first visible axis draws vertical ticks, so the grid shows one set of tick
            // lines rather than one per axis.
            var info = axes.FirstOrDefault(a => a.Plotter.Visibility == Visibility.Visible);

            if (info != null)
            {
                info.Plotter.AxisGrid.DrawVerticalTicks = true;
            }
            // Size handling is attached only after loading, so resizes before then do not force
            // axis redraws.
            _chart.SizeChanged += _chart_SizeChanged;
            _chart.Loaded -= _chart_Loaded;
            _chartLoaded = true;
        }

        /// <summary>
        /// On resize, redraws the horizontal axis and the single axis that owns the vertical ticks,
        /// so their tick marks match the new size.
        /// </summary>
        private void _chart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _chart.MainHorizontalAxis.ForceUpdate();
            var axis = axes.FirstOrDefault(a => a.Plotter.AxisGrid.DrawVerticalTicks);
            if (axis != null)
            {
                axis.Axis.ForceUpdate();
            }
        }

        #endregion Update methods

        #region Context menu methods
        private void TimeMarkerCollections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Time marker collections only need menu entries, so no add or remove callbacks are
            // passed.
            RearrangeContextItems(_timeMarkerCollectionCommands, TimeMarkerCollections, e.NewItems, e.OldItems, null, null, ToggleTimeMarkerCollectionCommand_Executed);
        }

        /// <summary>
        /// Wraps the marker in a `TimeMarkerLine`, keeps it in `_timeLines` so it can be found
        /// again on removal, and attaches it to this report.
        /// </summary>
        protected override void ProcessAddTimeMarker(TimeMarker marker)
        {
            var timeMarker = new TimeMarkerLine(marker);
            _timeLines.Add(timeMarker);
            timeMarker.OnReportAttached(this);
        }

        protected override void ProcessRemoveTimeMarker(TimeMarker marker)
        {
            // Finds the line by reference to its marker; an unknown marker is ignored. The line is
            // detached before it leaves `_timeLines`.
            var timeMarker = _timeLines.FirstOrDefault(a => a.Marker == marker);
            if (timeMarker != null)
            {
                timeMarker.OnReportDetached(this);
                _timeLines.Remove(timeMarker);
            }
        }

        /// <summary>
        /// Keeps `commands` laid out as up to six item entries, newest first, then an optional null
        /// separator, then two fixed commands at the end. `itemCount` is the size of that fixed
        /// tail, and `maxCount` caps the list at the tail plus six items.
        /// </summary>
        private void RearrangeContextItems<T>(ObservableCollection<LORRIRIA.Helper_Classes.CommandViewModel> commands, IEnumerable<T> collection,
            System.Collections.IList newItems, System.Collections.IList oldItems, Action<T> ProcessAddItem, Action<T> ProcessRemoveItem, Action<object> ExecutedHandler)
        {
            bool hasNull = commands.Any(a => a == null);
            var itemCount = hasNull ? 3 : 2;
            var maxCount = itemCount + 6;

            if (newItems != null)
            {
                foreach (T item in newItems)
                {
                    if (ProcessAddItem != null)
                    {
                        ProcessAddItem(item);
                    }
                    // New items go in at the front. Once the list exceeds the cap, index 6 holds
                    // the oldest of the seven item entries, and that entry is dropped.
                    commands.Insert(0, new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(ExecutedHandler), string.Empty, item));
                    if (commands.Count > maxCount)
                    {
                        commands.RemoveAt(6);
                    }
                }
            }
            if (oldItems != null)
            {
                foreach (T item in oldItems)
                {
                    if (ProcessRemoveItem != null)
                    {
                        ProcessRemoveItem(item);
                    }
                    // Matches the entry by reference to the removed item; nulls are skipped so the
                    // separator is never compared.
                    var command = commands.FirstOrDefault(a => a != null && a.Parameter == (object)item);
                    if (command != null)
                    {
                        commands.Remove(command);
                    }
                }
            }
            // Refills empty item slots from the collection, newest first, skipping those already
            // shown. `numNeeded` is actually the number of entries already shown. For example,
            // with seven items and five shown, `Skip(5).Take(1)` inserts the sixth newest just
            // before the tail.
            if (commands.Count < maxCount && commands.Count - itemCount < collection.Count())
            {
                int numNeeded = commands.Count - itemCount;
                foreach (T item in collection.Reverse().Skip(numNeeded).Take(6 - numNeeded))
                {
                    commands.Insert(commands.Count - itemCount, new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(ExecutedHandler), string.Empty, item));
                }
            }
            // The separator is removed once only it and the two fixed commands remain. It is
            // inserted before the fixed pair when item entries exist and it is absent.
            if (hasNull && commands.Count == 3)
            {
                commands.Remove(null);
            }
            else if (!hasNull && commands.Count > 2)
            {
                commands.Insert(commands.Count - 2, null);
            }
        }

        private void ValueLines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Attaching a line also subscribes to its property changes, so editing a line updates
            // the last user. Removing a line undoes both steps, so detached lines stop reaching
            // this report.
            var ProcessAddLine = new Action<ValueLine>(line =>
            {
                line.OnReportAttached(this);
                line.PropertyChanged += line_PropertyChanged;
            });
            var ProcessRemoveLine = new Action<ValueLine>(line =>
            {
                line.OnReportDetached(this);
                line.PropertyChanged -= line_PropertyChanged;
            });
            RearrangeContextItems(_valueLineCommands, ValueLines, e.NewItems, e.OldItems, ProcessAddLine, ProcessRemoveLine, ToggleLineCommand_Executed);
        }

        private void line_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateLastUser();
        }
        #endregion

        private void Annotations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove actions are handled; Replace, Move and Reset leave the chart's
            // annotations unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (GraphAnnotation annotation in e.NewItems)
                    {
                        AddAnnotation(annotation);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var annotation in e.OldItems)
                    {
                        RemoveAnnotation((GraphAnnotation)annotation);
                    }
                    break;
            }

            // Annotations added while the report is initializing, such as during a restore, do not
            // update the last user.
            if (!IsInitializing)
            {
                UpdateLastUser();
            }
        }

        #region Initialization
        /// <summary>
        /// Builds the graph's context-menu command view models. Each one pairs a `RelayCommand`
        /// with its can-execute check, an icon resource name, and a localized Header binding.
        /// </summary>
        private void InitializeCommands()
        {
            #region Graph Options
            var zoomBox = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(AddAnnotationToPointCommand_Executed, AddAnnotationToPointCommand_CanExecute), string.Empty, "VelleNix.SVGIcons.add-annotation.xaml");
            LocalizationHelpers.BindLocalizedStringToObject(zoomBox, Language.Reports.GRAPH_OPTIONS_ADD_ANNOTATION_TO_POINT, "Header");
            var zoomHorizontal = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(AddAnnotationToGraphCommand_Executed, AddAnnotationToGraphCommand_CanExecute), string.Empty, "VelleNix.SVGIcons.add-annotation.xaml");
            LocalizationHelpers.BindLocalizedStringToObject(zoomHorizontal, Language.Reports.GRAPH_OPTIONS_ADD_ANNOTATION_TO_GRAPH, "Header");
            var select = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(SelectCommand_Executed, SelectCommand_CanExecute), string.Empty, "VelleNix.SVGIcons.select.xaml");
            LocalizationHelpers.BindLocalizedStringToObject(select, Language.Reports.GRAPH_OPTIONS_SELECT, "Header");
            var zoomDragged = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(BoxZoomCommand_Executed, BoxZoomCommand_CanExecute), string.Empty, "VelleNix.SVGIcons.box-zoom.xaml");
            LocalizationHelpers.BindLocalizedStringToObject(zoomDragged, Language.Reports.GRAPH_OPTIONS_BOX_ZOOM, "Header");

            var panHorizontal = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(HorZoomCommand_Executed, HorZoomCommand_CanExecute), string.Empty, "VelleNix.SVGIcons.hori-pan.xaml");
            LocalizationHelpers.BindLocalizedStringToObject(panHorizontal, Language.Reports.GRAPH_OPTIONS_HZ_PAN, "Header");
            var panVertical = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(VertZoomCommand_Executed, VertZoomCommand_CanExecute), string.Empty, "VelleNix.SVGIcons.vert-pan.xaml");
            LocalizationHelpers.BindLocalizedStringToObject(panVertical, Language.Reports.GRAPH_OPTIONS_VT_PAN, "Header");
            var zoomAll = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(ZoomAllCommand_Executed, ZoomAllCommand_CanExecute), string.Empty, "VelleNix.SVGIcons.zoom.xaml");
            LocalizationHelpers.BindLocalizedStringToObject(zoomAll, Language.Reports.GRAPH_OPTIONS_ZOOM_ALL, "Header");
            var setScale = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(SetScaleCommand_Executed, SetScaleCommand_CanExecute), string.Empty, "VelleNix.SVGIcons.max-min-resolution.xaml");
            LocalizationHelpers.BindLocalizedStringToObject(setScale, Language.Reports.GRAPH_OPTIONS_SET_SCALE, "Header");
            var lockAxis = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(ToggleLockVerticalCommand_Executed, ToggleLockVerticalCommand_CanExecute), string.Empty, "VelleNix.SVGIcons.lock-axis.xaml");
            LocalizationHelpers.BindLocalizedStringToObject(lockAxis, Language.Reports.GRAPH_OPTIONS_LOCK_AXIS, "Header");
            var scroll = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(ToggleHorizontalAutoscrollCommand_Executed, ToggleHorizontalAutoscrollCommand_CanExecute), string.Empty, "VelleNix.SVGIcons.auto-scroll.xaml");
            LocalizationHelpers.BindLocalizedStringToObject(scroll, Language.Reports.GRAPH_OPTIONS_AUTO_SCROLL, "Header");
            
            // The graph options are added in a fixed order, which is the order they appear in.
            GraphCommands.AddMany(new object[] { zoomBox, zoomHorizontal, select, zoomDragged, panHorizontal, panVertical, zoomAll, setScale, lockAxis, scroll });
            #endregion
            #region Value Line Options
            // The parent entry does nothing when executed and is enabled by
            // `CanAccessLineOptions`. Its `ChildCommands` list becomes `_valueLineCommands`,
            // seeded with add and manage, which `RearrangeContextItems` treats as the fixed
            // two-entry tail.
            var lineOptions = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(a => { }, CanAccessLineOptions), string.Empty);
            var addLineOption = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(AddValueLineCommand_Executed), string.Empty);
            var manageLineOption = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(ManageLinesCommand_Executed), string.Empty);
            LocalizationHelpers.BindLocalizedStringToObject(lineOptions, Language.Reports.GRAPH_OPTIONS_VALUE_LINE, "Header");
            LocalizationHelpers.BindLocalizedStringToObject(addLineOption, Language.Reports.GRAPH_OPTIONS_ADD_VALUE_LINE, "Header");
            LocalizationHelpers.BindLocalizedStringToObject(manageLineOption, Language.Reports.GRAPH_OPTIONS_MANAGE_LINES, "Header");
            _valueLineCommands = lineOptions.ChildCommands;
            _valueLineCommands.Add(addLineOption);
            _valueLineCommands.Add(manageLineOption);
            GraphCommands.Add(lineOptions);
            #endregion
            #region Time Marker Collections Options
            // Built the same way as the value-line menu and gated by the same
            // `CanAccessLineOptions` check. Its children are managed by
            // `TimeMarkerCollections_CollectionChanged`.
            var timeMarkerCollectionOption = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(a => { }, CanAccessLineOptions), string.Empty);
            var addtimeMarkerCollectionOption = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(AddTimeMarkerCollectionCommand_Executed), string.Empty);
            var managetimeMarkerCollectionOption = new LORRIRIA.Helper_Classes.CommandViewModel(new RelayCommand(ManageTimeMarkerCollectionsCommand_Executed), string.Empty);
            LocalizationHelpers.BindLocalizedStringToObject(timeMarkerCollectionOption, Language.Reports.GRAPH_OPTIONS_TIME_MARKERS, "Header");
            LocalizationHelpers.BindLocalizedStringToObject(addtimeMarkerCollectionOption, Language.Reports.GRAPH_OPTIONS_ADD_TIME_MARKER_COLLECTION, "Header");
            LocalizationHelpers.BindLocalizedStringToObject(managetimeMarkerCollectionOption, Language.Reports.GRAPH_OPTIONS_MANAGE_TIME_MARKERS, "Header");
            _timeMarkerCollectionCommands = timeMarkerCollectionOption.ChildCommands;
            _timeMarkerCollectionCommands.Add(addtimeMarkerCollectionOption);
            _timeMarkerCollectionCommands.Add(managetimeMarkerCollectionOption);
            GraphCommands.Add(timeMarkerCollectionOption);
            #endregion
        }

        /// <summary>
        /// Mirrors the chart's mouse function onto the report and applies the navigation cursor to
        /// every `LineGraph` child, so the pointer matches the active mode.
        /// </summary>
        void MouseNavigation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MouseFunction")
            {
                this.MouseFunction = this.Chart.MouseNavigation.MouseFunction;
                foreach (var lg in this.Chart.Children.OfType<LineGraph>())
                {
                    lg.Cursor = this.Chart.MouseNavigation.Cursor;
                }
            }
        }

        /// <summary>
        /// Refreshes the selected graph only when the changed unit is that graph's unit and some
        /// axis currently displays it.
        /// </summary>
        void _normaliser_Changed(object sender, GraphRangeChangedEventArgs e)
        {
            //if the changed unit is the unit that the selected graph is displayed in,
            //update the selected graph's view rect
            if (SelectedGraph != null && SelectedGraph.View.Unit == e.Unit)
            {
                if (axes.Any(a => a.DisplayUnit == SelectedGraph.View.Unit))
                {
                    UpdateSelectedGraph();
                }
            }
        }
        #endregion

        #region Deserialization methods
        /// <summary>
        /// Runs after the serializer has filled the fields, and applies the saved `_temp` state to
        /// the live chart.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            foreach (DataGraphProvider provider in Providers)
            {
                UpdateTicks(provider);
            }
            foreach (var line in _tempLines)
            {
                // Adding the saved lines to `ValueLines` fires `ValueLines_CollectionChanged`,
                // which attaches each line and builds its menu entry.
                ValueLines.Add(line);
            }
            Chart.Viewport.Visible = _tempViewportWindow;
            if (_tempPlotterViews != null)
            {
                var views = new List<AxisInfo>();
                views.AddRange(axes);
                // Saved per-plotter rectangles are paired with axes in order. Each one is applied
                // to the first remaining axis, which is then removed from the working list.
                foreach (var view in _tempPlotterViews)
                {
                    var info = views.ListFirstOrDefault();
                    if (info != null)
                    {
                        var newView = view;
                        // For data saved before version 9 with a stored time zone offset, `Left`
                        // holds `DateTime` ticks. These are adjusted with the offset, converted to
                        // universal time, and put back while Y, width and height are kept.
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
                // With no saved per-plotter views, every axis plotter shows the main viewport
                // window.
                foreach (var axisInfo in axes.Select(a => a.Plotter))
                {
                    axisInfo.Viewport.Visible = _tempViewportWindow;
                }
            }

            FinalizeInit();
            // Cleared after `FinalizeInit`, so the restore steps above do not leave the report
            // marked as modified.
            Modified = false;
            if (_tempWasLocked)
            {
                Lock();
            }
            // The initialization flag is cleared last, so the handlers triggered during the
            // restore treat it as initialization.
            _isInitializing = false;
        }
        #endregion

        /// <summary>
        /// Subscribes to the annotation's changes, wraps it in a view model, and draws it as a
        /// chart annotation shape. The view model is kept in `annotationVMs`.
        /// </summary>
        private void AddAnnotation(GraphAnnotation annotation)
        {
            annotation.PropertyChanged += annotation_PropertyChanged;
            var vm = new GraphAnnotationViewModel(this, annotation);
            var rAnnotation = new Microsoft.Research.DynamicDataDisplay.Charts.Shapes.Annotation(vm);
            LocalizationHelpers.BindLocalizedStringToObject(rAnnotation, Language.Reports.GRAPH_ANNOTATIONS, Language.Reports.GRAPH_CURSOR_POPUP_CONTENT);
            Chart.Children.Add(rAnnotation);
            annotationVMs.Add(vm);
        }
    }
}
