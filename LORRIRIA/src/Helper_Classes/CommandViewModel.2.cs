/*
 * Describes one bindable command entry: the ICommand to run, a display name, an optional 16x16
 * icon, visibility and checked flags, a command parameter and nested child entries. Each setter
 * returns early when the new value equals the stored one. Otherwise it raises OnPropertyChanged
 * with the property's name, so bound views refresh only on real changes. Setting ImageSource also
 * builds the Image control that the read-only Image property exposes.
 */
using MTCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace LORRIRIA.Helper_Classes
{
    public partial class CommandViewModel : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Chains to the two-argument constructor, then replaces the empty default child list with
        /// a new collection copied from children. A null sequence makes the ObservableCollection
        /// constructor throw.
        /// </summary>
        public CommandViewModel(ICommand command, string name, IEnumerable<CommandViewModel> children)
            : this(command, name)
        {
            _ChildCommands = new ObservableCollection<CommandViewModel>(children);
        }

        private ICommand _Command;
        private string _Name;
        private Image _image;
        private string _imageSource;
        /// <summary>
        /// Entries start visible unless a constructor or caller sets otherwise.
        /// </summary>
        private bool _IsVisible = true;
        private bool _isChecked;
        /// <summary>
        /// Starts as an empty collection, so ChildCommands is non-null unless a caller assigns
        /// null.
        /// </summary>
        private ObservableCollection<CommandViewModel> _ChildCommands = new ObservableCollection<CommandViewModel>();
        private object _Parameter;

        public CommandViewModel(ICommand command, string name, bool isVisible)
        {
            Command = command;
            Name = name;
            IsVisible = isVisible;
        }

        public ICommand Command
        {
            get { return _Command; }
            set
            {
                if (value == _Command)
                {
                    return;
                }

                _Command = value;
                OnPropertyChanged("Command");
            }
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                if (value == _Name)
                {
                    return;
                }

                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Raises no notification of its own; it changes only together with ImageSource, whose
        /// change event is the signal to reread it.
        /// </summary>
        public Image Image
        {
            get { return _image; }
        }

        public string ImageSource
        {
            get { return _imageSource; }
            set
            {
                // The first assignment always goes through, because the stored source starts null.
                if (value.Equals(_imageSource))
                {
                    return;
                }

                _imageSource = value;
                // The string must be an absolute URI, since it is parsed with UriKind.Absolute and
                // the bitmap is created right away.
                _image = new Image
                    {
                        Height = 16,
                        Width = 16,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Source = BitmapFrame.Create(new Uri(_imageSource, UriKind.Absolute))
                    };
                OnPropertyChanged("ImageSource");
            }
        }

        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                if (value == _IsVisible)
                {
                    return;
                }

                _IsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (value == _isChecked)
                {
                    return;
                }

                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public virtual ObservableCollection<CommandViewModel> ChildCommands
        {
            get { return _ChildCommands; }
            set
            {
                if (value == _ChildCommands)
                {
                    return;
                }

                _ChildCommands = value;
                OnPropertyChanged("ChildCommands");
            }
        }

        public object Parameter
        {
            get { return _Parameter; }
            set
            {
                // Compares object references, so a value type is boxed each time it is assigned:
                // setting 5 twice raises the change event twice.
                if (value == _Parameter)
                {
                    return;
                }

                _Parameter = value;
                OnPropertyChanged("Parameter");
            }
        }
    }
}
