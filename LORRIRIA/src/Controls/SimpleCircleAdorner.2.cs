/*
 * Adorner that draws a small translucent green circle with a navy outline centred on each of the
 * four corners of the element it adorns.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace LORRIRIA.Controls
{
	public class SimpleCircleAdorner : Adorner
	{
		public SimpleCircleAdorner(UIElement adornedElement)
			: base(adornedElement)
		{
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			// The rectangle starts at the origin with the element's rendered size, since the
			// adorner draws in the element's coordinates.
			var renderRect = new Rect(AdornedElement.RenderSize);

			var brush = new SolidColorBrush(Colors.Green);
			brush.Opacity = .2;

			var pen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);

			// Circles are centred on the corners, so each extends 5 units beyond the element's
			// edges.
			double radius = 5;

			drawingContext.DrawEllipse(brush, pen, renderRect.TopLeft, radius, radius);
			drawingContext.DrawEllipse(brush, pen, renderRect.TopRight, radius, radius);
			drawingContext.DrawEllipse(brush, pen, renderRect.BottomLeft, radius, radius);
			drawingContext.DrawEllipse(brush, pen, renderRect.BottomRight, radius, radius);
		}
	}
}
