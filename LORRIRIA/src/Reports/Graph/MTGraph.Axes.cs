namespace LORRIRIA.Reports.Graph
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using VelleNix;
    using VelleNix.Units;
    using Microsoft.Research.DynamicDataDisplay;
    using Microsoft.Research.DynamicDataDisplay.Charts;
    using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
    using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
    using ObdaLio;
    using LORRIRIA.Reports.DSViewStates;
    using LORRIRIA.Security;
    using Microsoft.Research.DynamicDataDisplay.ViewportConstraints;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Documents;
    using Microsoft.Research.DynamicDataDisplay.Navigation;
    using System.Windows.Data;
    #endregion

    public partial class MTGraph : MTReport
    {
        #region Vertical Axis Methods

        /// <summary>
        /// Updates the ticks visiblity of showing on each axis grid.
        /// Only one vertical axis grid should be showing at anytime.
        /// </summary>
        /// <param name="axis">The axis.</param>
        private void UpdateVerticalTicksVisible(AxisInfo axis)
        {
            // All grids are cleared first so that afterwards exactly one plotter, the one for the
            // given axis, draws vertical ticks. The axis must have a plotter.
            foreach (DependentPlotter plotter in this.axes.Select(a => a.Plotter))
            {
                plotter.AxisGrid.DrawVerticalTicks = false;
            }
            axis.Plotter.AxisGrid.DrawVerticalTicks = true;
        }

        /// <summary>
        /// Auto scales the all axes.
        /// </summary>
        private void AutoscaleAllAxes()
        {
            UnitType baseType = UnitType.None;

            // AutoscaleAxisOfType runs once per axis, so a unit type shared by several axes is
            // autoscaled several times. An empty axes list does nothing.
            foreach (AxisInfo axis in axes)
            {
                UnitType type = axis.BaseUnit.Type;
                baseType = type;
                this.AutoscaleAxisOfType(baseType);
            }
        }

        /// <summary>
        /// Updates the ticks provider of the axis for a particular
        /// graph provider.
        /// </summary>
        /// <param name="provider">The provider.</param>
        internal void UpdateTicks(DataGraphProvider provider)
        {
            // Axes are matched by base unit, not by display unit. A provider whose base unit has
            // no axis is ignored.
            AxisInfo providerAxis = axes.FirstOrDefault(a => a.BaseUnit.Equals(provider.View.ViewBaseUnit));
            if(providerAxis == null)
            {
                return;
            }

            // Without a Normaliser entry the ticks provider keeps its previous MinStep, Gain and
            // Offset.
            if (Normaliser.ContainsUnit(providerAxis.DisplayUnit))
            {
                providerAxis.TicksProvider.MinStep = Normaliser[providerAxis.DisplayUnit.Base].Resolution;
                providerAxis.TicksProvider.Gain = Normaliser[providerAxis.DisplayUnit.Base].Gain;
                providerAxis.TicksProvider.Offset = Normaliser[providerAxis.DisplayUnit.Base].Offset;
            }           
        }

        /// <summary>
        /// Adds the vertical axis.
        /// </summary>
        private void AddVerticalAxis(DataGraphProvider graph)
        {
            Visibility mainAxisVisiblity;
            Visibility axisVisibility;
            Visibility titleVisibility;

            // If the axis already exists, just update the axis and title
            // placements for the plotter associated with the provider
            AxisPlacement newPlacement = (lastPlacement == AxisPlacement.Right) ?
                AxisPlacement.Left : AxisPlacement.Right;
            AxisInfo info = this.axes.FirstOrDefault(a => a.BaseUnit.Equals(graph.View.ViewBaseUnit));
            // This finds the axis the graph was attached to before, which may differ from info
            // when the base unit changed. If it is the same axis, removing the graph here makes
            // the check below re-add it, so the unit, gain and ticks are applied again.
            AxisInfo oldAxis = this.axes.FirstOrDefault(a => a.Providers.Contains(graph));

            if (oldAxis != null)
            {
                oldAxis.Providers.Remove(graph);
            }

            if (info != null)
            {
                /*  Update the axis placements.  If the graph had 
                this provider already and this provider is shown, update positions, show plotter, and
                update new axis last placements. */
                if (graph.Visible && info.Plotter.Visibility != Visibility.Visible)
                {
                    // Only a hidden plotter that is being shown again gets a new side. A plotter
                    // that is already visible keeps its placement.
                    info.Axis.Placement = newPlacement;
                    info.Title.Placement = newPlacement;
                    info.Navigation.Placement = newPlacement;

                    Plotter p = info.Plotter;
                    NumericAxis a = info.Axis;
                    VerticalAxisTitle vert = info.Title;

                    info.Plotter.MainVerticalAxisVisibility = mainAxisVisiblity = Visibility.Visible;
                    vert.Visibility = titleVisibility = Visibility.Visible;
                    a.Visibility = axisVisibility = Visibility.Visible;
                    p.Visibility = Visibility.Visible;

                    lastPlacement = newPlacement;
                }

                if (!info.Providers.Contains(graph))
                {
                    graph.Plotter = info.Plotter;
                    // A dataset view with a rate unit gets its own instance from Clone(). Every
                    // other view is given the axis's DisplayUnit instance.
                    if (info.DisplayUnit is RateUnit && graph.View is DatasetViewState)
                    {
                        graph.View.Unit = (info.DisplayUnit as RateUnit).Clone();
                    }
                    else
                    {
                        graph.View.Unit = info.DisplayUnit;
                    }
                    // Gain and offset are updated before the ticks. UpdateTicks finds the axis by
                    // base unit, so it works before the graph joins Providers.
                    graph.UpdateGainOffset();
                    this.UpdateTicks(graph);
                    info.Providers.Add(graph);
                }

                // Layout and the axis are refreshed so the changed placement and visibility take
                // effect at once.
                info.Plotter.UpdateLayout();
                info.Axis.ForceUpdate();

                return;
            }
            // Update ticks providers for axes of right unit
            foreach (DataGraphProvider p in this.Providers
                .Where(p => p.View.ViewBaseUnit.Equals(graph.View.ViewBaseUnit)))
            {           
                this.UpdateTicks(p);
            }
            
            NumericAxis axis = new NumericAxis();
            axis.Background = Brushes.Transparent;
            MTNumericTicksProvider axisProvider = new MTNumericTicksProvider();             
            VerticalAxisTitle newTitle = new VerticalAxisTitle();
            newTitle.Background = Brushes.Transparent;
            AxisNavigation nav = new AxisNavigation();

            // Tick labels go through GetAxisValueMappingString, so they are empty while no graph
            // is selected.
            axis.LabelProvider.SetCustomFormatter(tick => this.VerticalAxisCustomFormatter(tick));

            axis.Foreground = graph.LineBrush;
            axis.AxisControl.TicksProvider = axisProvider;

            graph.UpdateGainOffset();

            if (graph.View != null && Normaliser.ContainsUnit(graph.View.Unit))
            {
                axisProvider.MinStep = Normaliser[graph.View.Unit.Base].Resolution;
                axisProvider.Gain = Normaliser[graph.View.Unit.Base].Gain;
                axisProvider.Offset = Normaliser[graph.View.Unit.Base].Offset;
            }

            newTitle.Foreground = axis.Foreground;

            DependentPlotter newPlotter;

            // Check if it is restoring from a state where axis was not created
            if (this.tempPlaces != null && this.tempPlaces.Count > 0 && graph.Visible)
            {
                this.lastPlacement = this.tempPlaces[0].Item1;

                newPlotter = this.AddAxisToPlotter(axis, newTitle, nav, this.lastPlacement);

                int axisIndex = this.tempPlaces[0].Item2;

                this.tempPlaces.RemoveAt(0);

                if (this.lastPlacement == AxisPlacement.Left)
                {
                    // PositionAxis puts its second element directly before its first. So on the
                    // left the title precedes the axis, and on the right the axis precedes the
                    // title.
                    PositionAxis(axis, newTitle, newPlotter.LeftPanel, axisIndex, this.leftNums);
                }
                else
                {
                    PositionAxis(newTitle, axis, newPlotter.RightPanel, axisIndex, this.rightNums);
                }
            }
            else
            {
                newPlotter = this.AddAxisToPlotter(axis, newTitle, nav, newPlacement);

                if (graph.Visible)
                {
                    this.lastPlacement = newPlacement;
                }                
            }
            //restricts the users zoom level so that individual axes don't get smaller than the playback marker
            //to prevent the drawing of the playback marker from slowing the graph
            newPlotter.Viewport.Constraints.Add(new MaxSizeRestrictionMT());

            //restricts the graph from  "Zooming out" too far using the mouse wheel
            newPlotter.Viewport.Constraints.Add(new MinimalSizeXRestriction());

            ViewStateMathChannel mathChannel = graph.View as ViewStateMathChannel;

            // Title logic 
            mainAxisVisiblity = axisVisibility =
                titleVisibility = graph.Visible && (mathChannel == null || mathChannel.Datasets.Count > 0) ? Visibility.Visible : Visibility.Collapsed;
            
            newPlotter.MainVerticalAxisVisibility = mainAxisVisiblity;
            newTitle.Visibility = axisVisibility;
            axis.Visibility = titleVisibility;
            newPlotter.Visibility = titleVisibility;

            graph.Plotter = newPlotter;
            newPlotter.AxisGrid.DrawVerticalTicks = false;

            // The new axis's DisplayUnit is taken from graph.View.Unit.
            info = new AxisInfo(graph.View.ViewBaseUnit, graph.View.Unit, newPlotter, axis, newTitle, nav);
            info.Providers.Add(graph);
            // Selection is toggled on and off so it changes twice, and the view ends up
            // unselected.
            graph.View.IsSelected = true;
            graph.View.IsSelected = false;

            // Title logic -----------
            TextBlock block = new TextBlock();
            block.DataContext = info;
            block.TextAlignment = TextAlignment.Center;
            block.SetBinding(TextBlock.TextProperty, new CultureAwareBinding("DisplayUnit.Label"));

            newTitle.Content = block;
            newTitle.Refresh();

            // Add to an index that would allow quick lookup at a later point
            int index = this.Providers.IndexOf(graph);
            // axes follows the order of Providers. An index past the end appends, and a graph
            // missing from Providers (index -1) is not recorded in axes.
            if (index >= this.axes.Count)
            {
                // Just add it at the end
                this.axes.Add(info);
            }
            else if (index >= 0)
            {
                this.axes.Insert(index, info);
            }           

            axis.IsDefaultAxis = true;

            Binding ctxMenuBinding = new CultureAwareBinding("PlotterContextMenu");
            ctxMenuBinding.Source = this;

            axis.SetBinding(DefaultContextMenu.PlotterContextMenuProperty, ctxMenuBinding);
            newTitle.SetBinding(DefaultContextMenu.PlotterContextMenuProperty, ctxMenuBinding);

            // Event handlers for showing context menu.
            axis.PreviewMouseRightButtonUp += new MouseButtonEventHandler(axis_PreviewMouseRightButtonUp);
            newTitle.PreviewMouseRightButtonUp += new MouseButtonEventHandler(newTitle_PreviewMouseRightButtonUp);

            // Auto-scale if this is the first time it is being drawn
            if (this._chart.Viewport.IsFittedToView)
            {
                newPlotter.FitToView();
            }
            else
            {
                // Set visibility of the new plotter to the first dependent plotter
                DependentPlotter first = this._chart.Children.OfType<DependentPlotter>().FirstOrDefault();
                if ((first != null) && (first != newPlotter))
                {
                    newPlotter.Visible = first.Visible;
                }
            }
        }

        /// <summary>
        /// Adds a new axis (including title and nav) to the chart.
        /// Returns the plotter.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="title">The title.</param>
        /// <param name="nav">The nav.</param>
        /// <param name="placement">The placement.</param>
        /// <returns></returns>
        private DependentPlotter AddAxisToPlotter(NumericAxis axis, VerticalAxisTitle title, AxisNavigation nav, AxisPlacement placement)
        {
            DependentPlotter newPlotter = new DependentPlotter();
            // Conjunction on X only: each dependent plotter shares the chart's time range but
            // keeps its own Y range.
            newPlotter.ConjunctionMode = ViewportConjunctionMode.X;
            this._chart.Children.Add(newPlotter);

            axis.Placement = placement;
            title.Placement = placement;
            nav.Placement = placement;

            newPlotter.Children.AddMany(axis, title, nav, newPlotter.AxisGrid);    

            // Placement was assigned before the elements were attached. Switching to Right and
            // back makes Left a real change again once they are in the plotter.
            if (placement == AxisPlacement.Left)
            {
                axis.Placement = AxisPlacement.Right;                
                axis.Placement = placement;
                title.Placement = AxisPlacement.Right;
                title.Placement = placement;
                nav.Placement = AxisPlacement.Right;
                nav.Placement = AxisPlacement.Left;
            }

            return newPlotter;
        }

        private void PositionAxis(UIElement firstElement, UIElement secondElement, Panel panel, int index, List<int> previousIndices)
        {
            int lastIndex = -1;
            bool inserted = false;

            // The pair was placed by AddAxisToPlotter and is taken out before being re-inserted.
            // previousIndices must stay sorted ascending, and the loop relies on this.
            panel.Children.Remove(firstElement);
            panel.Children.Remove(secondElement);

            // Each earlier pair takes two children, so with previousIndices [0, 1, 5] and index 3
            // the pair is inserted at child position 2 * 2 = 4. An equal index goes after the
            // existing one.
            foreach (int previousIndex in previousIndices)
            {
                if (index < previousIndex)
                {
                    if (lastIndex < 0)
                    {
                        panel.Children.Insert(0, firstElement);
                        panel.Children.Insert(0, secondElement);
                    }
                    else
                    {
                        panel.Children.Insert(2 * previousIndices.IndexOf(previousIndex), firstElement);
                        panel.Children.Insert(2 * previousIndices.IndexOf(previousIndex), secondElement);
                    }

                    inserted = true;
                    break;
                }

                lastIndex = previousIndex;
            }

            if (!inserted)
            {
                if (lastIndex < 0)
                {
                    panel.Children.Insert(0, firstElement);
                    panel.Children.Insert(0, secondElement);
                }
                else
                {
                    // Appending the first element and then inserting the second at Count - 1 keeps
                    // the second directly before the first, as in the other branches.
                    panel.Children.Insert(panel.Children.Count, firstElement);
                    panel.Children.Insert(panel.Children.Count - 1, secondElement);
                }
            }

            previousIndices.Add(index);
            previousIndices.Sort();
        }

        void newTitle_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            AxisInfo info = this.axes.FirstOrDefault(a => a.Title == sender);
            if (info == null)
            {
                return;
            }
            SetContextMenu(info);
            e.Handled = true;
        }

        void axis_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            AxisInfo info = this.axes.FirstOrDefault(a => a.Axis == sender);
            if (info == null)
            {
                return;
            }
            SetContextMenu(info);
            e.Handled = true;
        }

        void nav_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            DependencyObject element = VisualTreeHelper.HitTest(this._chart.LeftPanel, e.GetPosition(this._chart.LeftPanel)).VisualHit;
            AxisInfo info = null;
            while (element != null)
            {
                if (element is VerticalAxisTitle)
                {
                    info = this.axes.FirstOrDefault(a => a.Title == element);
                    break;
                }

                if (element is NumericAxis)
                {
                    info = this.axes.FirstOrDefault(a => a.Axis == element);
                    break;
                }
                element = Helpers.GetParentObject(element);
            }
            if (info == null)
            {
                return;
            }
            SetContextMenu(info);
            e.Handled = true;
        }

        void SetContextMenu(AxisInfo info)
        {
            // No unit menu is shown when the report is locked, read-only, or the trial has
            // expired.
            if (this.IsLocked || this.IsReadOnly || Secure.IsTrialExpired)
            {
                return;
            }

            // Every view is deselected so that the unit commands apply only to this axis's
            // providers.
            foreach(ViewStateBase view in this.Children.ToArray())
            {
                view.IsSelected = false;
            }

            foreach (DataGraphProvider prov in info.Providers.ToArray())
            {
                prov.View.IsSelected = true;
            }           

            info.Axis.ContextMenu = new System.Windows.Controls.ContextMenu()
            {
                ItemsSource = Children.UnitView.PotentialUnitCommands
            };

            info.Axis.ContextMenu.ItemContainerStyle = (System.Windows.Application.Current.Resources["CustomMenuItem"] as Style);
            info.Axis.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Removes the vertical axis.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="isHiding">If true, remove axis and title but leave plotter so axis grid lines
        /// will show. This is a compromise because we are unable to hide the axisgrid lines and only want the plotter (with the axis grids)
        /// the close data view button behavior requires we should remove the axis and title but leave the plotter
        /// initial behavior should remove the plotter which removes the whole thing.</param>
        private void RemoveVerticalAxis(DataGraphProvider graph, bool isHiding)
        {
            // The axis is removed only once no remaining provider shares the base unit, so the
            // graph must already be gone from Providers.
            if (!this.Providers.Any(p => p.View.ViewBaseUnit.Equals(graph.View.ViewBaseUnit)))
            {
                AxisInfo axis = this.axes.FirstOrDefault(axInfo => axInfo.BaseUnit.Equals(graph.View.ViewBaseUnit));
                this.RemoveVerticalAxis(axis, isHiding);
            }
            return;
        }

        /// <summary>
        /// Removes the vertical axis.
        /// </summary>
        /// <param name="info">The axis info.</param>
        /// <param name="isHiding">if set to <c>true</c> [is hiding].</param>
        private void RemoveVerticalAxis(AxisInfo info, bool isHiding)
        {
            Visibility mainAxisVisiblity;
            Visibility axisVisibility;
            Visibility titleVisibility;
            if (info != null)
            {
                // Set for next swap
                this.lastPlacement = (info.Axis.Placement == AxisPlacement.Right) ? AxisPlacement.Left : AxisPlacement.Right;
                if (isHiding)
                {
                    info.Plotter.AxisGrid.DrawVerticalTicks = false;
                    // When hiding, the plotter stays in axes with Hidden visibility, so the search
                    // below skips it.
                    info.Plotter.Visibility = Visibility.Hidden;
                    info.Plotter.MainVerticalAxisVisibility = mainAxisVisiblity = Visibility.Collapsed;
                    info.Title.Visibility = titleVisibility = Visibility.Collapsed;
                    info.Axis.Visibility = axisVisibility = Visibility.Collapsed;

                }
                else
                {
                    // The plotter's children are cleared before the plotter itself is removed from
                    // the chart.
                    info.Plotter.Children.Clear();
                    this._chart.Children.Remove(info.Plotter);
                    this.axes.Remove(info);
                }
            }
            // Show the vertical ticks of the first visible axis grid
            AxisInfo show = this.axes.FirstOrDefault(a => a.Plotter.Visibility == Visibility.Visible);

            if (show != null)
            {
                show.Plotter.AxisGrid.UpdateLayout();
                show.Plotter.AxisGrid.DrawVerticalTicks = true;
                // IsDefaultAxis is toggled so the change is raised even if it was already true.
                show.Axis.IsDefaultAxis = false;
                show.Axis.IsDefaultAxis = true;
            }
        }

        

        /// <summary>
        /// Vertical axis custom formatter.
        /// </summary>
        /// <param name="tick">The tick.</param>
        /// <returns></returns>
        private string VerticalAxisCustomFormatter(LabelTickInfo<double> tick)
        {
            return this.GetAxisValueMappingString(tick.Tick);
        }
        

        private string GetAxisValueMappingString(double value)
        {
            if (this.SelectedGraph == null)
            {
                return string.Empty;
            }
            // The value is denormalised through the selected graph and shown with two decimals.
            return string.Format("{0:F2}", this.SelectedGraph.Denormalise(value));
        }

        /// <summary>
        /// Gets the mouse cursor string of the provided value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>String of the value in the correct units.</returns>
        private string GetCursorValueMappingString(double value)
        {
            if (this.SelectedGraph == null)
            {
                return string.Empty;
            }
            // ValueStringFormat must contain a {0} placeholder.
            return string.Format(this.SelectedGraph.View.ValueStringFormat, this.SelectedGraph.Denormalise(value));
        }
        #endregion

        #region Horizontal Axis Methods

        /// <summary>
        /// Updates the time base.
        /// </summary>
        private void UpdateTimeBase()
        {
            // The date format is embedded in a composite format string, so any braces it contains
            // are read as placeholders. The result is then used as a DateTime custom format: the
            // time on one line and the date under it.
            string stringFormat = "{0}\n" + Helpers.GetShortDateFormat();

            if (LORRIRIA.Properties.Settings.Default.ShowTimeZone)
            {
                // tt adds the AM/PM designator and zz the UTC offset in hours, on a line of their own.
                stringFormat += "\n tt zz";
            }

            string timeBaseString = MTReport.GetTimeBaseString(this.Children.Datasets.Select(a => a.ReadingRate.Seconds));
            string timeDateString = string.Format(stringFormat, timeBaseString, Helpers.GetShortDateFormat());

            HorizontalAxis axis = (HorizontalAxis)_chart.MainHorizontalAxis;

            //create custom formatter based on the time base format
            axis.LabelProvider.CustomFormatter = tick =>
            {
                DateTime value;
                try
                {
                    // Ticks are UTC DateTime ticks (the X DataGraphProvider plots), shown in local
                    // time. Values past DateTime's range throw, and such a label falls back to
                    // DateTime.MinValue instead of failing while rendering.
                    value = new DateTime((long)tick.Tick, DateTimeKind.Utc).ToLocalTime();
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("Catching {0} exc in TimeBase", tick.Tick);
                    value = DateTime.MinValue;
                }
                return value.ToString(timeDateString);
            };

            //the Cursor X-Axis value preview box uses the same time base format
            this._chart.MouseCursor.XTextMapping = d =>
            {
                DateTime value;
                try
                {
                    value = new DateTime((long)d, DateTimeKind.Utc).ToLocalTime();
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("Catching {0} exc in TimeBase", d);
                    value = DateTime.MinValue;
                }
                return value.ToString(timeDateString);
            };
        }

        /// <summary>
        /// Forces the update time.
        /// </summary>
        internal void ForceUpdateTimeLabels()
        {
            this.UpdateTimeBase();
            HorizontalAxis axis = (HorizontalAxis)_chart.MainHorizontalAxis;
            // Moving to Top and back to Bottom changes placement twice, so labels are rebuilt with
            // the new formatter.
            axis.Placement = AxisPlacement.Top;
            axis.Placement = AxisPlacement.Bottom;
        }

        /// <summary>
        /// Sets the cursor.
        /// </summary>
        private void SetCursor()
        {
            if (this.SelectedGraph == null)
            {
                // With no selected graph the cursor shows the raw normalised value with three
                // decimals and no unit.
                this._cursor.CustomYFormat = "{0:F3}";
                this._cursor.YTextMapping = null;
                return;
            }

            this._cursor.CustomYFormat = "{0:F3}" + this.SelectedGraph.View.Unit.Label;
            this._cursor.YTextMapping = this.GetCursorValueMappingString;
        }

        /// <summary>
        /// Updates the time labels of the graph based on the time type set
        /// </summary>
        public override void UpdateTimeFormat()
        {
            base.UpdateTimeFormat();
            ForceUpdateTimeLabels();
        }

        #endregion
    }
}
