/*
 * Supplies the style chooser for graph command items and several viewport constraints. The
 * plotting library hands each constraint the old and the proposed visible rectangle, and the
 * constraint returns the rectangle to show. The constraints clamp or freeze the vertical range,
 * enforce minimum zoom sizes (one of them read from a dataset normaliser), or pin the right edge
 * just past the newest sample time of the graph's children.
 */
using VelleNix.Units;
using VelleNix.Units.Pressures;
using VelleNix.Units.Temperatures;
using LORRIRIA.Dialogs;
using LORRIRIA.Dialogs.AdvancedGraphProperties;
using LORRIRIA.Dialogs.ManageGraphChannels;
using LORRIRIA.Dialogs.ManageGraphLines;
using LORRIRIA.Dialogs.NullDataPointsDialog;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Helper_Classes.ColorGenerator;
using LORRIRIA.Helper_Classes.Printing;
using LORRIRIA.Metrics;
using LORRIRIA.Monitor.Dashboard;
using LORRIRIA.PacketEngine.dataReceivedEventArgs;
using LORRIRIA.PacketEngine.PacketDefinitions;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.ViewportConstraints;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Graph
{
    public partial class MTGraph : MTReport
    {
		/// <summary>
		/// Commands whose parameter is a ValueLine or a TimeMarkerCollection get their own resource
		/// styles; everything else, including items that are not CommandViewModel instances, gets
		/// CommandStyle.
		/// </summary>
		private sealed class CommandStyleSelector : StyleSelector
		{
			public override Style SelectStyle(object item, DependencyObject container)
			{
				CommandViewModel command = item as CommandViewModel;
				if (command != null)
				{
					if (command.Parameter is ValueLine)
						return (Style)Application.Current.Resources["ValueLineCommandStyle"];
					if (command.Parameter is TimeMarkerCollection)
						return (Style)Application.Current.Resources["TimeMarkerCommandStyle"];
				}
				return (Style)Application.Current.Resources["CommandStyle"];
			}
		}

		/// <summary>
		/// Copies the old bottom and height into the proposal, so panning and zooming can only move
		/// the view horizontally.
		/// </summary>
		public class LockVerticalRestriction : ViewportConstraint
		{
			public override DataRect Apply(DataRect oldDataRect, DataRect newDataRect, Viewport2D viewport)
			{
				newDataRect.YMin = oldDataRect.YMin;

				newDataRect.Height = oldDataRect.Height;

				return newDataRect;
			}
		}

		public class MaxSizeRestrictionMT : ViewportConstraint
		{
			private long LeftBound;
			private long minWidthTicks;

			public override DataRect Apply(DataRect oldDataRect, DataRect newDataRect, Viewport2D viewport)
			{
				// Locking the left side so we can't scroll away.
				if (newDataRect.XMin < LeftBound)
				{
					newDataRect = new Rect(LeftBound, newDataRect.YMin, minWidthTicks, newDataRect.Height);
				}
				// Limiting how far the view can scroll past the min and max y-values
				if (newDataRect.YMin > 1.5)
					newDataRect.YMin = 1.5;
				// Setting YMin to -0.5 minus the height puts the top edge at -0.5, so the view
				// cannot drop entirely below that value.
				if (newDataRect.YMax < -0.5)
					newDataRect.YMin = -0.5 - newDataRect.Height;
				return newDataRect;
			}
		}

		public class MinimalSizeRestrictionMT : ViewportConstraint
		{
			private GraphDatasetNormaliser _normaliser;

			internal MinimalSizeRestrictionMT(GraphDatasetNormaliser normaliser)
			{
				_normaliser = normaliser;
			}

			/// <summary>
			/// Only the height is raised and YMin is left alone; for example, a minimum resolution
			/// of 0.01 forces a height of at least 0.5.
			/// </summary>
			public override DataRect Apply(DataRect oldDataRect, DataRect newDataRect, Viewport2D viewport)
			{
				// Preventing zooming in more than 50 times the minimum resolution
				if (newDataRect.Height < (_normaliser.GetMinResolution() * 50))
				{
					newDataRect.Height = _normaliser.GetMinResolution() * 50;
				}
				return newDataRect;
			}
		}

		public class MinimalSizeXRestriction : ViewportConstraint
		{
			private long MinTicks;

			public override DataRect Apply(DataRect oldDataRect, DataRect newDataRect, Viewport2D viewport)
			{
				// With MinTicks 10, a width of 20 is below 50, so XMin moves 25 ticks left and the
				// width becomes 50; the shift is fixed and is not half of the missing width.
				if (newDataRect.Width < MinTicks * 5)
				{
					newDataRect.Location = new Point(newDataRect.XMin - MinTicks * 2.5, newDataRect.YMin);
					newDataRect.Width = MinTicks * 5L;
				}
				return newDataRect;
			}
		}

		public class ScrollHorizontalRestriction : ViewportConstraint
		{
			private double width;			

			public override DataRect Apply(DataRect oldDataRect, DataRect newDataRect, Viewport2D viewport)
			{
				ChartPlotter plotter = null;

				if (viewport?.Plotter is DependentPlotter)
				{
					plotter = (viewport.Plotter as DependentPlotter).Plotter as ChartPlotter;
				}
				else
					plotter = viewport?.Plotter as ChartPlotter;

				// Leaves the proposal untouched unless the plotter is bound to an MTGraph that has
				// children and the plotter has a main horizontal axis.
				if (plotter == null || (plotter.DataContext as MTGraph)?.Children == null || !(plotter.DataContext as MTGraph).Children.Any() || plotter.MainHorizontalAxis == null)
				{
					return newDataRect;
				}

				// A child with no times contributes DateTime.MinValue; the latest time, in UTC
				// plus one second, is mapped to the axis coordinate that becomes the right edge.
				DateTime time = (plotter.DataContext as MTGraph).Children.Max(a => a.Time.LastOrDefault());
				time = time.ToUniversalTime();
				DateTime newDate = time.AddSeconds(1);
				double graphWidth = (plotter.MainHorizontalAxis as HorizontalAxis).ConvertToDouble(newDate.Ticks);		
						
				// The width is taken once, from the first call's old rectangle, so the view keeps
				// that width and slides to stay pinned to the newest data.
				if (this.width == 0) this.width = oldDataRect.Width;

				newDataRect.XMin = graphWidth - this.width;
				newDataRect.Width = this.width;

				return newDataRect;
			}
		}
	}
}
