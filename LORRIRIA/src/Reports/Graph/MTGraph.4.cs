/*
 * Manages the vertical axes of a multi-trace graph report. Each pair of display-unit type and
 * base-unit type gets one AxisInfo, held in the axes list, with its own DependentPlotter,
 * NumericAxis, title and navigation element. AddVerticalAxis either attaches a provider to the
 * AxisInfo for its unit pair or builds a new plotter. New plotters go at a saved slot from
 * tempPlaces, or on the side opposite lastPlacement. RemoveVerticalAxis hides or tears down an
 * axis once no visible provider with that unit pair remains. Tick step, gain and offset come from
 * Normaliser, and a right-click on an axis opens a unit menu for its providers.
 */
using VelleNix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using LORRIRIA.Reports.DSViewStates;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using LORRIRIA;
using LORRIRIA.Security;
using LORRIRIA.Reports;
using System.Windows.Threading;
using VelleNix.Units;
using System.ComponentModel;
using ObdaLio;
using VelleNix.Enums;
using VelleNix.Dataset_Library;

namespace LORRIRIA.Reports.Graph
{
    public partial class MTGraph : MTReport
    {
        #region AddHorizontalAxixInfo

        /// <summary>
        /// Finds the axis for the provider's unit pair and, when Normaliser holds the display unit,
        /// copies the resolution, gain and offset stored under that unit's Base into the axis ticks
        /// provider. If no axis matches, nothing changes.
        /// </summary>
        internal void UpdateTicks(DataGraphProvider provider)
        {
            AxisInfo info = axes.FirstOrDefault(a => (a.DisplayUnit.Type == provider.View.Unit.Type) && (a.BaseUnit.Type == provider.View.ViewBaseUnit.Type));
            if (null == info)
            {
                // We cannot have a graph when a unit does not already exist
                return;
            }
            if (Normaliser.ContainsUnit(info.DisplayUnit))
            {
                info.TicksProvider.MinStep = Normaliser[info.DisplayUnit.Base].Resolution;
                info.TicksProvider.Gain = Normaliser[info.DisplayUnit.Base].Gain;
                info.TicksProvider.Offset = Normaliser[info.DisplayUnit.Base].Offset;
            }
        }

        private void AddVerticalAxis(DataGraphProvider graph)
        {
            // New axes alternate sides: if the last axis went Right, this one goes Left, and the
            // reverse.
            AxisPlacement otherPlacement = lastPlacement == AxisPlacement.Right ? AxisPlacement.Left : AxisPlacement.Right;
            AxisInfo info = axes.FirstOrDefault(a => (a.DisplayUnit.Type == graph.View.Unit.Type) && (a.BaseUnit.Type == graph.View.ViewBaseUnit.Type));
            // Finds an axis with the same unit types whose Left differs from the view's
            // IsVertical.Left. If that is the same object as info, the provider is removed here
            // and then re-added below, because the Contains check no longer finds it.
            AxisInfo other = axes.FirstOrDefault(a => (a.DisplayUnit.Type == graph.View.Unit.Type) && (a.BaseUnit.Type == graph.View.ViewBaseUnit.Type) && (a.Left != graph.View.IsVertical.Left));
            if (null != other)
            {
                other.Providers.Remove(graph);
            }

            if (null != info)
            {
                // A collapsed axis, for example one hidden by RemoveVerticalAxis, is shown again
                // when a visible provider joins it. It moves to the side opposite lastPlacement,
                // and lastPlacement advances so the next new axis alternates.
                if ((graph.Visible) && (info.Plotter.Visibility != Visibility.Visible))
                {
                    info.Axis.Placement = otherPlacement;
                    info.Title.Placement = otherPlacement;
                    info.Navigation.Placement = otherPlacement;
                    info.Plotter.Visibility = info.Plotter.MainVerticalAxisVisibility = info.Title.Visibility = info.Axis.Visibility = Visibility.Visible;
                    lastPlacement = otherPlacement;
                }

                // Add if it doesn't already exist
                if (!info.Providers.Contains(graph))
                {
                    graph.Plotter = info.Plotter;
                    Unit viewUnit = info.DisplayUnit;
                    // Every provider on an axis takes the axis display unit. Dataset views with a
                    // rate unit get a clone, not the axis's own instance.
                    if ((viewUnit is RateUnit) && (graph.View as DatasetViewState != null))
                    {
                        graph.View.Unit = (viewUnit as RateUnit).Clone();
                    }
                    else
                    {
                        graph.View.Unit = info.DisplayUnit;
                    }
                    // Gain and offset must follow the unit change before the ticks are refreshed
                    // and the provider is registered on the axis.
                    graph.UpdateGainOffset();
                    UpdateTicks(graph);

                    info.Providers.Add(graph);
                }
                info.Plotter.UpdateLayout();
                info.Axis.ForceUpdate();
            }
            else
            {
                // Before a new axis is built, ticks are refreshed for each visible provider.
                // Providers with no axis yet return early from UpdateTicks.
                foreach (DataGraphProvider g in Providers.Where(a => a.IsVisibleMT))
                {
                    UpdateTicks(g);
                }
                NumericAxis axis = new NumericAxis();
                axis.Background = Brushes.Transparent;
                MTNumericTicksProvider ticksProvider = new MTNumericTicksProvider();

                VerticalAxisTitle newTitle = new VerticalAxisTitle();

                newTitle.Background = Brushes.Transparent;
                AxisNavigation axisNav = new AxisNavigation();

                // Labels on every vertical axis go through VerticalAxisCustomFormatter, which
                // reads SelectedGraph, not the graph that created this axis.
                axis.LabelProvider.SetCustomFormatter(VerticalAxisCustomFormatter);

                axis.Foreground = graph.LineBrush;

                axis.AxisControl.TicksProvider = ticksProvider;
                graph.UpdateGainOffset();

                // Uses the same Normaliser lookup as UpdateTicks, here keyed on the view's own
                // unit.
                if (graph.View != null)
                {
                    if (Normaliser.ContainsUnit(graph.View.Unit))
                    {
                        ticksProvider.MinStep = Normaliser[graph.View.Unit.Base].Resolution;
                        ticksProvider.Gain = Normaliser[graph.View.Unit.Base].Gain;
                        ticksProvider.Offset = Normaliser[graph.View.Unit.Base].Offset;
                    }
                }

                newTitle.Foreground = axis.Foreground;

                DependentPlotter plotter;
                // tempPlaces holds (placement, slot) pairs and is consumed front-first, and only
                // by visible graphs. For example, a head pair of (Left, 2) puts the axis in the
                // left panel at slot 2 among the slots recorded in leftNums. The argument order
                // flips between sides so that in both panels the title ends up on the outer edge.
                if ((tempPlaces != null) && (tempPlaces.Count > 0) && (graph.Visible))
                {
                    lastPlacement = tempPlaces[0].Item1;
                    plotter = AddAxisToPlotter(axis, newTitle, axisNav, lastPlacement);
                    int placeIndex = tempPlaces[0].Item2;
                    tempPlaces.RemoveAt(0);
                    if (lastPlacement == AxisPlacement.Left)
                    {
                        PositionAxis(axis, newTitle, plotter.LeftPanel, placeIndex, leftNums);
                    }
                    else
                    {
                        PositionAxis(newTitle, axis, plotter.RightPanel, placeIndex, rightNums);
                    }

                }
                else
                {
                    // A hidden graph still gets an axis on the alternate side, but lastPlacement
                    // is not advanced for it.
                    plotter = AddAxisToPlotter(axis, newTitle, axisNav, otherPlacement);
                    if (graph.Visible)
                    {
                        lastPlacement = otherPlacement;
                    }
                }

                plotter.Viewport.Constraints.Add(new MaxSizeRestrictionMT());
                plotter.Viewport.Constraints.Add(new MinimalSizeXRestriction());

                ViewStateMathChannel vs = graph.View as ViewStateMathChannel;

                // Shows the plotter only when the graph is visible and, for a math channel, when
                // it has at least one dataset. The axis and title share that visibility.
                plotter.Visibility = plotter.MainVerticalAxisVisibility = graph.Visible && ((vs == null) || (vs.Datasets.Count > 0)) ? Visibility.Visible : Visibility.Collapsed;
                newTitle.Visibility = axis.Visibility = plotter.Visibility;


                graph.Plotter = plotter;

                // Vertical grid ticks start off. RemoveVerticalAxis turns them on for the first
                // visible axis.
                plotter.AxisGrid.DrawVerticalTicks = false;

                info = new AxisInfo(graph.View.ViewBaseUnit, graph.View.Unit, plotter, axis, newTitle, axisNav);

                info.Providers.Add(graph);

                graph.View.IsSelected = true;
                graph.View.IsSelected = false;

                TextBlock block = new TextBlock();
                block.DataContext = info;
                block.TextAlignment = TextAlignment.Center;
                // The title text is bound to the Title property of the AxisInfo set as
                // DataContext.
                block.SetBinding(TextBlock.TextProperty, new CultureAwareBinding("Title"));

                newTitle.Content = block;
                newTitle.Refresh();

                // Keeps axes in the same order as Providers where it can. An index past the end
                // appends the axis; for example, index 5 with three axes adds it at position 3. An
                // index of -1 means the AxisInfo is never added to axes.
                int index = Providers.IndexOf(graph);
                if (index >= axes.Count)
                {
                    axes.Add(info);
                }
                else if (index >= 0)
                {
                    axes.Insert(index, info);
                }

                axis.IsDefaultAxis = true;

                // Axis and title share the report's InternalMenu binding. Their right-click
                // handlers open the unit menu instead.
                CultureAwareBinding menuBinding = new CultureAwareBinding("InternalMenu") { Source = this };
                axis.SetBinding(Microsoft.Research.DynamicDataDisplay.Navigation.DefaultContextMenu.PlotterContextMenuProperty, menuBinding);
                newTitle.SetBinding(Microsoft.Research.DynamicDataDisplay.Navigation.DefaultContextMenu.PlotterContextMenuProperty, menuBinding);
                axis.PreviewMouseRightButtonUp += new MouseButtonEventHandler(axis_PreviewMouseRightButtonUp);
                newTitle.PreviewMouseRightButtonUp += new MouseButtonEventHandler(newTitle_PreviewMouseRightButtonUp);
                // When the chart is fitted, the new plotter fits too. Otherwise it copies the
                // Visible state of the chart's first DependentPlotter.
                if (_chart.Viewport.IsFittedToView)
                {
                    plotter.FitToView();
                }
                else
                {
                    bool visible = plotter.Visible;
                    DependentPlotter first = _chart.Children.OfType<DependentPlotter>().FirstOrDefault();     //ignore PlotterPanel and GridSplitter as they are not DependentPlotters
                    if (first != null && first != plotter)
                        plotter.Visible = first.Visible;
                }
            }
        }   // End of AddVerticalAxis

        /// <summary>
        /// Creates a DependentPlotter joined to the chart on the X viewport only, so each axis
        /// scales Y independently while sharing time. It then adds the axis, title, navigation and
        /// grid to that plotter.
        /// </summary>
        private DependentPlotter AddAxisToPlotter(NumericAxis axis, VerticalAxisTitle title, AxisNavigation nav, AxisPlacement placement)
        {
            DependentPlotter plotter = new DependentPlotter();     //Create a DependentPlotter for each axis we need
            plotter.ConjunctionMode = ViewportConjunctionMode.X;
            _chart.Children.Add(plotter);
            axis.Placement = placement;
            title.Placement = placement;
            nav.Placement = placement;

            plotter.Children.AddMany(axis, title, nav, plotter.AxisGrid);
            if (placement == AxisPlacement.Left)
            {
                axis.Placement = AxisPlacement.Right;       //We do this workaround so that we can move the axis to the left without causing a 
                axis.Placement = AxisPlacement.Left;        //PropertyBindingError by attempting to bind the same UIElement to the same Panel twice
                title.Placement = AxisPlacement.Right;
                title.Placement = AxisPlacement.Left;
                nav.Placement = AxisPlacement.Right;
                nav.Placement = AxisPlacement.Left;
            }

            return plotter;
        }

        /// <summary>
        /// Inserts an axis and its title into a panel in slot order. previousIndices is the sorted
        /// list of slots already used in the panel. For example, with slots {1,4} and index 3, the
        /// loop stops at 4 and inserts at 2×1=2. Because both elements go in at 2, secondElement
        /// ends up before firstElement, and the list becomes {1,3,4}.
        /// </summary>
        private void PositionAxis(UIElement firstElement, UIElement secondElement, Panel panel, int index, List<int> previousIndices)
        {
            int count = panel.Children.Count;
            int prevIndex = -1;
            bool found = false;
            panel.Children.Remove(firstElement);
            panel.Children.Remove(secondElement);
            foreach (int curIndex in previousIndices)
            {
                if (index < curIndex)
                {
                    if (prevIndex < 0)
                    {
                        panel.Children.Insert(0, firstElement);
                        panel.Children.Insert(0, secondElement);
                    }
                    else
                    {
                        // Each earlier place takes two children, the axis and its title, so the
                        // pair goes in at twice the number of places before it.
                        panel.Children.Insert(2 * previousIndices.IndexOf(curIndex), firstElement);
                        panel.Children.Insert(2 * previousIndices.IndexOf(curIndex), secondElement);
                    }
                    found = true;
                    break;
                }

                prevIndex = curIndex;
            }

            // An empty slot list puts the pair at the front. A slot larger than every recorded one
            // appends the pair.
            if (!found)
            {
                if (prevIndex < 0)
                {
                    panel.Children.Insert(0, firstElement);
                    panel.Children.Insert(0, secondElement);
                }
                else
                {
                    // firstElement is appended at the end and secondElement goes just before it,
                    // the same order the other branches produce.
                    panel.Children.Insert(panel.Children.Count, firstElement);
                    panel.Children.Insert(panel.Children.Count - 1, secondElement);
                }
            }
            // The slot is recorded and the list re-sorted so later calls can search it in
            // ascending order.
            previousIndices.Add(index);
            previousIndices.Sort();
        }

        /// <summary>
        /// Maps the clicked title to its AxisInfo. The event is marked handled only when a match
        /// opens the menu.
        /// </summary>
        private void newTitle_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            AxisInfo info = axes.FirstOrDefault(a => a.Title == (sender as VerticalAxisTitle));
            if (null == info)
            {
                return;
            }
            SetContextMenu(info);
            e.Handled = true;
        }

        private void axis_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            AxisInfo info = axes.FirstOrDefault(a => a.Axis == (sender as NumericAxis));
            if (null == info)
            {
                return;
            }
            SetContextMenu(info);
            e.Handled = true;
        }

        /// <summary>
        /// Hit-tests the chart's LeftPanel at the click and walks up the parents until it finds a
        /// title or an axis. The first one found decides the AxisInfo.
        /// </summary>
        private void nav_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            DependencyObject element = VisualTreeHelper.HitTest(_chart.LeftPanel, e.GetPosition(_chart.LeftPanel)).VisualHit;
            AxisInfo info = null;
            while (element != null)
            {
                if (element is VerticalAxisTitle)
                {
                    info = axes.FirstOrDefault(a => a.Title == (VerticalAxisTitle)element);
                    break;
                }
                else if (element is NumericAxis)
                {
                    info = axes.FirstOrDefault(a => a.Axis == (NumericAxis)element);
                    break;
                }
                element = Helpers.GetParentObject(element);
            }
            if (null == info)
            {
                return;
            }

            SetContextMenu(info);
            e.Handled = true;
        }

        /// <summary>
        /// Does nothing when the report is locked, read-only or the trial has expired. Otherwise it
        /// clears every selection, selects only this axis's providers and opens the unit-command
        /// menu on the axis.
        /// </summary>
        private void SetContextMenu(AxisInfo info)
        {
            if (IsLocked || IsReadOnly || Secure.IsTrialExpired)
            {
                return;
            }

            // Loops over a snapshot array, not the live collection, while selection flags change.
            foreach (ViewStateBase state in Children.ToArray())
            {
                state.IsSelected = false;
            }
            foreach (DataGraphProvider graph in info.Providers.ToArray())
            {
                graph.View.IsSelected = true;
            }
            info.Axis.ContextMenu = new ContextMenu() { ItemsSource = Children.UnitView.PotentialUnitCommands };
            info.Axis.ContextMenu.ItemContainerStyle = (Style)Application.Current.Resources["UnitMenuStyle"];
            info.Axis.ContextMenu.IsOpen = true;
        }
        #endregion  // End of AddHorizontalAxixInfo

        #region RemoveHorizontalAxixInfo

        /// <summary>
        /// Removes the unit pair's axis only when no visible provider with the same unit types
        /// remains. Math channels count only when they have datasets, and the graph itself counts
        /// if it is still IsVisibleMT.
        /// </summary>
        private void RemoveVerticalAxis(DataGraphProvider graph, bool isHiding)
        {
            ViewStateMathChannel mathChannel = graph.View as ViewStateMathChannel;

            //check for empty units
            if (!Providers.Any(g => (g.IsVisibleMT) && (g.View.Unit.Type == graph.View.Unit.Type) && (g.View.ViewBaseUnit.Type == graph.View.ViewBaseUnit.Type) && (!(g.View is ViewStateMathChannel) || ((g.View as ViewStateMathChannel).Datasets.Count > 0))))
            {
                AxisInfo info = axes.FirstOrDefault(a => (a.DisplayUnit.Type == graph.View.Unit.Type) && (a.BaseUnit.Type == graph.View.ViewBaseUnit.Type));
                RemoveVerticalAxis(info, isHiding);
            }
        }

        /// <summary>
        /// Setting lastPlacement to the opposite of the removed axis's side makes the next new axis
        /// reuse the freed side. For example, removing a Right axis sets Left, so the next
        /// AddVerticalAxis places Right. A null info skips straight to refreshing the visible axis.
        /// </summary>
        private void RemoveVerticalAxis(AxisInfo info, bool isHiding)
        {
            if (null != info)
            {
                lastPlacement = info.Axis.Placement == AxisPlacement.Right ? AxisPlacement.Left : AxisPlacement.Right;
                // Hiding keeps the plotter in the chart and in axes, so AddVerticalAxis can show
                // it again. Otherwise the plotter is emptied and dropped from both.
                if (isHiding)
                {
                    info.Plotter.AxisGrid.DrawVerticalTicks = false;
                    info.Plotter.Visibility = Visibility.Hidden;
                    info.Plotter.MainVerticalAxisVisibility = info.Title.Visibility = info.Axis.Visibility = Visibility.Collapsed;
                }
                else
                {
                    info.Plotter.Children.Clear();
                    _chart.Children.Remove(info.Plotter);
                    axes.Remove(info);
                }
            }
            // The first visible axis left takes over the vertical grid ticks. IsDefaultAxis is
            // toggled off and on so it is set again even though it was already true.
            AxisInfo visAxis = axes.FirstOrDefault(a => a.Plotter.Visibility == Visibility.Visible);
            if (null != visAxis)
            {
                visAxis.Plotter.AxisGrid.UpdateLayout();
                visAxis.Plotter.AxisGrid.DrawVerticalTicks = true;
                visAxis.Axis.IsDefaultAxis = false;
                visAxis.Axis.IsDefaultAxis = true;
            }
        }

        private string VerticalAxisCustomFormatter(LabelTickInfo<double> tick)
        {
            return GetAxisValueMappingString(tick.Tick);
        }

        /// <summary>
        /// Formats the selected graph's denormalised value with two decimals, for example 3.14159
        /// shows as "3.14". With no selected graph every label is empty.
        /// </summary>
        private string GetAxisValueMappingString(double value)
        {
            if (SelectedGraph == null)
            {
                return String.Empty;
            }

            return String.Format("{0:F2}", SelectedGraph.Denormalise(value));
        }

        /// <summary>
        /// The cursor uses the view's own ValueStringFormat rather than the fixed two-decimal label
        /// format.
        /// </summary>
        private string GetCursorValueMappingString(double value)
        {
            if (SelectedGraph == null)
            {
                return String.Empty;
            }
            return string.Format(SelectedGraph.View.ValueStringFormat, SelectedGraph.Denormalise(value));
        }

        /// <summary>
        /// Builds one time/date format from the resource string, adding the time-zone part when
        /// that setting is on. It combines this with a time-base string derived from the reading
        /// rates, in seconds, of all datasets.
        /// </summary>
        private void UpdateTimeBase()
        {
            string timeStr = Resources.TimeDateStringFormat;
            if (LORRIRIA.Properties.Settings.Default.ShowTimeZone)
            {
                timeStr += Resources.TimeDateZoneStringFormat;
            }

            string TimeBaseString = GetTimeBaseString(Children.Datasets.Select(
                                           delegate(Dataset a)
                                           {
                                               return a.ReadingRate.Seconds;
                                           }));
            string TimeDateString = string.Format(timeStr, TimeBaseString, Helpers.GetShortDateFormat());

            ((HorizontalAxis)_chart.MainHorizontalAxis).LabelProvider.CustomFormatter = delegate(LabelTickInfo<double> tick)
            {
                return TimeDateString;
            };

            _chart.MouseCursor.XTextMapping = delegate(double obj)
            {
                // For the cursor, the time-base part is replaced by the plain time/date format.
                // The X value is multiplied by 1000 before TimeSpanConverter reads it with the
                // time-base string, so 2.5 becomes 2500.
                string format = TimeDateString.Replace(TimeBaseString, Resources.TimeDateStringFormat);
                return DateTimeConverter.ConvertToString(format, TimeSpanConverter.ConvertFromString(TimeBaseString, obj * 1000));
            };
        }

        /// <summary>
        /// Updates the time labels of the graph based on the time type set
        /// </summary>
        public override void UpdateTimeFormat()
        {
            base.UpdateTimeFormat();
            ForceUpdateTimeLabels();
        }

        /// <summary>
        /// Rebuilds the time formats, refreshes each time marker, then moves the horizontal axis to
        /// Top and back to Bottom, leaving it at Bottom.
        /// </summary>
        internal void ForceUpdateTimeLabels()
        {
            UpdateTimeBase();

            //update the timemarkers
            foreach (TimeMarkerLine line in _timeLines)
            {
                line.Refresh();
            }

            HorizontalAxis axis = (HorizontalAxis)_chart.MainHorizontalAxis;
            axis.Placement = AxisPlacement.Top;
            axis.Placement = AxisPlacement.Bottom;
        }


        #endregion

        #region Cursor

        /// <summary>
        /// With no selected graph the cursor shows a plain format and no Y mapping. Otherwise it
        /// labels Y with the selected view's unit and denormalises through
        /// GetCursorValueMappingString.
        /// </summary>
        private void SetCursor()
        {
            if (SelectedGraph == null)
            {
                _cursor.CustomYFormat = "X = {0}";
                _cursor.YTextMapping = null;
            }
            else
            {
                _cursor.CustomYFormat = "Y: " + SelectedGraph.View.Unit.Label;
                _cursor.YTextMapping = GetCursorValueMappingString;
            }
        }

        /// <summary>
        /// Matches when the base unit equals and either the display units are equal or the display
        /// type equals both the axis display type and the axis base type.
        /// </summary>
        private bool MatchesUnits(AxisInfo info, Unit baseUnit, Unit displayUnit)
        {
            return (info.BaseUnit == baseUnit) && ((info.DisplayUnit.Equals(displayUnit)) || ((info.DisplayUnit.Type == displayUnit.Type) && (info.BaseUnit.Type == displayUnit.Type)));
        }

        #endregion
    }
}
