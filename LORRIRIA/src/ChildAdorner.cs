/*
 * Hosts a single Control as the adorner's only visual child. The control is measured at its
 * desired size and arranged starting 20 units below the adorned element's top-left corner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace LORRIRIA
{
    internal class ChildAdorner : Adorner
    {
        private Control child;

        public ChildAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return child;
        }

        public Control Child
        {
            get
            {
                return child;
            }
            set
            {
                // The old control is detached from the visual tree before the new one is attached,
                // because a visual can have only one parent.
                if (child != null)
                {
                    RemoveVisualChild(child);
                }

                child = value;
                if (child != null)
                {
                    AddVisualChild(child);
                }
            }
        }

        protected override Size MeasureOverride(System.Windows.Size constraint)
        {
            // Child must be set before layout runs, because measuring and arranging call it
            // directly.
            child.Measure(constraint);
            return child.DesiredSize;
        }

        protected override Size ArrangeOverride(System.Windows.Size finalSize)
        {
            // The 20-unit vertical offset places the hosted control below the top edge of the
            // adorned element. Width and height come from finalSize.
            child.Arrange(new Rect(new Point(0.0, 20), finalSize));
            return new Size(child.ActualWidth, child.ActualHeight);
        }
    }
}
