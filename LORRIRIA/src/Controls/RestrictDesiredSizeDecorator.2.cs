/*
 * Decorator that reports a zero desired size, so its child never makes the parent grow, while
 * still measuring the child within the space last arranged for it.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Controls
{
    public class RestrictDesiredSizeDecorator : Decorator
    {
        /// <summary>
        /// Starts infinite, so the first measure is limited only by the parent's constraint.
        /// </summary>
        private Size lastArrangeSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

        protected override Size MeasureOverride(Size constraint)
        {
            base.MeasureOverride(new Size(
                System.Math.Min(lastArrangeSize.Width, constraint.Width),
                System.Math.Min(lastArrangeSize.Height, constraint.Height)));

            // An empty Size reports 0 by 0 to the parent whatever the child wants.
            return new Size();
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // When the arranged size changes, the child is remeasured at that size before
            // arranging.
            if (lastArrangeSize != arrangeSize)
            {
                lastArrangeSize = arrangeSize;
                base.MeasureOverride(arrangeSize);
            }

            return base.ArrangeOverride(arrangeSize);
        }
    }
}
