/*
 * Base view model for one node in a folder tree, holding its parent link and its selection,
 * expansion, rename-edit and cached-icon state, and raising a property-change notification when
 * each changes. The parent link drives upward expansion, indentation offset and the ancestry
 * checks that decide whether a folder may be copied here. Subclasses supply the copy operations,
 * children and icon URI, and may add context-menu commands. The base rename command joins
 * _menuItems only when InitializeCommands runs.
 */
using System;
using System.Windows.Media;
using LORRIRIA.Helper_Classes;
using System.Collections.ObjectModel;
using ObdaLio.Helpers;
using LORRIRIA.Properties;
using System.IO;
using System.Windows.Media.Imaging;

namespace LORRIRIA.DirectoryClasses
{
    [System.Diagnostics.DebuggerDisplay("DirectoryViewModel: {Name}")]
    public abstract class DirectoryViewModel : ViewModelCBBase, IAcceptDragPreviews
    {
        /// <summary>
        /// Indentation step per tree level: Offset adds it once per ancestor, so a node two levels
        /// below the root gets 12.
        /// </summary>
        protected const int ICON_OFFSET = 6;
        /// <summary>
        /// Null for a root node. Offset, HasParent, CanCopyHere and upward expansion all walk this
        /// link.
        /// </summary>
        private DirectoryViewModel _parent;
        private bool _initialized = false;

        private bool _isSelected;
        private bool _isExpanded;
        private string _Name;
        private bool _isInEditMode;
        /// <summary>
        /// Filled by Icon on its first read and reused afterwards, so IconURI is not read again.
        /// </summary>
        private ImageSource _cachedIcon = null;

        protected ObservableCollection<CommandViewModel> _menuItems = new ObservableCollection<CommandViewModel>();

        public DirectoryViewModel(DirectoryViewModel parent)
        {
            _parent = parent;
        }

        public ReadOnlyObservableCollection<CommandViewModel> MenuItems
        {
            get
            {
                // A new read-only wrapper is built on each read over the live _menuItems
                // collection.
                return new ReadOnlyObservableCollection<CommandViewModel>(_menuItems);
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value == _isExpanded)
                    return;

                _isExpanded = value;
                // Expand all the way up to the root.
                if (_isExpanded && _parent != null)
                {
                    // The parent's setter returns early when it is already expanded, so the upward
                    // walk stops at the first expanded ancestor.
                    _parent.IsExpanded = true;
                }

                OnPropertyChanged("IsExpanded");
            }
        }

        public virtual ReadOnlyObservableCollection<DirectoryViewModel> Children
        {
            // The base getter throws; subclasses shown in a tree must override Children.
            get { throw new NotImplementedException(); }
        }

        public virtual string Name
        {
            get{ return _Name; }
            set
            {
                if (value == _Name)
                    return;
                _Name = value;

                OnPropertyChanged("Name");
            }            
        }

        public abstract void CopyFoldersHere(System.Collections.Generic.IEnumerable<DirectoryViewModel> folder);
        public abstract void CopyObjectsHere(System.Collections.Generic.IEnumerable<object> o);

        
        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                if (value != _isInEditMode)
                {
                    _isInEditMode = value;

                    if (_isInEditMode == false)
                    {
                        // Just became not editable
                        CompleteNameEdit();
                    }

                    // Raised only after CompleteNameEdit has run when edit mode ends.
                    OnPropertyChanged("IsInEditMode");
                }
            }
        }

        

        /// <summary>
        /// Hook called when IsInEditMode goes from true to false. The base does nothing.
        /// </summary>
        protected virtual void CompleteNameEdit()
        {
            
        }

        /// <summary>
        /// Gets the icon for rednering, will autosize on 16x16 for non-frame based icons.
        /// </summary>
        public virtual ImageSource Icon
        {
            get
            {
                if (_cachedIcon == null)
                {
                    Uri uri = IconURI;
                    // ".xaml" icons go through the auto-size helper at 16 pixels; other images
                    // load as a bitmap frame.
                    if (uri.AbsolutePath.EndsWith(".xaml"))
                    {
                        _cachedIcon = Helpers.GetAutoSizeIcon(uri, 16);
                    }
                    else
                    {
                        _cachedIcon = BitmapFrame.Create(uri);
                    }
                }
                return _cachedIcon;
            }
        }

        protected virtual Uri IconURI
        {
            get
            {
                return new Uri("/Utility_Assets/Icons/FolderSingle.xaml", UriKind.Absolute);
            }
        }

        public virtual bool CanRenameFolder
        {
            get
            {
                return false;
            }
        }
        public virtual int Offset
        {
            get
            {
                // Roots sit at offset zero, and each level below adds ICON_OFFSET through the
                // recursion.
                if (_parent == null)
                    return 0;
                return _parent.Offset + ICON_OFFSET;
            }
        }

        /// <summary>
        /// Determines if the directory contents can be edited
        /// </summary>
        public virtual bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public virtual void CopyFolderHere(DirectoryViewModel folder)
        {
            // Wraps the single folder in an array so subclasses implement only the batch copy.
            this.CopyFoldersHere(new DirectoryViewModel[] { folder });
        }

        public virtual void CopyObjectHere(object o)
        {
            this.CopyObjectsHere(new object[] { o });
        }

        public virtual bool CanCopyHere(DirectoryViewModel folder)
        {
            // Refuses when the dragged folder reports itself read-only.
            if (folder.IsReadOnly)
                return false;
            // Do not copy to current parent
            DirectoryViewModel parent = folder._parent;
            // Copying a folder into its current parent is refused.
            if (parent == this)
                return false;

            // This is a trap to see if drag and drop is working in such a way that we do not want
            // to make copies.
            if (this == folder)
                return false;
            
            // Refuses when the dragged folder is an ancestor of this node, since that would place
            // a folder inside itself.
            if (HasParent(folder))
                return false;
            return true;
        }

        public virtual bool CanCopyHere(object o)
        {
            // The base accepts no non-folder objects.
            return false;
        }

        /// <summary>
        /// Returns true if the given node is anywhere in this node's ancestor chain; a root returns
        /// false.
        /// </summary>
        protected bool HasParent(DirectoryViewModel parent)
        {
            if (_parent == null)
                return false;
            if (_parent == parent)
                return true;
            return _parent.HasParent(parent);
        }

        public virtual string PreviewText
        {
            get
            {
                string name = this.Name;
                // Inserts this node's name into the resource format for the drag preview.
                return string.Format(Resources.MoveToFolderPreviewTextFormat, name);
            }
        }

        internal virtual void InitializeCommands()
        {
            if (_initialized)
                return;
            InitializeCommandsInternal();
            // The flag is set only after the call returns, so if it throws, the next call tries
            // again.
            _initialized = true;
        }

        protected virtual void InitializeCommandsInternal()
        {
            CommandViewModel cmdRename = new CommandViewModel(
               new RelayCommand((object nullObj) =>
               {
                   IsInEditMode = true;
               },
            (object nullObj) =>
            {
                // Can-execute re-reads IsReadOnly on each query.
                return !IsReadOnly;
            }), Properties.Resources.RenameFolder);

            // Binds the command's Name to the RenameFolder resource key, beyond the initial text
            // passed to the constructor.
            LocalizationHelpers.BindLocalizedStringToObject(cmdRename, nameof(Properties.Resources.RenameFolder), "Name");
            _menuItems.Add(cmdRename);
        }

        protected override void InitializeCommandBindings()
        {
        }
    }
}
