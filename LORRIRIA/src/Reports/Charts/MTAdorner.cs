/*
 * Hosts one control on the adorner layer. Setting Child registers it as the adorner's visual
 * child. The layout overrides measure it at the given constraint and arrange it 20 units below the
 * top of the adorned element.
 */
using System.Security.Permissions;
using System.Windows;
using System.Windows.Media;

namespace LORRIRIA.Reports.Charts
{
    /// <summary>
    /// An adorner that hosts a single control.
    /// </summary>
    internal class MTAdorner : System.Windows.Documents.Adorner
    {
        private System.Windows.Controls.Control _child;

        public MTAdorner(UIElement adornedElement) : base(adornedElement)
        {
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0)
                throw new System.ArgumentOutOfRangeException();

            return _child;
        }

        /// <summary>
        /// A control to place on top of this UI Element
        /// </summary>
        public System.Windows.Controls.Control Child
        {
            get
            {
                return _child;
            }
            // The previous control is removed from the visual tree before the new one is added, so
            // no control is parented here twice; assigning null just clears the slot.
            set
            {
                if (_child != null)
                {
                    RemoveVisualChild(_child);
                }
                _child = value;
                if (_child != null)
                {
                    AddVisualChild(_child);
                }
            }
        }

        /// <summary>
        /// Child must be set before layout runs, since both overrides call into it.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            _child.Measure(constraint);
            return _child.DesiredSize;
        }
        /// <summary>
        /// The child gets the full final size but is shifted down by 20, and the adorner reports
        /// the child's actual size rather than finalSize.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            _child.Arrange(new Rect(new Point(0, 20), finalSize));
            return new Size(_child.ActualWidth, _child.ActualHeight);
        }
    }
}
