/*
 * Abstract base for chart annotation view models. It holds a line brush that raises change
 * notification and two flags fixed at construction. It also exposes a Delete command that each
 * subclass builds through InitializeDeleteCommand, while position, text, stickiness and visibility
 * are left to subclasses.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using VelleNix.Units;

using ObdaLio.Helpers;

using LORRIRIA.Reports;

namespace LORRIRIA.Reports
{
    public abstract class AnnotationViewModel : VelleNix.Helpers.NotifyPropertyChangedBase
    {
        private Brush _LineBrush = Brushes.Black;
        private ICommand _delete;
        private bool _isBoundToPoint;
        private bool _isReadOnly;

        public AnnotationViewModel(Brush lineBrush, bool boundtoPoint, bool isReadOnly)
        {
            _LineBrush = lineBrush;
            _isBoundToPoint = boundtoPoint;
            _isReadOnly = isReadOnly;
        }

        public Brush LineBrush
        {
            get => _LineBrush;
            set
            {
                // Notification is raised only when a different brush is assigned, so setting the
                // same brush again causes no refresh.
                if (value == _LineBrush)
                    return;
                _LineBrush = value;
                OnPropertyChanged(nameof(LineBrush));
            }
        }

        /// <summary>
        /// Set only by the constructor and exposed without a setter, so it never raises change
        /// notification.
        /// </summary>
        public bool IsBoundToPoint => _isBoundToPoint;

        public bool IsReadOnly => _isReadOnly;

        public abstract bool IsSticky { get; set; }

        public abstract Visibility Visibility { get; }

        public abstract Point Position { get; set; }

        public abstract Point AnnotationLocation { get; set; }

        public abstract string AnnotationText { get; set; }

        public ICommand Delete
        {
            get {
                // The command is built on first read and then reused while it is non-null, so
                // every binding gets the same instance.
                if (_delete == null)
                {
                    _delete = InitializeDeleteCommand();
                }
                return _delete;
            }
        }

        protected abstract ICommand InitializeDeleteCommand();
    }
}
