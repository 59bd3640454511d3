/*
 * Holds the bindable state of one command entry: the command to run, its display name, an optional
 * 16-pixel icon, visibility, checked state, a parameter and nested child entries, so entries can
 * form a tree. Every constructor funnels into the one taking a visibility flag, which sets
 * command, name and visibility; the richer constructors then add an icon, children or a parameter.
 * Each setter returns early when the new value equals the old one and otherwise raises a change
 * notice through the base class, so bindings update only on real changes.
 */
using MTCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VelleNix.Helpers;

namespace LORRIRIA.Helper_Classes
{
    public partial class CommandViewModel : NotifyPropertyChangedBase
    {
        private ICommand _Command;
        private string _Name;
        private Image _image;
        private string _imageSource;
        private bool _isChecked;
        private bool _IsVisible = true;
        /// <summary>
        /// Starts as an empty collection so a freshly built entry exposes an empty ChildCommands
        /// rather than null; the children constructor replaces it.
        /// </summary>
        private ObservableCollection<CommandViewModel> _ChildCommands = new ObservableCollection<CommandViewModel>();
        private object _Parameter;

        public CommandViewModel(ICommand command, string name, string imageSource)
            : this(command, name)
        {
            ImageSource = imageSource;
        }

        public CommandViewModel(ICommand command, string name, IEnumerable<CommandViewModel> children)
            : this(command, name)
        {
            // Copies the given sequence into a new collection, so later changes to the source
            // sequence are not seen here; a null children argument makes the collection
            // constructor throw.
            _ChildCommands = new ObservableCollection<CommandViewModel>(children);
        }

        public CommandViewModel(ICommand command, string name, object parameter)
            : this(command, name)
        {
            Parameter = parameter;
        }

        public CommandViewModel(ICommand command, string name)
            : this(command, name, true)
        {
        }

        public CommandViewModel(ICommand command, string name, bool isVisible)
        {
            Command = command;
            Name = name;
            IsVisible = isVisible;
        }

        #region Properites

        public ICommand Command
        {
            get => _Command;
            set
            {
                if (value == _Command) return;
                _Command = value;
                OnPropertyChanged("Command");
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (value == _Name) return;
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Has no setter; it changes only when ImageSource is assigned, which builds a new Image.
        /// </summary>
        public Image Image
        {
            get
            {
                return _image;
            }
        }

        public string ImageSource
        {
            get
            {
                return _imageSource;
            }
            set
            {
                // The value must not be null, since Equals is called on it; assigning the same
                // path again keeps the existing Image.
                if (value.Equals(_imageSource)) return;
                _imageSource = value;
                // The path must be an absolute URI, otherwise the Uri constructor throws before
                // the new Image is built.
                _image = new Image
                {
                    Height = 16,
                    Width = 16,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Source = BitmapFrame.Create(new Uri(_imageSource, UriKind.Absolute))
                };
                // Notifies for Image, the property an icon binding reads.
                OnPropertyChanged("Image");
            }
        }

        public bool IsVisible
        {
            get
            {
                return _IsVisible;
            }
            set
            {
                if (value == _IsVisible) return;
                _IsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (value == _isChecked) return;
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public virtual ObservableCollection<CommandViewModel> ChildCommands
        {
            get
            {
                return _ChildCommands;
            }
            set
            {
                if (value == _ChildCommands) return;
                _ChildCommands = value;
                OnPropertyChanged("ChildCommands");
            }
        }

        public object Parameter
        {
            get
            {
                return _Parameter;
            }
            set
            {
                // Object == compares references, so assigning an equal but separately boxed value,
                // such as a second boxed 5, still counts as a change and raises the notice.
                if (value == _Parameter) return;
                _Parameter = value;
                OnPropertyChanged("Parameter");
            }
        }

        #endregion Properites
    }
}
