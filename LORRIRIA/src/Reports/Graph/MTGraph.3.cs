/*
 * Saves the graph view state, sets the horizontal and vertical ranges of the per-axis plotters,
 * and toggles viewport constraints for vertical locking and horizontal autoscrolling. It also
 * refreshes localized labels and styles the axis panels and the selected axis. Most methods walk
 * the `axes` collection, where each AxisInfo carries its own Plotter, Axis and Title. Vertical
 * scaling switches the providers' units, then maps the requested min/max through Normaliser before
 * writing them into a plotter's Visible rectangle. AutoscaleAllAxes feeds each unit type through
 * AutoscaleAxisOfType, which reads Preferences and ends in ChangeVerticalScale.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows;
using VelleNix;
using VelleNix.Units;
using System.Windows.Media.Effects;
using WPFLocalizeExtension.Engine;

using System.Runtime.Serialization;

using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using VelleNix.Graphing;

namespace LORRIRIA.Reports.Graph
{
    public partial class MTGraph : MTReport
    {
        #region Serialization
        public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            base.GetObjectData(info, ctxt);

            // The X coordinate is treated as DateTime ticks; an Unspecified-kind DateTime is read
            // as UTC by ToLocalTime, so `time` is the local view start, whose offset is stored
            // below.
            Rect visible = _chart.Viewport.Visible.ToRect();
            DateTime time = new DateTime((long)visible.Left).ToLocalTime();
            DebugOut.WriteLine("GraphReports", string.Format("Local Time"));

            // Expects a SolidColorBrush background; any other brush type makes the cast yield null
            // and `.Color` throws.
            info.AddValue("BackgroundColor", ColorHelper.ToRgba32(((BackgroundBrush as SolidColorBrush).Color)));
            info.AddValue("DataGraphProviders", Providers.ToList());
            info.AddValue("Visible", visible);
            info.AddValue("AxisViews", axes.Select(a => a.Plotter.Visible.ToRect()).ToList());
            info.AddValue("StateTimeOffset", new DateTimeOffset(time).Offset);
            // tempPlaces is a reused field, so it is cleared rather than appended to across saves.
            if (tempPlaces == null)
                tempPlaces = new List<Tuple<AxisPlacement, int>>();
            else
                tempPlaces.Clear();
            foreach (AxisInfo axis in axes)
            {
                // Left axes are located by their Title, right axes by their Axis; integer division
                // by 2 turns a panel child index into a slot, e.g. child 5 becomes slot 2,
                // counting two children per slot.
                if (axis.Axis.Placement == AxisPlacement.Left)
                    tempPlaces.Add(new Tuple<AxisPlacement, int>(axis.Axis.Placement, _chart.LeftPanel.Children.IndexOf(axis.Title) / 2));
                else
                    tempPlaces.Add(new Tuple<AxisPlacement, int>(axis.Axis.Placement, _chart.RightPanel.Children.IndexOf(axis.Axis) / 2));
            }

            info.AddValue("AxesPlaces", tempPlaces);
            info.AddValue("TextAnnotations", Annotations.ToArray());
            // The ValueLines entry is omitted entirely when there are none.
            if (ValueLines.Count > 0)
                info.AddValue("ValueLines", ValueLines.ToArray());
        }
        #endregion Serialization

        #region Scaling
        public void ZoomAll()
        {
            _chart.FitToView();
        }

        /// <summary>
        /// Sets only the main chart's viewport, not the per-axis plotters.
        /// </summary>
        public void ZoomToGraph(DataGraphProvider graph)
        {
            _chart.Viewport.Visible = graph.ZoomBox;
        }

        /// <summary>
        /// X values are UTC ticks, matching what GetObjectData reads back. Every axis plotter gets
        /// the same horizontal range and keeps its own Y range, e.g. 10:00 to 12:00 gives Width =
        /// 72,000,000,000 ticks.
        /// </summary>
        public void ChangeHorizontalScale(DateTime min, DateTime max)
        {
            long minTicks = min.ToUniversalTime().Ticks;
            TimeSpan span = max.ToUniversalTime() - min.ToUniversalTime();
            long spanTicks = span.Ticks;
            foreach (DependentPlotter plotter in axes.Select(a => a.Plotter))
            {
                DataRect visible = plotter.Visible;
                visible.XMin = minTicks;
                visible.Width = spanTicks;
                // Assigning Visible back is what applies the changed range to the plotter.
                plotter.Visible = visible;
            }
        }       

        /// <summary>
        /// Every provider whose base unit type matches switches to newUnit. min and max are given
        /// in newUnit and are normalised before being applied to the first axis matching its base
        /// unit. If Normaliser lacks the unit, only the units change.
        /// </summary>
        public void ChangeVerticalScale(UnitType baseUnitType, Unit newUnit, double min, double max)
        {
            IEnumerable<DataGraphProvider> providers = Providers.Where(i => i.View.ViewBaseUnit.Type == baseUnitType);
            if (providers != null)
            {
                foreach (DataGraphProvider provider in providers)
                {
                    provider.View.Unit = newUnit;
                }

                if (Normaliser.ContainsUnit(newUnit))
                {
                    // The lookup uses newUnit.Base while the guard above tests newUnit itself.
                    GraphDatasetNormaliser.GainOffset go = Normaliser[newUnit.Base];
                    var newMin = go.Normalise(min);
                    var newMax = go.Normalise(max);
                    AxisInfo axis = axes.FirstOrDefault(a => a.MatchesBaseUnit(newUnit));
                    if (axis != null)
                    {
                        DataRect visible = axis.Plotter.Visible;
                        visible.YMin = newMin;
                        visible.Height = newMax - newMin;
                        axis.Plotter.Visible = visible;
                    }
                }
            }
        }

        /// <summary>
        /// Same as the overload above but limited to one axis; a copy of axis.Providers is
        /// iterated, so changes to that collection while units are set do not disturb the loop.
        /// </summary>
        public void ChangeVerticalScale(AxisInfo axis, Unit newUnit, double min, double max)
        {
            foreach (DataGraphProvider provider in axis.Providers.ToArray()) {
                provider.View.Unit = newUnit;
            }

            if (Normaliser.ContainsUnit(newUnit)) {
                GraphDatasetNormaliser.GainOffset go = Normaliser[newUnit.Base];
                var newMin = go.Normalise(min);
                var newMax = go.Normalise(max);
                DataRect visible = axis.Plotter.Visible;
                visible.YMin = newMin;
                visible.Height = newMax - newMin ;
                axis.Plotter.Visible = visible;
            }
        }

        public void AutoscaleAxisOfType(UnitType baseUnitType)
        {
            UnitItem uItem = Preferences.Units.FirstOrDefault(i => i.Type == baseUnitType);

            // Scaling runs only when a preference exists for the type, has ApplyScale set, and its
            // PrefIndex is a valid index into Subitems; a null unit also stops it.
            if (uItem != null && uItem.ApplyScale && uItem.PrefIndex.IsValidArrayIndex(uItem.Subitems.Count))
            {
                Unit unit = uItem.GetUnit();
                if (unit != null)
                {
                    ChangeVerticalScale(baseUnitType, unit, uItem.Min, uItem.Max);
                }
            }
        }

        public void ForceRefreshAxisGrid()
        {
            var plotters = axes.Select(i => i.Plotter).ToArray();
            foreach (var plotter in plotters)
            {
                plotter.AxisGrid.UpdateLayout();
            }
        }
        #endregion Scaling
        #region Locking
        public void LockVerticalAxis()
        {
            // Only the per-axis plotters are locked; the main Chart is left unconstrained, unlike
            // the autoscrolling methods below.
            var plotters = axes.Select(i => i.Plotter).ToArray().Cast<Microsoft.Research.DynamicDataDisplay.ChartPlotter>();
            foreach (var plotter in plotters)
            {
                // The Any check keeps repeated calls from stacking duplicate restrictions.
                if (!plotter.Viewport.Constraints.Any(c => c is LockVerticalRestriction))
                {
                    plotter.Viewport.Constraints.Add(new LockVerticalRestriction());
                }
            }
            IsVerticalLocked = true;
        }

        public void UnlockVerticalAxis()
        {
            var plotters = axes.Select(i => i.Plotter).ToArray().Cast<Microsoft.Research.DynamicDataDisplay.ChartPlotter>();
            foreach (var ax in plotters)
            {
                // ToArray snapshots the matches so removing them does not modify the collection
                // being enumerated.
                foreach (Microsoft.Research.DynamicDataDisplay.ViewportConstraints.ViewportConstraint c in ax.Viewport.Constraints.Where(d => d is MTGraph.LockVerticalRestriction).ToArray())
                {
                    ax.Viewport.Constraints.Remove(c);
                }
            }
            IsVerticalLocked = false;
        }

        public void EnableHorizontalAutoscrolling()
        {
            // The main Chart is included alongside every axis plotter, so all of them scroll
            // together.
            var plotters = axes.Select(i => i.Plotter).Concat<ChartPlotter>(new ChartPlotter[] { Chart }).ToArray().Cast<Microsoft.Research.DynamicDataDisplay.ChartPlotter>();
            foreach (var ax in plotters)
            {
                if (!ax.Viewport.Constraints.Any(c => c is ScrollHorizontalRestriction))
                {
                    ax.Viewport.Constraints.Add(new ScrollHorizontalRestriction());
                }
            }
            IsHorizontalAutoscrolling = true;
        }

        public void DisableHorizontalAutoscrolling()
        {
            var plotters = axes.Select(i => i.Plotter).Concat<ChartPlotter>(new ChartPlotter[] { Chart }).ToArray().Cast<Microsoft.Research.DynamicDataDisplay.ChartPlotter>();
            foreach (var ax in plotters)
            {
                // Removes every ScrollHorizontalRestriction, including any duplicates added
                // elsewhere.
                foreach (Microsoft.Research.DynamicDataDisplay.ViewportConstraints.ViewportConstraint c in ax.Viewport.Constraints.Where(d => d is MTGraph.ScrollHorizontalRestriction).ToArray())
                {
                    ax.Viewport.Constraints.Remove(c);
                }
            }
            IsHorizontalAutoscrolling = false;
        }
        #endregion

        #region Localization
        public override void RefreshLocalization()
        {
            base.RefreshLocalization();
            
            ForceUpdateTimeLabels();

            // Axis titles hold bound TextBlocks; UpdateTarget re-reads each binding so the text
            // follows the new culture. Titles whose content is not a TextBlock, or that have no
            // binding, are skipped.
            foreach (AxisInfo axis in axes)
            {
                TextBlock o = axis.Title.Content as TextBlock;
                if (o != null) {
                    BindingExpression be = o.GetBindingExpression(TextBlock.TextProperty);
                    if (be != null)
                        be.UpdateTarget();
                }
            }
            foreach (ValueLine line in _valueLines)
                line.Refresh();
        }
        #endregion

        #region Axes

        private void SetAxisBackground(Color color)
        {
            // Horizontal gradient: transparent over the first 70%, ramping to `color` at the right
            // edge of the left panel.
            var brush = new LinearGradientBrush();
            brush.StartPoint = new Point(0, 0);
            brush.EndPoint = new Point(1, 0);
            brush.GradientStops.Add(new GradientStop(Colors.Transparent, 0));
            brush.GradientStops.Add(new GradientStop(Colors.Transparent, 0.7));
            brush.GradientStops.Add(new GradientStop(color, 1));
            // The left panel gets a clone because the same brush is then reoriented for the bottom
            // panel.
            _chart.LeftPanel.Background = brush.Clone();
            // The gradient now runs bottom to top, so the colour sits at the top edge of the
            // bottom panel.
            brush.StartPoint = new Point(0, 1);
            brush.EndPoint = new Point(0, 0);
            _chart.BottomPanel.Background = brush;
            brush.Freeze();
        }

        private void SetVerticalAxis()
        {
            if (_chart == null || SelectedGraph == null)
                return;

            // Finds the axis matching both the selected graph's base unit and its display unit;
            // with no match, nothing changes.
            AxisInfo axis = axes.FirstOrDefault(a => MatchesUnits(a, SelectedGraph.View.ViewBaseUnit, SelectedGraph.View.Unit));
            if (axis == null)
                return;

            var axisAxis = axis.Axis;


            // Tick ownership moves only when the chart is loaded and the selected graph is
            // visible; the colouring below applies regardless.
            if (_chart.IsLoaded && SelectedGraph.Visible)
            {
                this.UpdateVerticalTicksVisible(axis);
            }


            axisAxis.Foreground = SelectedGraph.LineBrush;
            axis.Title.Foreground = axisAxis.Foreground;
        }

        private void UpdateVerticalTicksVisible(AxisInfo axis)
        {
            // Clears the flag on every plotter, then sets it on the given one, so exactly one
            // plotter draws vertical ticks.
            IEnumerable<ChartPlotter> plotters = axes.Select(i => i.Plotter).ToArray();
            foreach (var plotter in plotters)
            {
                plotter.AxisGrid.DrawVerticalTicks = false;
            }
            axis.Plotter.AxisGrid.DrawVerticalTicks = true;
        }

        private void AutoscaleAllAxes()
        {
            // 0 acts as the starting value, so a first axis whose type equals 0 is not autoscaled.
            UnitType lastType = 0;
            ObservableCollection<UnitItem> uItems = Preferences.Units;
            foreach (AxisInfo axis in axes)
            {
                UnitType thisType = axis.BaseUnit.Type;
                // Only consecutive axes of the same type are skipped, so a type that reappears
                // after a different one is autoscaled again.
                if (thisType != lastType)
                {
                    AutoscaleAxisOfType(thisType);
                    lastType = thisType;
                }
            }
        }
        #endregion Axes

    }
}
