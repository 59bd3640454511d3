/*
 * Draws a small translucent green circle with a navy outline on each of the four corners of the
 * adorned element, placed using its RenderSize.
 */
namespace LORRIRIA.Controls
{
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    public class SimpleCircleAdorner : Adorner
    {
        public SimpleCircleAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var size = new Rect(this.AdornedElement.RenderSize);
            var color = new SolidColorBrush(Colors.Green);
            // The opacity applies only to the fill; the navy outline stays opaque.
            color.Opacity = 0.2;
            var pen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);
            // Each circle is centred on a corner, so it reaches 5 units outside the element, for
            // example to (-5,-5) at the top-left.
            const double r = 5;
            drawingContext.DrawEllipse(color, pen, size.TopLeft, r, r);
            drawingContext.DrawEllipse(color, pen, size.TopRight, r, r);
            drawingContext.DrawEllipse(color, pen, size.BottomLeft, r, r);
            drawingContext.DrawEllipse(color, pen, size.BottomRight, r, r);
        }
    }
}
