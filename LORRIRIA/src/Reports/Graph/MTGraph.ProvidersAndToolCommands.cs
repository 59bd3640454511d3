using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Navigation;

using VelleNix.Units;

using ObdaLio;



using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Grid.Models;
using VelleNix;

namespace LORRIRIA.Reports.Graph
{
    /// <summary> The graph report. </summary>
    public partial class MTGraph : MTReport
    {
        private bool MatchesUnits(AxisInfo info, Unit baseUnit, Unit displayUnit)
        {
            // The base units must be the same instance. Display units only need to be equal by
            // value.
            if (info.BaseUnit == baseUnit)
            {
                if (info.DisplayUnit.Equals(displayUnit))
                    return true;

                //At this point we know the base unit is the same and the display unit didn't match.  
                //Check if the display units are the same type (e.g. Celcius and Fehrenheit, %RH and mg/m³, but NOT Celcius and %RH), in which case they match enough to display on the same axis.
                if (info.DisplayUnit.Type == displayUnit.Type && info.BaseUnit.Type == displayUnit.Type)
                    return true;
            }
            return false;
        }

        private void RecalculateLabels()
        {
            Microsoft.Research.DynamicDataDisplay.Charts.HorizontalAxis ha = (HorizontalAxis)_chart.MainHorizontalAxis;
            string s = String.Empty;
            // Hysteresis for the time-axis labels: the compact format is applied once the chart is
            // shorter than four axis heights, and the height at that moment is stored as the point
            // to switch back. With a 30 px axis the compact format starts below 120 px and the
            // full format returns only above 120 px. Because the axis height may change in
            // between, this keeps the labels from flipping back and forth while resizing.
            if (_chart.ActualHeight < ha.ActualHeight * 4)
            {
                // Once the compact format is active, further shrinking keeps the first stored
                // threshold.
                if (!_smallHeight)
                {
                    _smallHeight = true;
                    _hysteresisHeight = ha.ActualHeight * 4;
                    s = GetLabelFormat(false);
                    // The label text from the default formatter is itself used as a format string,
                    // with s filled in as its {0}.
                    ha.LabelProvider.CustomFormatter = new Func<Microsoft.Research.DynamicDataDisplay.Charts.Axes.LabelTickInfo<double>, string>((o) =>
                    {
                        return String.Format(ha.LabelProvider.DefaultFormatter(o), s);
                    });
                    // Returning here skips the check below, so a single call never applies both
                    // formats.
                    return;
                }
            }
            // This only runs while the compact format is active, so a tall chart does not rebuild
            // the formatter on every size change.
            if (_chart.ActualHeight > _hysteresisHeight && _smallHeight)
            {
                _smallHeight = false;
                s = GetLabelFormat(true);
                ha.LabelProvider.CustomFormatter = new Func<Microsoft.Research.DynamicDataDisplay.Charts.Axes.LabelTickInfo<double>, string>((o) =>
                {
                    return String.Format(ha.LabelProvider.DefaultFormatter(o), s);
                });
            }
        }

        private string GetLabelFormat(bool useNewlines)
        {
            string result = String.Empty;
            string format = "\n{0}\n{1}{2}";
            if (Properties.Settings.Default.ShowTimeZone)
                format += "\n{3}";

            // The time base is taken from the reading rates of all datasets, so adding or removing
            // datasets can change it.
            string timeBase = GetTimeBaseString(Children.Datasets.Select(d => d.ReadingRate.Seconds));
            return string.Format(format, timeBase, Helpers.GetShortDateFormat(), useNewlines ? Environment.NewLine : "a", TimeZoneInfo.Local.StandardName);
        }

        #region region BaseUnit --> Plotter

        internal Plotter2D GetPlotterFromBaseUnit(Unit baseUnit, Unit displayUnit)
        {
            // The first axis with compatible units wins. Null means no axis fits yet, and the
            // caller has to create one.
            AxisInfo info = axes.FirstOrDefault(p => MatchesUnits(p, baseUnit, displayUnit));
            if (info != null)
                return info.Plotter;
            else
                return null;
        }

        #endregion

        private void chart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RecalculateLabels();
        }

        #region DSVS <--> DGP Creation/Destruction

        protected override void ViewStateAdded(IList<ViewStateBase> addedViews)
        {
            base.ViewStateAdded(addedViews);
            // A range bound to an older date-range model is replaced, so the slice on the chart
            // follows the current Children.DateRangeVM.
            VerticalRange vr = _chart.Children.OfType<VerticalRange>().FirstOrDefault();
            if (null != vr && Children.DateRangeVM != vr.DataContext)
            {
                _chart.Children.Remove(vr);
                _chart.Children.Add(new VerticalRange(Children.DateRangeVM));
            }

            if (addedViews != null)
            {
                foreach (ViewStateBase view in addedViews)
                {
                    // Views restored during deserialization already have a provider waiting. That
                    // provider is reused and taken off the pending list, so it cannot be attached
                    // twice.
                    if (_tempDeserializationProviders.Select(a => a.View).Contains(view))
                    {
                        DataGraphProvider p = _tempDeserializationProviders.First(a => a.View == view);

                        p.ParentGraph = this;
                        AddProvider(p);

                        _tempDeserializationProviders.Remove(p);
                    }
                    else
                    {
                        Color linecolor;

                        if (view is DatasetViewState)
                        {
                            // Line colours are looked up by unit symbol, ignoring case. Views with
                            // a symbol that has no preference entry, and all non-dataset views,
                            // are drawn in black.
                            UnitItem unitItem = Preferences.Units.FirstOrDefault(n => n.Subitems.OfType<Unit>().Any(u => String.Equals(view.Unit.Label, u.Label, StringComparison.OrdinalIgnoreCase)));

                            if (unitItem == null)
                            {
                                linecolor = Colors.Black;
                            }
                            else
                            {
                                linecolor = unitItem.Color.Color;
                            }
                        }
                        else
                        {
                            linecolor = Colors.Black;
                        }

                        DataGraphProvider p = new DataGraphProvider(this, view) { LineColor = linecolor };

                        AddProvider(p);
                    }
                }

                // This runs only when views were actually passed in, so the time base changes only
                // after providers exist for them.
                UpdateTimeBase();
                // Axes created for the new views have to pick up an active vertical lock.
                if (isVerticalLocked)
                {
                    LockVerticalAxis();
                }
            }
        }

        private void AddProvider(DataGraphProvider p)
        {
            p.GraphSelectionChanged += source_GraphSelectionChanged;
            p.PropertyChanged += provider_PropertyChanged;
            if (!Providers.Contains(p))
            {
                Providers.Add(p);

                // Providers whose unit is None get no vertical axis and do not trigger a tick
                // refresh.
                if (p.View.Unit != VelleNix.Units.None.Instance)
                {
                    AddVerticalAxis(p);
                    // Adding an axis can move the others, so ticks are refreshed for every
                    // non-math provider.
                    foreach (DataGraphProvider provider in Providers.Where<DataGraphProvider>(q => !(q.View is ViewStateMathChannel)))
                    {
                        UpdateTicks(provider);
                        provider.Refresh();
                    }
                }
            }
        }

        private void RemoveProvider(DataGraphProvider p)
        {
            // The selection is cleared first, so SelectedGraph never points at a provider that has
            // been detached.
            if (p == SelectedGraph)
                SelectedGraph = null;

            p.GraphSelectionChanged -= source_GraphSelectionChanged;
            p.PropertyChanged -= provider_PropertyChanged;
            p.Detach();
            Providers.Remove(p);

            // The provider is taken off its axis before RemoveVerticalAxis runs, so that method
            // sees the axis without it.
            AxisInfo info = axes.FirstOrDefault(a => a.Providers.Contains(p));
            if (null != info)
                info.Providers.Remove(p);
            RemoveVerticalAxis(p, false);

            DatasetViewState dsvs = p.View as DatasetViewState;
            if (dsvs != null)
                dsvs.CoolingFlags.Clear();

            // While disposing, the remaining providers are not redrawn.
            if (!this.IsDisposed)
            {
                foreach (DataGraphProvider provider in Providers.Where<DataGraphProvider>(q => !(q.View is ViewStateMathChannel)))
                {
                    UpdateTicks(provider);
                    provider.Refresh();
                }
            }
        }

        protected override void ViewStateRemoved(IList<ViewStateBase> removedViews)
        {
            foreach (ViewStateBase view in removedViews)
            {
                // Every removed view must have a provider. First throws if one is missing.
                DataGraphProvider p = Providers.First(a => a.View == view);
                RemoveProvider(p);
            }

            // The selection falls back to the first remaining provider, or to null when none
            // remain.
            SelectedGraph = Providers.Count > 0 ? Providers[0] : null;

            UpdateTimeBase();

            // The base class is notified only after the providers and the time base have been
            // updated.
            base.ViewStateRemoved(removedViews);
        }

        #endregion

        #region Provider Event Handlers

        private void provider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Visible":
                    {
                        var tempProvider = sender as DataGraphProvider;
                        if (tempProvider != null)
                        {
                            if (tempProvider.Visible)
                            {
                                AddVerticalAxis(tempProvider);
                                if (SelectedGraph == tempProvider)
                                {
                                    AxisInfo axisInfo = axes.FirstOrDefault(a => a.Providers.Contains(tempProvider));
                                    if (axisInfo != null)
                                        UpdateVerticalTicksVisible(axisInfo);
                                }
                            }
                            else if (!tempProvider.Visible && !Providers.Any(a => a.Visible && a.View is ViewStateMathChannel || a.Visible && a.View.Unit != tempProvider.View.Unit))
                            {
                                RemoveVerticalAxis(tempProvider, true);
                            }
                        }
                        break;
                    }
                case "View":
                    {
                        if (SelectedGraph == sender)
                            UpdateSelectedGraph();

                        var p = sender as DataGraphProvider;
                        var mathChannel = p.View as ViewStateMathChannel;

                        if (mathChannel != null)
                        {
                            // A math channel joins an existing axis with compatible units when
                            // there is one. Otherwise it gets a new axis, but only if it has
                            // datasets.
                            AxisInfo info = axes.FirstOrDefault(a => MatchesUnits(a, mathChannel.ViewBaseUnit, mathChannel.Unit));
                            if (info != null)
                                p.Plotter = info.Plotter;
                            else
                            {
                                if (mathChannel.Datasets.Count > 0)
                                    AddVerticalAxis(p);
                                else
                                {
                                    if (info == null)
                                        info = axes.FirstOrDefault(a => a.Providers.Contains(p));
                                    if (info != null)
                                    {
                                        // The axis is dropped only when none of its visible
                                        // providers has data. A visible math channel with no
                                        // datasets does not keep it.
                                        if (!info.Providers.Any(a => a.Visible && (!(a.View is ViewStateMathChannel) || (a.View as ViewStateMathChannel).Datasets.Count > 0)))
                                            RemoveVerticalAxis(info, true);
                                    }
                                }
                            }
                        }
                        // Any change of view can alter units or axes, so every provider, including
                        // math channels, is re-ticked and redrawn.
                        foreach (var provider in Providers)
                        {
                            UpdateTicks(provider);
                            provider.Refresh();
                        }
                        break;
                    }
                default:
                    {
                        // Structural changes
                        if ((sender as IReportModifications).Modified)
                            UpdateLastUser();
                        break;
                    }
            }
        }

        protected override void OnViewPropertyChanged(ViewStateBase view, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "IsSelected")
            {
                if (view.IsSelected)
                {
                    // _cursorGraph follows the most recently selected view, and the cursor and
                    // axis are updated from it.
                    _cursorGraph = Providers.FirstOrDefault(a => a.View == view);

                    UpdateSelectedGraph();
                }
                else
                {
                    if (SelectedGraph == null)
                        return;

                    // When the selected graph's view loses its selection, selection moves to
                    // another selected view, or to null when there is none.
                    if (view == SelectedGraph.View && !view.IsSelected)
                        SelectedGraph = Providers.FirstOrDefault(a => a.View.IsSelected);
                }
            }

            base.OnViewPropertyChanged(view, args);
        }

        private void source_GraphSelectionChanged(object sender, GraphSelectionChangedEventArgs e)
        {
            DataGraphProvider graph = sender as DataGraphProvider;

            if (e.Index != SelectedIndex)
                SelectedIndex = e.Index;

            if (graph != SelectedGraph)
            {
                Console.WriteLine("SelectedGraph was different");
                SelectedGraph = graph;
            }

            // Every view except the cursor graph's is deselected before the clicked graph is
            // selected. This keeps at most those two selected.
            foreach (ViewStateBase view in Children.Where(val => val != _cursorGraph.View))
                view.IsSelected = false;

            graph.View.IsSelected = true;
        }

        private void UpdateSelectedGraph()
        {
            SetCursor();
            SetVerticalAxis();

            // The shared line thickness is copied only when exactly one provider is selected; the
            // aggregator is made on first use.
            if (Providers.Count(a => a.View.IsSelected) == 1 && SelectedGraph != null)
                DGVAggregator.LineThickness = this.SelectedGraph.LineThickness;
        }

        #endregion

        #region ToggleMode

        /// <summary> Locks the view. </summary>
        protected override void Lock()
        {
            base.Lock();
            // Locking the report also stops the time slices from being dragged. Unlocking turns
            // dragging back on.
            ToggleTimeslices(false);
        }

        /// <summary> Unlocks the view. </summary>
        protected override void Unlock()
        {
            base.Unlock();
            ToggleTimeslices(true);
        }

        /// <summary>
        /// Toggle time slices.
        /// </summary>
        /// <param name="enabled">Enable.</param>
        private void ToggleTimeslices(bool enabled)
        {
            if (_chart != null)
            {
                foreach (var range in _chart.Children.OfType<VerticalRange>())
                    range.CanDrag = enabled;
            }
        }

        #endregion

        #region Command Handlers

        /// <summary> Disposes of this object, cleaning up any resources used. </summary>
        public override void Dispose()
        {
            if (Children?.UnitView != null)
                Children.UnitView.PropertyChanged -= UnitView_PropertyChanged;

            // Iterating over a copy allows items to be removed from ValueLines during the loop.
            foreach (var valueLine in ValueLines.ToArray())
                ValueLines.Remove(valueLine);

            this.TimeMarkerCollections.CollectionChanged -= this.TimeMarkerCollections_CollectionChanged;

            // The aggregator is disposed before the base class tears the report down.
            if (_aggregator != null)
                _aggregator.Dispose();
            base.Dispose();
        }

        #region SelectCommand

        /// <summary> Select command can execute.</summary>
        /// <param name="sender"> Source of the event.</param>
        /// <returns> <c>true</c> if it succeeds, <c>false</c> if it fails.</returns>
        private bool SelectCommand_CanExecute(object sender)
        {
            return !IsLocked && !Security.Secure.IsTrialExpired;
        }

        /// <summary> Select command executed.</summary>
        /// <param name="sender"> Source of the event.</param>
        private void SelectCommand_Executed(object sender)
        {
            MouseFunction = eMouseFunction.Select;
        }

        #endregion

        #region BoxZoomCommand

        /// <summary> Box zoom command can execute.</summary>
        /// <param name="sender"> Source of the event.</param>
        /// <returns> <c>true</c> if it succeeds, <c>false</c> if it fails.</returns>
        private bool BoxZoomCommand_CanExecute(object sender)
        {
            return !IsLocked && !Security.Secure.IsTrialExpired;
        }

        /// <summary> Box zoom command executed.</summary>
        /// <param name="sender"> Source of the event.</param>
        private void BoxZoomCommand_Executed(object sender)
        {
            MouseFunction = eMouseFunction.DraggingZoom;
        }

        #endregion

        #region HorZoomCommand

        /// <summary> Horizatonal zoom command can execute.</summary>
        /// <param name="sender"> Source of the event.</param>
        /// <returns> <c>true</c> if it succeeds, <c>false</c> if it fails.</returns>
        private bool HorZoomCommand_CanExecute(object sender)
        {
            return !IsLocked && !Security.Secure.IsTrialExpired;
        }

        /// <summary> Horizatonal zoom command executed.</summary>
        /// <param name="sender"> Source of the event.</param>
        private void HorZoomCommand_Executed(object sender)
        {
            MouseFunction = eMouseFunction.HorizontalZoom;
        }

        #endregion

        #region VertZoomCommand

        /// <summary> Vertical zoom command can execute.</summary>
        /// <param name="sender"> Source of the event.</param>
        /// <returns> <c>true</c> if it succeeds, <c>false</c> if it fails.</returns>
        private bool VertZoomCommand_CanExecute(object sender)
        {
            return !IsLocked && !Security.Secure.IsTrialExpired;
        }

        /// <summary> Vertical zoom command executed.</summary>
        /// <param name="sender"> Source of the event.</param>
        private void VertZoomCommand_Executed(object sender)
        {
            MouseFunction = eMouseFunction.VerticalZoom;
        }

        #endregion

        #region ZoomAllCommand

        /// <summary> Zoom all command can execute.</summary>
        /// <param name="sender"> Source of the event.</param>
        /// <returns> <c>true</c> if it succeeds, <c>false</c> if it fails.</returns>
        private bool ZoomAllCommand_CanExecute(object sender)
        {
            return !IsLocked && !Security.Secure.IsTrialExpired;
        }

        /// <summary> Zoom all command executed.</summary>
        /// <param name="sender"> Source of the event.</param>
        private void ZoomAllCommand_Executed(object sender)
        {
            ZoomAll();
        }

        #endregion

        #region AddAnnotationToPointCommand

        /// <summary> Add annotation to point command can execute.</summary>
        /// <param name="sender"> Source of the event.</param>
        /// <returns> <c>true</c> if it succeeds, <c>false</c> if it fails.</returns>
        private bool AddAnnotationToPointCommand_CanExecute(object sender)
        {
            // An annotation can be added only when exactly one item is selected, it has a selected
            // point, and that point has no annotation yet.
            if (!IsLocked && !IsReadOnly && Children != null && Children.SelectedItems != null && Children.SelectedItems.Length == 1 && Children.SelectedItem.SelectedIndex > -1 && !Children.SelectedItem.Annotations.ContainsKey(Children.SelectedItem.SelectedIndex))
                return !Security.Secure.IsTrialExpired;

            return false;
        }

        /// <summary> Add annotation to point command executed.</summary>
        /// <param name="sender"> Source of the event.</param>
        private void AddAnnotationToPointCommand_Executed(object sender)
        {
            DataViewChildrenCollection vs = this.Children;
            if (vs.Count < 1) return;
            // The check is repeated here, because Add on a dictionary throws when the key already
            // exists.
            if (!vs.SelectedItem.Annotations.ContainsKey(vs.SelectedItem.SelectedIndex))
                vs.SelectedItem.Annotations.Add(vs.SelectedItem.SelectedIndex, new VSAnnotation(vs.SelectedItem.SelectedIndex, string.Empty));
        }

        #endregion

        #region AddAnnotationToGraphCommand

        /// <summary> Add annotation to graph command can execute.</summary>
        /// <param name="sender"> Source of the event.</param>
        /// <returns> <c>true</c> if it succeeds, <c>false</c> if it fails.</returns>
        private bool AddAnnotationToGraphCommand_CanExecute(object sender)
        {
            return !IsLocked && !IsReadOnly && !Security.Secure.IsTrialExpired;
        }

        /// <summary> Add annotation to graph command executed.</summary>
        /// <param name="sender"> Source of the event.</param>
        private void AddAnnotationToGraphCommand_Executed(object sender)
        {
            GraphAnnotation ga = new GraphAnnotation(string.Empty);
            // The annotation is placed at the mouse position, converted from screen to viewport
            // coordinates.
            ga.Position = Chart.Transform.ScreenToViewport(Mouse.GetPosition(this.Chart.CentralGrid));
            this.Annotations.Add(ga);
        }

        #endregion

        #region SetScaleCommand

        /// <summary> Set scale command can execute.</summary>
        /// <param name="sender"> Source of the event.</param>
        /// <returns> <c>true</c> if it succeeds, <c>false</c> if it fails.</returns>
        private bool SetScaleCommand_CanExecute(object sender)
        {
            // Scaling is blocked only when the vertical axis is locked and autoscroll is on at the
            // same time. Either one alone still allows it.
            return !IsLocked && !IsReadOnly && Children != null && Children.Count > 0 && (!IsVerticalLocked || !IsHorizontalAutoscrolling) && !Security.Secure.IsTrialExpired;
        }

        /// <summary> Set scale command executed.</summary>
        /// <param name="sender"> Source of the event.</param>
        private void SetScaleCommand_Executed(object sender)
        {
            MTGraph view = this;
            Window dialog = new GraphScaleDialog(view) { Owner = Application.Current.MainWindow };

            bool? result = dialog.ShowDialog();
        }

        #endregion

        #region ToggleLockVerticalCommand

        /// <summary> Toggle lock vertical command can execute.</summary>
        /// <param name="sender"> Source of the event.</param>
        /// <returns> <c>true</c> if it succeeds, <c>false</c> if it fails.</returns>
        private bool ToggleLockVerticalCommand_CanExecute(object sender)
        {
            return !IsLocked && !IsReadOnly && !Security.Secure.IsTrialExpired;
        }

        /// <summary> Toggle lock vertical command executed.</summary>
        /// <param name="sender"> Source of the event.</param>
        private void ToggleLockVerticalCommand_Executed(object sender)
        {
            if (IsVerticalLocked)
                UnlockVerticalAxis();
            else
                LockVerticalAxis();
        }

        #endregion

        #region ToggleHorizontalAutoscrollCommand

        /// <summary> Toggle horizontal autoscroll command can execute.</summary>
        /// <param name="sender"> Source of the event.</param>
        /// <returns> <c>true</c> if it succeeds, <c>false</c> if it fails.</returns>
        private bool ToggleHorizontalAutoscrollCommand_CanExecute(object sender)
        {
            // Autoscroll is offered only when at least one shown dataset is in the realtime list,
            // matched by serial number. The list is copied once so it is not enumerated again for
            // each provider.
            var realTimeDatasets = RealtimeAlarming.RealtimeDatasets.ToList();
            return !IsLocked && !IsReadOnly && Providers.Any(a => a.View is DatasetViewState && realTimeDatasets.Select(b => b.Dataset.Device.SerialNumber).Contains((a.View as DatasetViewState).Dataset.Device.SerialNumber)) && !Security.Secure.IsTrialExpired;
        }

        /// <summary> Toggle horizontal autoscroll command executed.</summary>
        /// <param name="sender"> Source of the event.</param>
        private void ToggleHorizontalAutoscrollCommand_Executed(object sender)
        {
            if (IsHorizontalAutoscrolling)
                DisableHorizontalAutoscrolling();
            else
                EnableHorizontalAutoscrolling();
        }

        #endregion

        #endregion
    }
}
