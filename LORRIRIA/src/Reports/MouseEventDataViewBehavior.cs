using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Adorner that is used to show a red box in the corners of a control.
    /// </summary>
    internal sealed class MouseEventDataViewBehavior : Adorner
    {
        public MouseEventDataViewBehavior(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        /// <summary>
        /// Corners are 5 by 5 squares placed from the current actual size, so a width of 100 puts
        /// the right squares at x 95. Below 5 they overlap.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Top left corner
            drawingContext.DrawRectangle(Brushes.Red, null, new Rect(0, 0, 5, 5));

            // Bottom Left corner
            drawingContext.DrawRectangle(Brushes.Red, null, new Rect(0, this.ActualHeight - 5, 5, 5));

            // Top right corner
            drawingContext.DrawRectangle(Brushes.Red, null, new Rect(this.ActualWidth - 5, 0, 5, 5));

            // Bottom right corner
            drawingContext.DrawRectangle(Brushes.Red, null, new Rect(this.ActualWidth - 5, this.ActualHeight - 5, 5, 5));
        }
    }
}
