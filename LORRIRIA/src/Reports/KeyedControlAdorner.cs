using System.Windows;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// A <see cref="ControlAdorner"/> that carries the value it belongs to.
    /// </summary>
    internal sealed class KeyedControlAdorner : ControlAdorner
    {
        /// <summary>
        /// Only stored here; setting it changes neither the child nor the layout.
        /// </summary>
        private DBox _key;

        public KeyedControlAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        /// <summary>
        /// Gets or sets the value this adorner belongs to.
        /// </summary>
        public DBox Key
        {
            get { return _key; }
            set { _key = value; }
        }
    }
}
