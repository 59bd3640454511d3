/*
 * Wraps a database Directory as a tree node and mirrors its child directories as child
 * view-models. Children are built on first read: the Directory is refreshed through
 * DatabaseManager when it can load children, and each child is wrapped by the subclass's
 * CreateViewModelChild. After that, the node follows the Directory's AssociationChanged events on
 * the UI dispatcher. Creating, renaming and moving folders are passed to DatabaseManager, and the
 * child collection is changed only in the association handler. Permissions come from the trial
 * state in Secure and the directory's read-only flag, and the node also supplies a preview image
 * and name for drag operations.
 */
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using ObdaLio.Helpers;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace LORRIRIA.DirectoryClasses
{
    /// <summary>
    /// DirectoryViewModel class used for database (i.e. admin directories)
    /// </summary>
    public abstract class DBDirectoryViewModel : DirectoryViewModel, IDragPreviewImage
    {
        #region Fields
        /// <summary>
        /// Stays null until Children is first read; a null value here means the children have not
        /// been loaded yet.
        /// </summary>
        protected ObservableCollection<DirectoryViewModel> _children;
        protected Directory _directory;
        private CommandViewModel _AddFolderCommand;
        #endregion //Fields

        /// <summary>
        /// Subclasses pick the concrete child type. It is called for each existing child at load
        /// and for each child added later.
        /// </summary>
        protected abstract DBDirectoryViewModel CreateViewModelChild(Directory child);

        #region Constructors
        public DBDirectoryViewModel(Directory directory, DirectoryViewModel parent)
            : base(parent)
        {
            _directory = directory;
        }
        #endregion // Constructors

        #region AddFolderCommand
        /// <summary>
        /// Adds folder to current directory
        /// </summary>
        public CommandViewModel AddFolderCommand
        {
            get { return _AddFolderCommand; }
            set
            {
                // Reassigning the same command raises no PropertyChanged.
                if (value == _AddFolderCommand)
                    return;

                _AddFolderCommand = value;
                OnPropertyChanged("AddFolderCommand");
            }
        }
        #endregion // AddFolderCommand

        /// <summary>
        /// Initializes the Commands for a <see cref="DirectoryViewModel"/>
        /// </summary>
        protected override void InitializeCommandsInternal()
        {
            base.InitializeCommandsInternal();

            // Creates a folder under this directory, named with the localized NewFolder text, then
            // deselects this node. The command is enabled only while CanAddFolder holds.
            AddFolderCommand = new CommandViewModel(new RelayCommand(obj => { DatabaseManager.CreateFolder(_directory, LORRIRIA.Properties.Resources.NewFolder); this.IsSelected = false; }, obj => CanAddFolder), LORRIRIA.Properties.Resources.NewFolder);
            LocalizationHelpers.BindLocalizedStringToObject(AddFolderCommand, nameof(LORRIRIA.Properties.Resources.NewFolder), nameof(AddFolderCommand.Name));
            // Index 0 puts this command ahead of the menu items added by the base class.
            _menuItems.Insert(0, AddFolderCommand);
        }

        /// <summary>
        /// Gets the <see cref="LORRIRIA.Database.Directory"/>.
        /// </summary>
        public Directory Directory
        {
            get { return _directory; }
        }

        /// <summary>
        /// Gets/sets the name of this directory.
        /// </summary>
        public override string Name
        {
            get { return _directory.Name; }
            set
            {
                if (_directory.Name != value)
                {
                    _directory.Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Forwards name changes of the underlying directory.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _directory_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This handler is attached only when Children is first read, so earlier name changes
            // on the Directory are not forwarded.
            if (e.PropertyName == "Name")
                OnPropertyChanged("Name");
        }
        
        void Children_AssociationChanged(object sender, CollectionChangeEventArgs e)
        {
            // Captured before BeginInvoke because the queued action always runs on the UI thread.
            // The flag is true only when the raising thread has its own dispatcher.
            var originatedFromUiThread = System.Windows.Threading.Dispatcher.FromThread(Thread.CurrentThread) != null;
            // Runs asynchronously, so _children briefly lags behind the Directory's own child
            // list.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (e.Action)
                {
                    case CollectionChangeAction.Add:
                        var added = CreateViewModelChild(e.Element as Directory);
                        _children.Add(added);
                        this.IsExpanded = true;

                        // Only changes raised from a thread with a dispatcher select the new
                        // child.
                        if (originatedFromUiThread)
                            added.IsSelected = true;
                        break;
                    case CollectionChangeAction.Remove:
                        // Children are matched by reference to the removed Directory. First throws
                        // if no child wraps that element.
                        var removed = _children.OfType<DBDirectoryViewModel>().First(a => a._directory == e.Element);
                        _children.Remove(removed);
                        break;
                    // A refresh is ignored and the existing children are not rebuilt.
                    case CollectionChangeAction.Refresh:
                        break;
                }
            }));
        }

        /// <summary>
        /// Gets the children Directories for this <see cref="Directory"/>.
        /// </summary>
        public override ReadOnlyObservableCollection<DirectoryViewModel> Children
        {
            get
            {
                if (_children == null)
                {
                    // This runs only on the first read, together with the loading below.
                    if (_directory.CanLoadChildren())
                        DatabaseManager.RefreshDir(_directory);

                    _children = new ObservableCollection<DirectoryViewModel>(
                        (from val in _directory.Children select CreateViewModelChild(val)).ToList());

                    // Both handlers are attached exactly once, when _children is built, and
                    // nothing in this class detaches them.
                    _directory.Children.AssociationChanged += new CollectionChangeEventHandler(Children_AssociationChanged);
                    _directory.PropertyChanged += _directory_PropertyChanged;
                }

                // A new read-only wrapper is returned on each read, but it views the same
                // underlying collection.
                return new ReadOnlyObservableCollection<DirectoryViewModel>(_children);
            }
        }

        /// <summary>
        /// Completes the renaming process for the <see cref="DirectoryViewModel"/>.
        /// </summary>
        protected override void CompleteNameEdit()
        {
            // The Name setter only assigns _directory.Name. The rename itself goes through
            // DatabaseManager here, once editing completes.
            DatabaseManager.RenameFolder(_directory, Name);
        }

        /// <summary>
        /// Gets if this <see cref="DirectoryViewModel"/> is the RecycleBin
        /// </summary>
        public virtual bool IsRecycleBin
        {
            get { return false; }
        }

        /// <summary>
        /// Gets if this <see cref="DirectoryViewModel"/> is the Root
        /// </summary>
        public virtual bool IsRoot
        {
            get { return false; }
        }

        /// <summary>
        /// Gets if a folder can be added to this <see cref="DirectoryViewModel"/>.
        /// </summary>
        public virtual bool CanAddFolder
        {
            // Depends only on the trial state, so a read-only directory can still offer New
            // Folder.
            get { return !Secure.IsTrialExpired; }
        }

        /// <summary>
        /// Gets if a folder can be deleted to this <see cref="DirectoryViewModel"/>.
        /// </summary>
        public virtual bool CanDeleteFolder
        {
            // A read-only directory gives false whatever the trial state. A writable one gives
            // true until the trial expires.
            get { return !_directory.IsReadOnly ? !Secure.IsTrialExpired : false; }
        }

        #region PreviewImage
        /// <summary>
        /// Static, so every node shares one icon, built once from the label's logo path at size
        /// 256.
        /// </summary>
        static ImageSource _previewImage;
        public ImageSource PreviewImage
        {
            get
            {
                if (_previewImage == null)
                    _previewImage = Helpers.GetAutoSizeIcon(new Uri(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.LogoSourcePath), UriKind.Absolute), 256);

                return _previewImage;
            }
        }
        #endregion //PreviewImage

        #region PreviewName

        public string PreviewName
        {
            get { return this.Name; }
        }
        #endregion //PreviewName

        /// <summary>
        /// Gets the MainWindow instance
        /// </summary>
        public MainWindow MainWindowRef
        {
            get { return Application.Current.MainWindow as MainWindow; }
        }

        public override bool IsReadOnly
        {
            // A missing directory is treated as read-only.
            get { return _directory != null ? _directory.IsReadOnly : true; }
        }

        public override void CopyFoldersHere(System.Collections.Generic.IEnumerable<DirectoryViewModel> folders)
        {
            foreach (var childFolder in folders)
            {
                // The cast requires every passed folder to be a DBDirectoryViewModel; any other
                // kind throws InvalidCastException. Each folder is passed to
                // DatabaseManager.MoveFolder with this directory as the destination, one at a
                // time.
                Directory childFolderDirectory = ((DBDirectoryViewModel)childFolder).Directory;
                Directory destinationFolderDirectory = this._directory;
                DatabaseManager.MoveFolder(childFolderDirectory, destinationFolderDirectory);
            }
        }
    }
}
