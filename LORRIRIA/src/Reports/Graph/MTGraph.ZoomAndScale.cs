/*
 * Manages how the graph is viewed and saved: zooming, setting horizontal and vertical ranges,
 * locking and autoscroll constraints, removing annotations, refreshing localized text, styling
 * axes, and writing graph state for serialization. Each entry in `axes` has its own plotter, so
 * range and constraint changes loop over those plotters. Horizontal values are UTC `DateTime`
 * ticks. Vertical ranges arrive in display units and are converted through `Normaliser` before
 * being written to a plotter's visible rectangle.
 */
using VelleNix;
using VelleNix.Units;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Microsoft.Research.DynamicDataDisplay.ViewportConstraints;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using Microsoft.Research.DynamicDataDisplay.Charts.Shapes;
using LORRIRIA.Reports.Graph;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drawing = System.Drawing;
using System.ComponentModel;
using System.Windows.Threading;

namespace LORRIRIA.Reports.Graph
{
    public partial class MTGraph : MTReport
    {
        private void RemoveAnnotation(GraphAnnotation annotation)
        {
            // The handler is detached before the lookup, so it is removed even when the annotation
            // has no view model.
            annotation.PropertyChanged -= annotation_PropertyChanged;

            var model = annotationVMs.FirstOrDefault(m => m.Annotation == annotation);
            // Without a view model there is no chart markup to find, so nothing else is removed.
            if (model == null) return;

            annotationVMs.Remove(model);

            // Chart markup is tied to its annotation through `Tag`, which holds the view model by
            // reference.
            var markup = _chart.Children.OfType<Annotation>().FirstOrDefault(a => ReferenceEquals(a.Tag, model));
            _chart.Children.Remove(markup);
        }

        private void annotation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on a subscribed annotation triggers `UpdateLastUser`.
            UpdateLastUser();
        }

        #region IMTContent Members

        public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            base.GetObjectData(info, ctxt);

            // The X coordinates are `DateTime` ticks, so the left edge converts to a time whose
            // local offset is saved as "timezone".
            var rect = _chart.Viewport.Visible.ToRect();
            var localTime = new DateTime((long)rect.Left).ToLocalTime();

            DebugOut.WriteLine("DB load time", "Start saving graph"
                 );
            // The background is stored as a packed RGBA value rather than as a brush object.
            info.AddValue("backgroundBrush", ColorHelper.ToRgba32((BackgroundBrush as SolidColorBrush).Color));
            info.AddValue("providers", Providers.ToList());
            info.AddValue("viewportWindow", rect);
            info.AddValue("plotterViews", axes.Select(a => a.Plotter.Visible.ToRect()).ToList());
            info.AddValue("timezone", new DateTimeOffset(localTime).Offset);

            // `tempPlaces` is reused between saves and cleared so entries from an earlier save do
            // not build up.
            if (tempPlaces == null)
            {
                tempPlaces = new List<Tuple<AxisPlacement, int>>();
            }
            else
            {
                tempPlaces.Clear();
            }

            foreach (var axis in axes)
            {
                if (axis.Axis.Placement == AxisPlacement.Left)
                {
                    // The slot is the child index halved, so index 4 or 5 both give slot 2. Left
                    // axes are located by their title and right axes by the axis control.
                    tempPlaces.Add(new Tuple<AxisPlacement, int>(axis.Axis.Placement, _chart.LeftPanel.Children.IndexOf(axis.Title) / 2));
                }
                else
                {
                    tempPlaces.Add(new Tuple<AxisPlacement, int>(axis.Axis.Placement, _chart.RightPanel.Children.IndexOf(axis.Axis) / 2));
                }
            }

            info.AddValue("axes", tempPlaces);

            info.AddValue("annotations", Annotations.ToArray());

            // ValueLines is written only when there are any, so a reader must treat a missing
            // "valuelines" entry as an empty list.
            if (ValueLines.Count > 0)
                info.AddValue("valuelines", ValueLines.ToArray());
        }
        #endregion

        public void ZoomAll()
        {
            // Only the main chart is fitted; the per-axis plotters keep their own visible
            // rectangles.
            _chart.FitToView();
        }

        public void ZoomToGraph(DataGraphProvider graph)
        {
            // Replaces the main chart's whole visible area with the graph's `ZoomBox`.
            _chart.Viewport.Visible = graph.ZoomBox;
        }

        public void ChangeHorizontalScale(DateTime min, DateTime max)
        {
            // Both ends are converted to UTC ticks to match the X coordinates. For example, 10:00
            // to 11:00 gives a span of 36,000,000,000 ticks.
            var minTicks = min.ToUniversalTime().Ticks;
            var span = (max.ToUniversalTime() - min.ToUniversalTime()).Ticks;

            //SEt horizontal scale on all plot windows
            foreach (var plotter in axes.Select(a => a.Plotter))
            {
                // The rectangle is edited as a copy, and assigning it back to `Visible` applies
                // the change.
                var rect = plotter.Visible;
                rect.XMin = minTicks;
                rect.Width = span;
                plotter.Visible = rect;
            }
        }

        /// <summary>
        /// Every provider whose unit has this type switches to `newUnit`. The Y range is applied
        /// only when `Normaliser` knows the unit, and only to the first matching axis.
        /// </summary>
        public void ChangeVerticalScale(UnitType baseUnitType, Unit newUnit, double min, double max)
        {
            //Change Selected GraphDatasets
            foreach (var graphProvider in Providers.Where(p => p.View.Unit.Type == baseUnitType))
                graphProvider.View.Unit = newUnit;

            if (Normaliser.ContainsUnit(newUnit))
            {
                // Maps `min` and `max` from display units into the normalised space the plotters
                // use. The height is the difference between the two results.
                var gainOffset = Normaliser[newUnit.Base];
                var norMin = gainOffset.Normalise(min);
                var norMax = gainOffset.Normalise(max);

                //set vertical axis to match newly selected unit
                var axis = axes.FirstOrDefault(a => a.BaseUnit.Type == baseUnitType && MatchesUnits(a, a.BaseUnit, newUnit));
                if (axis != null)
                {
                    var rect = axis.Plotter.Visible;
                    rect.YMin = norMin;
                    rect.Height = norMax - norMin;
                    axis.Plotter.Visible = rect;
                }
            }
        }

        public void ChangeVerticalScale(AxisInfo axis, Unit newUnit, double min, double max)
        {
            //Change Selected GraphDatasets
            foreach (var graphProvider in axis.Providers.ToArray())
                graphProvider.View.Unit = newUnit;

            if (Normaliser.ContainsUnit(newUnit))
            {
                var gainOffset = Normaliser[newUnit.Base];
                var norMin = gainOffset.Normalise(min);
                var norMax = gainOffset.Normalise(max);


                var rect = axis.Plotter.Visible;
                rect.YMin = norMin;
                rect.Height = norMax - norMin;
                axis.Plotter.Visible = rect;
            }
        }

        public void AutoscaleAxisOfType(UnitType baseUnitType)
        {
            // The preference is matched by the unit type's description text. Scaling happens only
            // when `ApplyScale` is set and `PrefIndex` is a valid index into `Subitems`.
            var unitPreference = Preferences.Units.FirstOrDefault(u => u.Name == MTCommon.Extensions.EnumExtensions.GetDescription(baseUnitType));
            if (unitPreference != null && unitPreference.ApplyScale &&
                ExtensionMethods.IsValidArrayIndex(unitPreference.PrefIndex, unitPreference.Subitems.Count))
            {
                var unit = unitPreference.GetUnit();
                if (unit != null)
                    ChangeVerticalScale(baseUnitType, unit, unitPreference.Min, unitPreference.Max);
            }
        }

        public void LockVerticalAxis()
        {
            foreach (var plotter in axes.Select(a => a.Plotter))
            {
                // This check keeps repeated calls from stacking a second lock restriction on the
                // same plotter.
                if (!plotter.Viewport.Constraints.Any(a => a is LockVerticalRestriction))
                    plotter.Viewport.Constraints.Add(new LockVerticalRestriction());
            }

            IsVerticalLocked = true;
        }

        public void UnlockVerticalAxis()
        {
            foreach (var plotter in axes.Select(a => a.Plotter))
            {
                // The matches are copied to an array so that removing them does not change the
                // collection being enumerated.
                foreach (var constraint in plotter.Viewport.Constraints
                    .Where(a => a is LockVerticalRestriction)
                    .ToArray())
                    plotter.Viewport.Constraints.Remove(constraint);
            }

            IsVerticalLocked = false;
        }

        public void ForceRefreshAxisGrid()
        {
            foreach (var plotter in axes.Select(a => a.Plotter))
                plotter.AxisGrid.UpdateLayout();
        }

        public void EnableHorizontalAutoscrolling()
        {
            // Unlike the vertical lock, autoscrolling is also applied to the main `_chart`, not
            // just the axis plotters.
            foreach (var plotter in axes.Select(a => a.Plotter).Concat(new[] { _chart }))
            {
                if (!plotter.Viewport.Constraints.Any(a => a is ScrollHorizontalRestriction))
                    plotter.Viewport.Constraints.Add(new ScrollHorizontalRestriction());
            }

            IsHorizontalAutoscrolling = true;
        }

        public void DisableHorizontalAutoscrolling()
        {
            foreach (var plotter in axes.Select(a => a.Plotter).Concat(new[] { _chart }))
            {
                // The matches are copied to an array before removal, and the main chart is
                // included so it stops scrolling too.
                foreach (var constraint in plotter.Viewport.Constraints
                   .Where(a => a is ScrollHorizontalRestriction)
                   .ToArray())
                    plotter.Viewport.Constraints.Remove(constraint);
            }

            IsHorizontalAutoscrolling = false;
        }

        public override void RefreshLocalization()
        {
            base.RefreshLocalization();

            ForceUpdateTimeLabels();

            foreach (var axis in axes)
            {
                // Re-reads each axis title's text binding so a language change shows up without
                // rebuilding the axes.
                var textBlock = axis.Title.Content as TextBlock;
                if (textBlock != null)
                {
                    var binding = textBlock.GetBindingExpression(TextBlock.TextProperty);
                    if (binding != null) binding.UpdateTarget();
                }
            }

            // Value lines and time lines are refreshed together as `GraphLine`s.
            foreach (var line in _valueLines.Concat<GraphLine>(_timeLines))
                line.Refresh();
        }

        void SetAxisBackground(Color color)
        {
            // The gradient stays transparent for the first 70% of its length and then blends to
            // `color` at the far edge.
            var freezeBrush = new LinearGradientBrush();
            freezeBrush.StartPoint = new Point(0, 0);
            freezeBrush.EndPoint = new Point(1, 0);

            freezeBrush.GradientStops.Add(new GradientStop(Colors.Transparent, 0));
            freezeBrush.GradientStops.Add(new GradientStop(Colors.Transparent, 0.7));
            freezeBrush.GradientStops.Add(new GradientStop(color, 1));
            // The left panel gets a clone, so re-orienting the same brush afterwards for the
            // bottom panel leaves the left gradient horizontal.
            _chart.LeftPanel.Background = (LinearGradientBrush)freezeBrush.Clone();

            // From bottom to top, so the colour gathers at the top edge of the bottom panel, next
            // to the plot.
            freezeBrush.StartPoint = new Point(0, 1);
            freezeBrush.EndPoint = new Point(0, 0);
            _chart.BottomPanel.Background = freezeBrush;

            freezeBrush.Freeze();
        }

        void SetVerticalAxis()
        {
            // This does nothing until the chart exists and a graph is selected.
            if (_chart == null || SelectedGraph == null)
                return;

            // The axis is chosen by matching the selected graph's base unit and current unit.
            var axisView = axes.FirstOrDefault(a => MatchesUnits(a, SelectedGraph.View.ViewBaseUnit, SelectedGraph.View.Unit));
            if (axisView == null)
                return;

            NumericAxis axis = axisView.Axis;

            // Tick visibility is updated only for a loaded chart and a visible graph. The colours
            // below are applied either way.
            if (_chart.IsLoaded && SelectedGraph.Visible)
                UpdateVerticalTicksVisible(axisView);

            // The axis and its title take the selected graph's line brush, which ties the axis
            // visually to that graph.
            axis.Foreground = SelectedGraph.LineBrush;
            axisView.Title.Foreground = axis.Foreground;
        }
    }
}
