/*
 * Holds the shared state and behaviour for one node in the folder tree: selection, expansion,
 * renaming, icon, indentation and copy/drop rules. Each node keeps a reference to its parent, and
 * expansion, indentation and ancestor checks all work by walking up that chain. Subclasses supply
 * the actual copy operations, the icon location and what happens when a rename finishes.
 * Context-menu commands are built lazily through InitializeCommands, which guards against being
 * run twice.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Docking;
using ObdaLio.Helpers;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Security;

namespace LORRIRIA.DirectoryClasses;

[DebuggerDisplay("DirectoryViewModel: {Name}")]
public abstract class DirectoryViewModel : ViewModelCBBase, IAcceptDragPreviews
{
    protected const int ICON_OFFSET = 6;

    private DirectoryViewModel _parent;

    private bool _initialized;

    private bool _isSelected;

    private bool _isExpanded;

    private string _Name;

    private bool _isInEditMode;

    private ImageSource _cachedIcon;

    /// <summary>
    /// Each read returns a new read-only wrapper over the same underlying list, so changes made
    /// through _menuItems still show through it.
    /// </summary>
    public ReadOnlyObservableCollection<CommandViewModel> MenuItems => new ReadOnlyObservableCollection<CommandViewModel>(_menuItems);

    protected ObservableCollection<CommandViewModel> _menuItems = new ObservableCollection<CommandViewModel>();

    public bool IsSelected
    {
        get
        {
            return _isSelected;
        }
        set
        {
            if (_isSelected != value)
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }

    public bool IsExpanded
    {
        get
        {
            return _isExpanded;
        }
        set
        {
            if (value != _isExpanded)
            {
                _isExpanded = value;
                // Expanding a node also expands its parent, which in turn expands its own parent,
                // so every ancestor opens up to the root. Collapsing leaves the ancestors
                // unchanged.
                if (_isExpanded && _parent != null)
                {
                    _parent.IsExpanded = true;
                }
                OnPropertyChanged("IsExpanded");
            }
        }
    }

    /// <summary>
    /// The base node has no children, so this returns a new empty collection on every read.
    /// </summary>
    public virtual ReadOnlyObservableCollection<DirectoryViewModel> Children => new ReadOnlyObservableCollection<DirectoryViewModel>(new ObservableCollection<DirectoryViewModel>());

    public virtual string Name
    {
        get
        {
            return _Name;
        }
        set
        {
            if (value != _Name)
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }
    }

    public bool IsInEditMode
    {
        get
        {
            return _isInEditMode;
        }
        set
        {
            if (value != _isInEditMode)
            {
                _isInEditMode = value;
                // The hook runs only on the change from true to false, so entering edit mode does
                // not save anything.
                if (!_isInEditMode)
                {
                    CompleteNameEdit();
                }
                OnPropertyChanged("IsInEditMode");
            }
        }
    }

    protected virtual void CompleteNameEdit()
    {
    }

    public virtual ImageSource Icon
    {
        get
        {
            // The image is built once and cached, so any later change to IconURI is not picked up.
            if (_cachedIcon == null)
            {
                Uri iconURI = IconURI;
                // Resources ending in "LPT.ico" are loaded through the auto-size helper at size
                // 16. Every other resource is loaded directly as a bitmap frame.
                if (iconURI.AbsolutePath.EndsWith("LPT.ico"))
                {
                    _cachedIcon = Helpers.GetAutoSizeIcon(iconURI, 16);
                }
                else
                {
                    _cachedIcon = BitmapFrame.Create(iconURI);
                }
            }
            return _cachedIcon;
        }
    }

    protected virtual Uri IconURI => new Uri("/MT;component/Resources/Images/Folder.png", UriKind.Absolute);

    public virtual bool CanRenameFolder => false;

    public virtual int Offset
    {
        get
        {
            if (_parent == null)
            {
                return 0;
            }
            // The indent grows by 6 for each ancestor. For example, the root is 0, its child is 6
            // and a grandchild is 12.
            return _parent.Offset + 6;
        }
    }

    public virtual bool IsReadOnly => false;

    public DirectoryViewModel(DirectoryViewModel parent)
    {
        _parent = parent;
    }

    public virtual void CopyFolderHere(DirectoryViewModel folder)
    {
        // Wraps the single item in a one-element array so that the batch method subclasses
        // implement does the work.
        CopyFoldersHere(new DirectoryViewModel[1] { folder });
    }

    public virtual void CopyObjectHere(object o)
    {
        CopyObjectsHere(new object[1] { o });
    }

    public abstract void CopyFoldersHere(IEnumerable<DirectoryViewModel> folder);

    public abstract void CopyObjectsHere(IEnumerable<object> o);

    /// <summary>
    /// Decides whether the given folder may be dropped onto this node.
    /// </summary>
    public virtual bool CanCopyHere(DirectoryViewModel folder)
    {
        if (folder.IsReadOnly)
        {
            return false;
        }
        // Rejects the drop when the folder is already a direct child of this node, when it is this
        // node itself, or when it is an ancestor of this node. The last case would create a cycle:
        // dropping A onto its descendant A/B gives B.HasParent(A) == true, so the result is false.
        if (folder._parent == this)
        {
            return false;
        }
        if (this == folder)
        {
            return false;
        }
        return !HasParent(folder);
    }

    public virtual bool CanCopyHere(object o)
    {
        // By default no plain object can be dropped here. Subclasses opt in by overriding this.
        return false;
    }

    /// <summary>
    /// Walks up the parent chain recursively and returns true as soon as the given node is found.
    /// It returns false on reaching the root.
    /// </summary>
    protected bool HasParent(DirectoryViewModel parent)
    {
        if (_parent == null)
        {
            return false;
        }
        if (_parent == parent)
        {
            return true;
        }
        return _parent.HasParent(parent);
    }

    public virtual string PreviewText => string.Format(LORRIRIA.Properties.Resources.MoveToFolderPreviewTextFormat, Name);

    internal virtual void InitializeCommands()
    {
        if (!_initialized)
        {
            // The flag is set only after the build succeeds, so repeated calls do not add
            // duplicate menu items.
            InitializeCommandsInternal();
            _initialized = true;
        }
    }

    protected virtual void InitializeCommandsInternal()
    {
        // Rename menu entry. Running it switches the node into edit mode, and it is enabled only
        // when the node is not read-only.
        CommandViewModel commandViewModel = new CommandViewModel(new RelayCommand(delegate
        {
            IsInEditMode = true;
        }, (object nullObj2) => !IsReadOnly), LORRIRIA.Properties.Resources.RenameFolder);
        LocalizationHelpers.BindLocalizedStringToObject(commandViewModel, "DisplayName", "Name");
        _menuItems.Add(commandViewModel);
    }

    protected override void InitializeCommandBindings()
    {
    }
}
