using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Holds a control which is offset along the y-axis.
    /// </summary>
    internal class ControlAdorner : Adorner
    {
        /// <summary>
        /// Null until Child is set; the layout overrides below assume a child is present.
        /// </summary>
        private Control _child = null;
        /// <summary>
        /// Initializes a new object of the <see cref="ControlAdorner"/> class.
        /// </summary>
        /// <param name="adornedElement">The control being adorned.</param>
        public ControlAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }
        /// <summary>
        /// Get's and index into the this element's visual children..
        /// </summary>
        /// <param name="index">The index of the child, since this is an adorner there should only be one.</param>
        /// <returns>The control represented by this adorner.</returns>
        protected override Visual GetVisualChild(int index)
        {
            switch (index)
            {
                case (0):
                    return _child;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Gets or sets the control shown by this adorner.
        /// </summary>
        public Control Child
        {
            get { return _child; }
            set
            {
                // Detach the previous control first: a visual can have only one parent, and the
                // old control would otherwise stay a child of this adorner.
                if (_child != null)
                    this.RemoveVisualChild(_child);

                _child = value;

                if (_child != null)
                    this.AddVisualChild(_child);
            }
        }

        /// <summary>
        /// Measures the size required by the adorends.
        /// </summary>
        /// <param name="availableSize">The size made available by the Adorned control.</param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Child must be set before the first layout pass; a null child throws here.
            _child.Measure(availableSize);

            return _child.DesiredSize;
        }
        /// <summary>
        /// Positions the child adorner relative to the control being adorned.
        /// </summary>
        /// <param name="finalSize">The size made available to the adorners.</param>
        /// <returns>The size that the adorners actually used.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Moves the child 20 units down but keeps the full final size, so with a final height
            // of 100 it spans y 20 to 120.
            _child.Arrange(new Rect(new Point(0, 20), finalSize));

            // Reports the child's own arranged size rather than finalSize.
            return new Size(_child.ActualWidth, _child.ActualHeight);
        }
    }
}
