/*
 * Connects data providers to the chart as view states are added and removed, and keeps vertical
 * axes, ticks and the selected graph in step with them. It also switches the horizontal axis
 * labels between one-line and two-line layouts as the chart is resized, and holds the
 * CanExecute/Executed pairs behind the graph's commands. View-state additions go through
 * ViewStateAdded into AddProvider, which subscribes to the provider's events, adds an axis and
 * refreshes ticks. RemoveProvider undoes each of those steps. The provider and view
 * PropertyChanged handlers then react to visibility and selection changes, and most commands are
 * disabled while the report is locked or the trial has expired.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes.Numeric;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.Navigation;

using VelleNix;
using VelleNix.Units;

using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Grid.Models;
using LORRIRIA.Security;
using LORRIRIA.Reports.Graph.Annotations;
using LORRIRIA.PlottingUtilities.TimeSeriesAxis;

namespace LORRIRIA.Reports.Graph
{
    public partial class MTGraph : MTReport
    {
        #region Methods (38) 

        // Private Methods (18) 

        /// <summary>
        /// Calculates the label and tick height for PDDD, since it does not provide an easy way to customize them.
        /// </summary>
        private void RecalculateLabels()
        {
            // The direct cast throws InvalidCastException if the chart's main horizontal axis is
            // not a HorizontalAxis.
            HorizontalAxis haxis = (HorizontalAxis)_chart.MainHorizontalAxis;
            string timeDateString = string.Empty;

            // Hysteresis: labels turn two-line once the chart is shorter than four axis heights,
            // and the threshold in force at that moment is recorded. Labels return to one line
            // only after the chart grows past that recorded threshold. With an axis 30 high the
            // threshold is 120: the chart goes two-line at 110, stays two-line at 115, and goes
            // back to one line at 125.
            if (_chart.ActualHeight < haxis.ActualHeight * 4)
            {
                if (_smallHeight == false)
                {
                    _smallHeight = true;
                    _hysteresisHeight = haxis.ActualHeight * 4;
                    timeDateString = GetLabelFormat(false);
                    // The custom formatter replaces the axis's default tick text, so each tick
                    // shows its time followed by the short date format.
                    haxis.LabelProvider.CustomFormatter = delegate (Microsoft.Research.DynamicDataDisplay.Charts.Axes.LabelTickInfo<System.Double> p)
                    {
                        return (Helpers.GetTimeFormat(p.ActualValue) + Environment.NewLine + Helpers.GetShortDateFormat());
                    };
                    // Returning here keeps the restore check below from running in the same call
                    // that just switched to the small layout.
                    return;
                }
            }

            // Runs only while the small layout is active, so repeated resizes above the threshold
            // do not reassign the formatter each time.
            if (_chart.ActualHeight > _hysteresisHeight && _smallHeight == true)
            {
                _smallHeight = false;
                timeDateString = GetLabelFormat(true);
                haxis.LabelProvider.CustomFormatter = delegate (Microsoft.Research.DynamicDataDisplay.Charts.Axes.LabelTickInfo<System.Double> p)
                {
                    return (Helpers.GetTimeFormat(p.ActualValue) + " " + Helpers.GetShortDateFormat());
                };
            }
        }

        /// <summary>
        /// Builds a composite format string from resources, appending the time-zone part when the
        /// ShowTimeZone setting is on. It fills the placeholders with the time-base text built from
        /// every dataset's reading rate in seconds, the short date format, and either a newline or
        /// a space depending on useNewlines.
        /// </summary>
        private string GetLabelFormat(bool useNewlines)
        {
            // display time zone if needed
            string format = Properties.Resources.TIME_TIMEBASE;
            if (Properties.Settings.Default.ShowTimeZone)
            {
                format += Properties.Resources.TIME_TIMEZONE;
            }
            string baseString = GetTimeBaseString(this.Children.Datasets.Select(x => x.ReadingRate.Seconds));
            return (string.Format(format, baseString, Helpers.GetShortDateFormat(), (useNewlines ? System.Environment.NewLine : " ")));
        }

        /// <summary>
        /// Finds the plotter corresponding to a given base unit and display unit.
        /// </summary>
        /// <param name="baseUnit">Base unit to look for.</param>
        /// <param name="displayUnit">Display unit to look for.</param>
        /// <returns></returns>
        internal Plotter2D GetPlotterFromBaseUnit(Unit baseUnit, Unit displayUnit)
        {
            // Both the base unit and the display unit must match. Returns null when no axis pairs
            // them, so callers must handle a missing plotter.
            AxisInfo axis1 = axes.FirstOrDefault(x => x.BaseUnit == baseUnit && x.DisplayUnit == displayUnit);
            if (axis1 != null)
            {
                return axis1.Plotter;
            }

            return (null);
        }

        /// <summary>
        /// Each resize re-runs the label hysteresis check in RecalculateLabels.
        /// </summary>
        private void chart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RecalculateLabels();
        }

        /// <summary>
        /// The base handler runs first. Then the method replaces the date range overlay if it is
        /// bound to an outdated view model, and creates or reuses a provider for each added view.
        /// After that it refreshes the time base and, if the vertical axis is locked, reapplies the
        /// lock.
        /// </summary>
        protected override void ViewStateAdded(IList<ViewStateBase> addedViews)
        {
            base.ViewStateAdded(addedViews);

            // check for a date range
            VerticalRange range = _chart.Children.OfType<VerticalRange>().FirstOrDefault() as VerticalRange;
            if (range != null)
            {
                // Only the first VerticalRange child is checked; it is swapped for a new one bound
                // to the current DateRangeVM so the overlay follows the current range model.
                if (this.Children.DateRangeVM != range.DataContext)
                {
                    _chart.Children.Remove(range);
                    _chart.Children.Add(new VerticalRange(this.Children.DateRangeVM));
                }
            }

            // A null list still gets the date range check above but adds no providers.
            if (addedViews == null)
            {
                return;
            }

            foreach (ViewStateBase view in addedViews)
            {
                // Providers restored during deserialization are matched by view and reused instead
                // of being recreated, keeping their saved settings.
                if (_tempDeserializationProviders.Select(a => a.View).Contains(view))
                {
                    DataGraphProvider p = _tempDeserializationProviders.First(a => a.View == view);
                    p.ParentGraph = this;
                    this.AddProvider(p);

                    // Removing the matched provider stops it from being handed out again for a
                    // later view.
                    _tempDeserializationProviders.Remove(p);
                }
                else
                {
                    Color color;

                    if (view is DatasetViewState)
                    {
                        // Dataset views take the line colour configured for their reading unit in
                        // preferences, falling back to black when the unit has no entry. All other
                        // view types are drawn black.
                        var unitItem = Preferences.Units.FirstOrDefault(x => x.Unit == ((DatasetViewState)view).Dataset.ReadingUnit);
                        color = unitItem == null
                                ? Colors.Black
                                : unitItem.Color.Color;
                    }
                    else
                    {
                        color = Colors.Black;
                    }

                    DataGraphProvider provider = new DataGraphProvider(this, view) { LineColor = color };
                    this.AddProvider(provider);
                }
            }

            UpdateTimeBase();
            // Reapplies the lock after providers and axes may have been added.
            if (isVerticalLocked)
            {
                LockVerticalAxis();
            }
        }

        /// <summary>
        /// Adds the provider.
        /// </summary>
        /// <param name="p">Provider added.</param>
        private void AddProvider(DataGraphProvider p)
        {
            // The handlers are attached before the duplicate check below.
            p.GraphSelectionChanged += source_GraphSelectionChanged;
            p.PropertyChanged += provider_PropertyChanged;
            if (!this.Providers.Contains(p))
            {
                this.Providers.Add(p);
                // Providers whose view unit is None get no vertical axis, and adding them triggers
                // no tick refresh.
                if (p.View.Unit != None.Instance)
                {
                    AddVerticalAxis(p);
                    // update the ticks for everything
                    foreach (DataGraphProvider provider in this.Providers.Where(a => !(a.View is ViewStateMathChannel && ((ViewStateMathChannel)a.View).Datasets.Count == 0)))
                    {
                        this.UpdateTicks(provider);
                        provider.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the selection if it points at the provider, unsubscribes, detaches and removes
        /// the provider, drops it from its axis, and clears cooling flags for dataset views. Ticks
        /// on the remaining providers are then refreshed unless the graph is disposed.
        /// </summary>
        private void RemoveProvider(DataGraphProvider p)
        {
            if (p == this.SelectedGraph)
            {
                this.SelectedGraph = null;
            }
            p.GraphSelectionChanged -= source_GraphSelectionChanged;
            p.PropertyChanged -= provider_PropertyChanged;
            p.Detach();
            this.Providers.Remove(p);
            // The provider is removed from the axis's list before RemoveVerticalAxis is called
            // with false.
            AxisInfo axis1 = axes.FirstOrDefault(x => x.Providers.Contains(p));
            if (axis1 != null)
            {
                axis1.Providers.Remove(p);
            }
            RemoveVerticalAxis(p, false);
            if (p.View is DatasetViewState)
            {
                DatasetViewState ds = p.View as DatasetViewState;
                ds.CoolingFlags.Clear();
            }

            // Skips the tick refresh during disposal.
            if (!this.IsDisposed)
            {
                // update the ticks for everything
                foreach (DataGraphProvider provider in this.Providers.Where(a => !(a.View is ViewStateMathChannel && ((ViewStateMathChannel)a.View).Datasets.Count == 0)))
                {
                    this.UpdateTicks(provider);
                    provider.Refresh();
                }
            }
        }

        /// <summary>
        /// Every removed view must have a provider; First throws InvalidOperationException
        /// otherwise. After removal, the first remaining provider becomes the selection (or none),
        /// the time base is recalculated, and the base handler runs last.
        /// </summary>
        protected override void ViewStateRemoved(IList<ViewStateBase> removedViews)
        {
            foreach (var view in removedViews)
            {
                // Remove it directly from Providers
                var provider = this.Providers.First(x => x.View == view);
                this.RemoveProvider(provider);
            }
            this.SelectedGraph = this.Providers.Count > 0 ? this.Providers[0] : null;
            this.UpdateTimeBase();

            base.ViewStateRemoved(removedViews);
        }

        /// <summary>
        /// Handles the PropertyChanged event of the provider control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void provider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Handles "Visible" by adding or removing axes and "SelectedPlot" by binding math
            // channels to axes and refreshing all ticks. Any other property records the last user
            // when the sender reports itself modified.
            AxisInfo axis;
            switch (e.PropertyName)
            {
                case "Visible":
                    DataGraphProvider dataGraphProvider = sender as DataGraphProvider;
                    if (dataGraphProvider != null)
                    {
                        // A provider becoming visible gets its axis back, and if it is the
                        // selected graph its axis's selected ticks are shown again.
                        if (dataGraphProvider.Visible)
                        {
                            AddVerticalAxis(dataGraphProvider);
                            if (this.SelectedGraph == dataGraphProvider)
                            {
                                // Show selected ticks
                                axis = axes.FirstOrDefault(x => x.Providers.Contains(dataGraphProvider));

                                if (axis != null)
                                {
                                    UpdateVerticalTicksVisible(axis);
                                }
                            }
                        }
                        else if (!dataGraphProvider.Visible)
                        {
                            // Hiding a provider removes its axis only when no provider is left
                            // visible, so one visible graph keeps the axes in place.
                            if (!Providers.Any(x => x.Visible))
                            {
                                // last provider hidden, remove data/axes
                                RemoveVerticalAxis(dataGraphProvider, true);
                            }
                        }
                    }
                    break;
                case "SelectedPlot":
                    // The selected-graph display is refreshed only when the change comes from the
                    // selected provider.
                    if (this.SelectedGraph == sender)
                    {
                        UpdateSelectedGraph();
                    }
                    DataGraphProvider provider = sender as DataGraphProvider;
                    if (provider != null)
                    {
                        ViewStateMathChannel state1 = provider.View as ViewStateMathChannel;

                        if (state1 != null)
                        {
                            // A math channel that already has an axis reuses that axis's plotter.
                            // One without an axis gets a new axis only when it has datasets.
                            axis = axes.FirstOrDefault(x => x.MathChannel == state1);
                            if (axis != null)
                            {
                                provider.Plotter = axis.Plotter;
                            }
                            else if (state1.Datasets.Count > 0)
                            {
                                AddVerticalAxis(provider);
                            }
                            else
                            {
                                if (axis == null)
                                {
                                    // An empty math channel looks up its axis by
                                    // DataGraphProviderCollection. The axis is removed when none
                                    // of its providers is visible with data, where data means a
                                    // non-math view or a math channel with at least one dataset.
                                    axis = axes.FirstOrDefault(x => x.DataGraphProviderCollection == provider);
                                }
                                if (axis != null)
                                {
                                    if (!axis.Providers.Any(a => a.Visible && ((a.View is ViewStateMathChannel && ((ViewStateMathChannel)a.View).Datasets.Count > 0) || (!(a.View is ViewStateMathChannel)))))
                                    {
                                        RemoveVerticalAxis(axis, true);
                                    }
                                }
                            }
                        }
                    }

                    // Unlike AddProvider, this refresh covers every provider, including empty math
                    // channels.
                    foreach (DataGraphProvider dgp in this.Providers)
                    {
                        this.UpdateTicks(dgp);
                        dgp.Refresh();
                    }
                    break;
                default:
                    // The sender is cast to IReportModifications.
                    if ((sender as IReportModifications).Modified)
                    {
                        this.UpdateLastUser();
                    }
                    break;
            }
        }

        protected override void OnViewPropertyChanged(ViewStateBase view, PropertyChangedEventArgs args)
        {
            // Selecting a view points the cursor at its provider (null if none matches) and
            // refreshes the cursor and axis. Deselecting the selected graph's view moves the
            // selection to the first provider whose view is still selected, or to null.
            if (args.PropertyName == "IsSelected")
            {
                if (view.IsSelected)
                {
                    _cursorGraph = this.Providers.FirstOrDefault(a => a.View == view);
                    UpdateSelectedGraph();
                }
                else
                {
                    if (this.SelectedGraph == null)
                    {
                        return;
                    }
                    if (view == this.SelectedGraph.View && !view.IsSelected)
                    {
                        this.SelectedGraph = this.Providers.FirstOrDefault(a => a.View.IsSelected);
                    }
                }
            }

            // The base handler runs for every property, including IsSelected.
            base.OnViewPropertyChanged(view, args);
        }

        private void source_GraphSelectionChanged(object sender, GraphSelectionChangedEventArgs e)
        {
            DataGraphProvider provider = sender as DataGraphProvider;

            // If the new graph's graph line index isn't selected, update the graph position selection
            if (e.Index != this.SelectedIndex)
            {
                this.SelectedIndex = e.Index;
            }

            // If the selected graph hasn't been updated, update it now
            if (provider != this.SelectedGraph)
            {
                Console.WriteLine("Wasn't changed");
                this.SelectedGraph = provider;
            }

            // Uncheck all but the current graph
            foreach (ViewStateBase stateToUncheck in this.Children.Where(val => val != provider.View))
            {
                stateToUncheck.IsSelected = false;
            }

            provider.View.IsSelected = true;
        }

        private void UpdateSelectedGraph()
        {
            // selected plotter has changed, update vertical axis
            SetCursor();
            // The cursor is set before the vertical axis is switched to the selected plotter.
            SetVerticalAxis();

            // Line thickness is copied to the aggregator only when exactly one provider's view is
            // selected and a selected graph exists.
            if (this.Providers.Count(a => a.View.IsSelected) == 1 && this.SelectedGraph != null)
            {
                this.DGVAggregator.LineThickness = this.SelectedGraph.LineThickness;
            }
        }

        /// <summary>
        /// Sets any state until locked status is changed.
        /// </summary>
        protected override void Lock()
        {
            // While the report is locked, the date range slices cannot be dragged; Unlock turns
            // dragging back on.
            base.Lock();

            this.ToggleTimeslices(false);
        }

        protected override void Unlock()
        {
            base.Unlock();

            this.ToggleTimeslices(true);
        }

        /// <summary>
        /// Enables or disables dragging slices.
        /// </summary>
        /// <param name="enabled">Enabled value.</param>
        private void ToggleTimeslices(bool enabled)
        {
            // Guards against calls made before the chart exists.
            if (_chart != null)
            {
                foreach (VerticalRange range in _chart.Children.OfType<VerticalRange>())
                {
                    range.CanDrag = enabled;
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Unsubscribes from the unit view and time marker events, removes every value line,
        /// disposes the aggregator, and calls the base Dispose last.
        /// </summary>
        public override void Dispose()
        {
            if (this.Children?.UnitView != null)
            {
                this.Children.UnitView.PropertyChanged -= UnitView_PropertyChanged;
            }

            // ToArray takes a snapshot so the collection is not changed while it is being
            // enumerated.
            foreach (var vl in this.ValueLines.ToArray())
            {
                this.ValueLines.Remove(vl);
            }
            TimeMarkerCollections.CollectionChanged -= TimeMarkerCollections_CollectionChanged;

            if (this._aggregator != null)
            {
                this._aggregator.Dispose();
            }

            base.Dispose();
        }

        #endregion

        /// <summary>
        /// The mouse-mode and zoom commands are enabled only while the report is unlocked and the
        /// trial has not expired.
        /// </summary>
        private bool SelectCommand_CanExecute(object sender)
        {
            return !this.IsLocked && !Secure.IsTrialExpired;
        }

        private void SelectCommand_Executed(object sender)
        {
            // Switching MouseFunction changes what mouse drags do on the chart, here plain cursor
            // selection.
            this.MouseFunction = eMouseFunction.Cursor;
        }

        private bool BoxZoomCommand_CanExecute(object sender)
        {
            return !this.IsLocked && !Secure.IsTrialExpired;
        }

        private void BoxZoomCommand_Executed(object sender)
        {
            this.MouseFunction = eMouseFunction.BoxZoom;
        }

        private bool HorZoomCommand_CanExecute(object sender)
        {
            return !this.IsLocked && !Secure.IsTrialExpired;
        }

        private void HorZoomCommand_Executed(object sender)
        {
            this.MouseFunction = eMouseFunction.HorzZoomBox;
        }

        private bool VertZoomCommand_CanExecute(object sender)
        {
            return !this.IsLocked && !Secure.IsTrialExpired;
        }

        private void VertZoomCommand_Executed(object sender)
        {
            this.MouseFunction = eMouseFunction.VertZoomBox;
        }

        private bool ZoomAllCommand_CanExecute(object sender)
        {
            return !this.IsLocked && !Secure.IsTrialExpired;
        }

        private void ZoomAllCommand_Executed(object sender)
        {
            this.ZoomAll();
        }

        private bool AddAnnotationToPointCommand_CanExecute(object sender)
        {
            // Requires an editable report with exactly one selected item, a selected point index
            // of 0 or more, and no annotation already at that index.
            return !this.IsLocked && !this.IsReadOnly && this.Children != null && this.Children.SelectedItems != null && this.Children.SelectedItems.Length == 1 &&
                   this.Children.SelectedItem.SelectedIndex > -1 && !this.Children.SelectedItem.Annotations.ContainsKey(this.Children.SelectedItem.SelectedIndex) && !Secure.IsTrialExpired;
        }

        private void AddAnnotationToPointCommand_Executed(object sender)
        {
            var children = this.Children;
            if (children.Count < 1)
            {
                return;
            }
            // Checks again at execution time so a second annotation is not added at the same
            // index.
            if (!children.SelectedItem.Annotations.ContainsKey(children.SelectedItem.SelectedIndex))
            {
                children.SelectedItem.Annotations.Add(children.SelectedItem.SelectedIndex, new VSAnnotation(children.SelectedItem.SelectedIndex));
            }
        }

        private bool AddAnnotationToGraphCommand_CanExecute(object sender)
        {
            return !this.IsLocked && !this.IsReadOnly && !Secure.IsTrialExpired;
        }

        private void AddAnnotationToGraphCommand_Executed(object sender)
        {
            GraphAnnotation annotation = new GraphAnnotation();
            // The mouse position relative to the central grid is converted from screen to viewport
            // coordinates, so the annotation is placed in data coordinates rather than pixels.
            annotation.Position = this.Chart.Transform.ScreenToViewport(Mouse.GetPosition(this.Chart.CentralGrid));
            this.Annotations.Add(annotation);
        }

        private bool SetScaleCommand_CanExecute(object sender)
        {
            // Scaling needs at least one child view, and is blocked only when the vertical axis is
            // locked and horizontal autoscrolling is on at the same time.
            return !this.IsLocked && !this.IsReadOnly && this.Children != null && this.Children.Count > 0 &&
                   (!this.IsVerticalLocked || !this.IsHorizontalAutoscrolling) && !Secure.IsTrialExpired;
        }

        private void SetScaleCommand_Executed(object sender)
        {
            MTGraph graph = this;
            // The scale dialog is modal and owned by the main window.
            Window dialog = new GraphScaleDialog(graph);
            dialog.Owner = Application.Current.MainWindow;
            bool? result = dialog.ShowDialog();
        }

        private bool ToggleLockVerticalCommand_CanExecute(object sender)
        {
            return !this.IsLocked && !this.IsReadOnly && !Secure.IsTrialExpired;
        }

        private void ToggleLockVerticalCommand_Executed(object sender)
        {
            // Flips between locked and unlocked vertical axis states.
            if (IsVerticalLocked)
            {
                UnlockVerticalAxis();
            }
            else
            {
                LockVerticalAxis();
            }
        }

        private bool ToggleHorizontalAutoscrollCommand_CanExecute(object sender)
        {
            // Enabled only if some provider is a non-math view whose serial number matches no
            // realtime dataset. The realtime list is built once so the inner check does not
            // enumerate the source again for each provider.
            var realTimeDatasets = this.RealtimeAlarming.RealtimeDatasets.ToList();
            return !this.IsLocked && !this.IsReadOnly &&
                   this.Providers.Any(x => !(x.View is ViewStateMathChannel) && realTimeDatasets.All(a => a.SerialNumber != x.View.SerialNumber)) &&
                   !Secure.IsTrialExpired;
        }

        private void ToggleHorizontalAutoscrollCommand_Executed(object sender)
        {
            // Flips horizontal autoscrolling on or off.
            if (IsHorizontalAutoscrolling)
            {
                DisableHorizontalAutoscrolling();
            }
            else
            {
                EnableHorizontalAutoscrolling();
            }
        }

        /// <summary>
        /// Line options need at least one child view and an editable, unlocked report whose trial
        /// has not expired.
        /// </summary>
        private bool CanAccessLineOptions(object sender)
        {
            return this.Children != null && this.Children.Count > 0 && !this.IsLocked && !this.IsReadOnly &&
                   !Secure.IsTrialExpired;
        }

        private void ToggleLineCommand_Executed(object sender)
        {
            // The command parameter arrives as sender; anything other than a ValueLine is ignored.
            if (sender is ValueLine valueLine)
            {
                valueLine.IsUserVisible = !valueLine.IsUserVisible;
            }
        }

        private void AddValueLineCommand_Executed(object sender)
        {
            DisplayLineDialog(true);
        }

        private void ManageLinesCommand_Executed(object sender)
        {
            DisplayLineDialog(false);
        }

        /// <summary>
        /// autoAdd is true from the Add command and false from the Manage command. It is passed on
        /// as AddOnLoad, so the dialog opens either ready to add a line or just listing them.
        /// </summary>
        private void DisplayLineDialog(bool autoAdd = false)
        {
            ValueLinePropertiesVM context = new ValueLinePropertiesVM(this);
            context.AddOnLoad = autoAdd;
            DisplayManagementDialog(context);
        }

        private void DisplayManagementDialog(object context)
        {
            // Opens a modeless management dialog owned by the main window, with the given view
            // model as its data context.
            var dlg = new ItemManagementDialog()
            {
                DataContext = context
            };

            dlg.Owner = Application.Current.MainWindow;
            dlg.Closed += (sender, e) =>
            {
            };
            dlg.Show();
        }

        private void ToggleTimeMarkerCollectionCommand_Executed(object sender)
        {
            // Only a TimeMarkerCollection parameter has its visibility toggled.
            if (sender is TimeMarkerCollection markerCollection)
            {
                markerCollection.IsVisible = !markerCollection.IsVisible;
            }
        }

        private void AddTimeMarkerCollectionCommand_Executed(object sender)
        {
            DisplayMarkerDialog(true);
        }

        private void ManageTimeMarkerCollectionsCommand_Executed(object sender)
        {
            DisplayMarkerDialog(false);
        }

        private void DisplayMarkerDialog(bool autoAdd = false)
        {
            // Mirrors DisplayLineDialog for time marker collections, with AddOnLoad chosen by the
            // Add or Manage command.
            TimeMarkerCollectionManagementVM context = new TimeMarkerCollectionManagementVM(this);
            context.AddOnLoad = autoAdd;
            DisplayManagementDialog(context);
        }

        #endregion Methods 
    }
}
