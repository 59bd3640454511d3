namespace LORRIRIA.Controls
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Reports a zero desired size so its content never pushes the parent larger, while still
    /// measuring the child within the last arranged size.
    /// </summary>
    public class RestrictDesiredSizeDecorator : Decorator
    {
        private Size lastArrangeSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

        /// <summary>
        /// Returning zero means the parent sizes this decorator only from the space it is given.
        /// </summary>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            // Reduce remaining space to what went to last arrange
            base.MeasureOverride(new Size(Math.Min(this.lastArrangeSize.Width, constraint.Width),
                Math.Min(this.lastArrangeSize.Height, constraint.Height)));
            // Don't need this at all
            return new Size(0, 0);
        }

        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeSize)
        {
            // If the ActualSize changes, store new value and do a measure pass to account for the new size
            if (this.lastArrangeSize != arrangeSize)
            {
                this.lastArrangeSize = arrangeSize;
                base.MeasureOverride(arrangeSize);
            }

            return base.ArrangeOverride(arrangeSize);
        }
    }
}
