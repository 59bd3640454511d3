/*
 * Wraps a Directory for a WPF folder tree, exposing its name, read-only state and child folders as
 * view-model properties and routing create, rename and move actions through MTDB. Children are
 * built lazily on first access. After that, the directory's child-collection and property events
 * are mirrored into an observable list on the UI dispatcher. Subclasses supply the concrete child
 * type through CreateViewModelChild, and the drag-preview members give a shared icon plus the
 * folder name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdaLio;
using System.Collections.ObjectModel;
using LORRIRIA.Database;
using ObdaLio.Helpers;

using LORRIRIA.Helper_Classes;

using System.Windows;

using System.Threading;
using System.Windows.Threading;

using System.ComponentModel;
using System.Windows.Media;

using LORRIRIA.Security;

namespace LORRIRIA.DirectoryClasses
{
    public abstract class DBDirectoryViewModel : DirectoryViewModel, IDragPreviewImage
    {

        #region fields

        /// <summary>
        /// Null until Children is first read, and that null state is what marks the lazy load and
        /// event subscription as not yet done.
        /// </summary>
        protected ObservableCollection<DirectoryViewModel> _children;
        protected Directory _directory;

        #endregion

        /// <summary>
        /// Used for every initial child and every later add notification, so each entry in
        /// _children comes from this factory.
        /// </summary>
        protected abstract DBDirectoryViewModel CreateViewModelChild(Directory child);

        public DBDirectoryViewModel(Directory directory, DirectoryViewModel parent)
            : base(parent)
        {
            _directory = directory;
        }


        #region AddFolderCommand

        private CommandViewModel _AddFolderCommand;
        public CommandViewModel AddFolderCommand
        {
            get
            {
                return _AddFolderCommand;
            }
            set
            {
                if (value == _AddFolderCommand)
                {
                    return;
                }

                _AddFolderCommand = value;
                this.OnPropertyChanged(ch.A(-1007726257));
            }
        }

        protected override void InitializeCommandsInternal()
        {
            base.InitializeCommandsInternal();

            // Executing creates a folder under this directory with the localized default name. The
            // new child reaches _children through Children_AssociationChanged, not here, and the
            // command is enabled only while CanAddFolder holds.
            AddFolderCommand = new CommandViewModel(
                new RelayCommand(new Action<Object>(nullObj =>
                {
                    MTDB.CreateFolder(_directory, Properties.Resources.NewFolder);
                    IsSelected = false;
                }),
                    nullObj => CanAddFolder),
                Properties.Resources.NewFolder);
            LocalizationHelpers.BindLocalizedStringToObject(AddFolderCommand, ch.A(-1007726218), ch.A(-1007741955));


            // Index 0 puts this command ahead of the items added by the base initialization, which
            // runs first.
            _menuItems.Insert(0, AddFolderCommand);
        }
        #endregion


        public Directory Directory { get { return _directory; } }

        public override string Name
        {
            get
            {
                return _directory.Name;
            }
            set
            {
                if (_directory.Name == value) { return; }

                _directory.Name = value;
                OnPropertyChanged(ch.A(-1007741955));
            }
        }

        /// <summary>
        /// Forwards only the directory's name change, under the same key the Name setter raises, so
        /// bindings also see renames made directly on the directory.
        /// </summary>
        void _directory_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ch.A(-1007741955))
            {
                OnPropertyChanged(ch.A(-1007741955));
            }
        }

        void Children_AssociationChanged(object sender, CollectionChangeEventArgs e)
        {
            // Captured before marshalling, because inside the dispatched action the current thread
            // is always the UI thread.
            bool originatedFromUiThread = Dispatcher.FromThread(Thread.CurrentThread) != null;
            // BeginInvoke queues the update, so _children is changed only on the UI thread even
            // when the notification comes from another thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    switch (e.Action)
                    {
                        case CollectionChangeAction.Add:
                            {
                                DBDirectoryViewModel template = CreateViewModelChild(e.Element as Directory);
                                _children.Add(template);

                                IsExpanded = true;
                                // Only adds raised from the UI thread select the new child, so
                                // other adds expand the parent without moving the selection.
                                if (originatedFromUiThread)
                                {
                                    template.IsSelected = true;
                                }
                            }
                            break;

                        case CollectionChangeAction.Remove:
                            {
                                // Matches the wrapper by its Directory reference, and First throws
                                // if none matches.
                                DBDirectoryViewModel template = _children.OfType<DBDirectoryViewModel>().First(a => a._directory == e.Element as Directory);
                                _children.Remove(template);
                            }
                            break;
                    }
                } 
            ));
        }

        public override ReadOnlyObservableCollection<DirectoryViewModel> Children
        {
            get
            {
                if (_children == null)
                {
                    if (_directory.CanLoadChildren())
                    {
                        MTDB.RefreshDir(_directory);
                    }
                    // Handlers are attached below only on this first access, since _children is
                    // non-null afterwards.
                    _children = new ObservableCollection<DirectoryViewModel>(_directory.Children.Select(val => CreateViewModelChild(val)).ToList());

                    _directory.Children.AssociationChanged += new CollectionChangeEventHandler(Children_AssociationChanged);
                    _directory.PropertyChanged += new PropertyChangedEventHandler(_directory_PropertyChanged);
                    
                }
                // Each call returns a new read-only wrapper over the same list, so all wrappers
                // observe the same changes.
                return new ReadOnlyObservableCollection<DirectoryViewModel>(_children);
            }
        }

        protected override void CompleteNameEdit()
        {
            
                // Persists the name the Name setter already wrote into the directory.
                MTDB.RenameFolder(_directory, Name);
            
        }

        public virtual bool IsRecycleBin
        {
            get { return false; }
        }

        public virtual bool IsRoot
        {
            get { return false; }
        }

        public virtual bool CanAddFolder
        {
            get
            {
                return !Secure.IsTrialExpired;
            }
        }

        public virtual bool CanDeleteFolder
        {
            get
            {
                // A read-only directory is never deletable, and otherwise deletion is allowed
                // until the trial expires.
                if (!_directory.IsReadOnly)
                {
                    return !Secure.IsTrialExpired;
                }
                return false;
            }
        }

        /// <summary>
        /// Static, so one icon loaded at size 256 is shared by every instance of every subclass.
        /// </summary>
        static ImageSource _previewImage;
        public ImageSource PreviewImage
        {
            get
            {
                if (_previewImage == null)
                {
                    _previewImage = Helpers.GetAutoSizeIcon(new Uri(ch.A(-1007726448), UriKind.Absolute), 256);
                }
                return _previewImage;
            }
        }

        public string PreviewName
        {
            get { return Name; }
        }

        public MainWindow MainWindowRef
        {
            get { return Application.Current.MainWindow as MainWindow; }
        }

        public override bool IsReadOnly
        {
            get
            {
                if (_directory == null)
                {
                    // A view model without a directory counts as read-only.
                    return true;
                }
                return _directory.IsReadOnly;
            }
        }

        public override void CopyFoldersHere(IEnumerable<DirectoryViewModel> folders)
        {
            // Each folder's directory is moved under this one, one call per folder in enumeration
            // order.
            foreach (DBDirectoryViewModel folder in folders)
            {
                MTDB.MoveFolder(folder.Directory, _directory);
            }
        }
    }
}
