/*
 * Defines the abstract base view model for one node of a folder tree. It tracks selection,
 * expansion, inline rename and a cached icon, and it offers copy and drop-target checks that
 * subclasses complete by implementing the copy methods. Nodes link only upward, through the parent
 * given to the constructor, and that chain drives ancestor expansion, indentation and the ancestry
 * checks. InitializeCommands must be called before MenuItems holds anything, and it runs the
 * overridable builder at most once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;

namespace LORRIRIA.DirectoryClasses
{
	[DebuggerDisplay("DirectoryViewModel: {Name}")]
	public abstract class DirectoryViewModel : ViewModelCBBase, IAcceptDragPreviews
	{
		#region Members
		/// <summary>
		/// Upward link set once by the constructor; null marks a root node and ends the recursion
		/// in Offset, IsExpanded and HasParent.
		/// </summary>
		private DirectoryViewModel _parent;
		private bool _initialized;
		private bool _isSelected;
		private bool _isExpanded;
		private string _Name;
		private bool _isInEditMode;
		private ImageSource _cachedIcon;
		protected const int ICON_OFFSET = 6;
		#endregion
		
		#region MenuCommands
		protected ObservableCollection<CommandViewModel> _menuItems = new ObservableCollection<CommandViewModel>();
		#endregion
		#region Constructor
		public DirectoryViewModel(DirectoryViewModel parent)
		{
			this._parent = parent;
		}
		#endregion
		#region Methods
		/// <summary>
		/// Each read wraps the same backing list in a new read-only view, so items added later
		/// still show through earlier wrappers.
		/// </summary>
		public ReadOnlyObservableCollection<CommandViewModel> MenuItems
		{
			get
			{
				return new ReadOnlyObservableCollection<CommandViewModel>(this._menuItems);
			}
		}
		public bool IsSelected
		{
			get { return this._isSelected; }
			set
			{
				if (this._isSelected != value)
				{
					this._isSelected = value;
					this.OnPropertyChanged("IsSelected");
				}
			}
		}
		public bool IsExpanded
		{
			get { return this._isExpanded; }
			set
			{
				if (value != this._isExpanded)
				{
					this._isExpanded = value;
					
					// Expanding a node sets IsExpanded on its parent, which expands its own parent
					// in turn, so the whole ancestor chain opens; collapsing leaves ancestors
					// untouched.
					if (this._isExpanded && this._parent != null)
						this._parent.IsExpanded = true;
					this.OnPropertyChanged("IsExpanded");
				}
			}
		}
		public virtual ReadOnlyObservableCollection<DirectoryViewModel> Children
		{
			get { throw new NotImplementedException(); }
		}
		
		public virtual string Name
		{
			get { return this._Name; }
			set
			{
				if (value != this._Name)
				{
					this._Name = value;
					this.OnPropertyChanged("Name");
				}
			}
		}
		
		public bool IsInEditMode
		{
			get
			{
				return this._isInEditMode;
			}
			set
			{
				if (value != this._isInEditMode)
				{
					this._isInEditMode = value;
					
					// Leaving edit mode commits the rename through the overridable hook before
					// listeners are notified; entering edit mode does not call it.
					if (!this._isInEditMode)
						this.CompleteNameEdit();
					
					this.OnPropertyChanged("IsInEditMode");
				}
			}
		}
		protected virtual void CompleteNameEdit()
		{ }
		
		public virtual ImageSource Icon
		{
			get
			{
				// Loaded on first read and then reused for the life of the node; .ico files go
				// through the helper at 16 pixels, other formats load directly.
				if (this._cachedIcon == null)
				{
					Uri iconURI = this.IconURI;
					if (iconURI.AbsolutePath.EndsWith(".ico"))
						this._cachedIcon = Helpers.GetAutoSizeIcon(iconURI, 16);
					else
						this._cachedIcon = BitmapFrame.Create(iconURI);
				}
				
				return this._cachedIcon;
			}
		}
		
		protected virtual Uri IconURI
		{
			get { return new Uri("pack://application:,,,/Images/folderclosed.ico", UriKind.Absolute); }
		}
		
		public virtual bool CanRenameFolder
		{
			get { return false; }
		}
		#region Offset
		public virtual int Offset
		{
			get
			{
				// Indentation grows by ICON_OFFSET per level: a root gets 0, its child 6, a
				// grandchild 12.
				if (this._parent == null) return 0;
				return this._parent.Offset + ICON_OFFSET;
			}
		}
		#endregion
		#region IsReadOnly
		public virtual bool IsReadOnly
		{
			get { return false; }
		}
		#endregion
		
		#region CopyFoldersHere
		public abstract void CopyFoldersHere(IEnumerable<DirectoryViewModel> folder);
		public virtual void CopyFolderHere(DirectoryViewModel folder)
		{
			this.CopyFoldersHere(new DirectoryViewModel[] { folder });
		}
		#endregion
		#region CopyObjectsHere
		public abstract void CopyObjectsHere(IEnumerable<object> o);
		public virtual void CopyObjectHere(object o)
		{
			this.CopyObjectsHere(new object[] { o });
		}
		#endregion
		
		#region CanCopyHere
		/// <summary>
		/// Refuses a folder that is read-only, already sits directly under this node, is this node
		/// itself, or is an ancestor of this node, which would place a folder inside its own
		/// subtree.
		/// </summary>
		public virtual bool CanCopyHere(DirectoryViewModel folder)
		{
			if (folder.IsReadOnly) return false;
			if (folder._parent == this) return false;
			if (this == folder) return false;
			if (this.HasParent(folder)) return false;
			
			return true;
		}
		public virtual bool CanCopyHere(object o)
		{
			return false;
		}
		#endregion
		
		#region HasParent
		/// <summary>
		/// Walks the parent chain by reference; true when parent is any ancestor, not only the
		/// direct one.
		/// </summary>
		protected bool HasParent(DirectoryViewModel parent)
		{
			if (this._parent == null) return false;
			if (this._parent == parent) return true;
			
			return this._parent.HasParent(parent);
		}
		#endregion
		
		public virtual string PreviewText
		{
			get
			{
				return string.Format(Resources.MoveToFolderPreviewTextFormat, this.Name);
			}
		}
		#endregion
		#region Commands
		internal virtual void InitializeCommands()
		{
			// Guard so repeated calls do not add the rename entry more than once.
			if (!this._initialized)
			{
				this.InitializeCommandsInternal();
				this._initialized = true;
			}
		}
		
		protected virtual void InitializeCommandsInternal()
		{
			
			// Rename puts the node into edit mode and is disabled for read-only nodes.
			var renameCommand = new CommandViewModel(new RelayCommand((nullObj) => this.IsInEditMode = true,
			                                                          (nullObj2) => !this.IsReadOnly), Resources.RenameFolder);
			LocalizationHelpers.BindLocalizedStringToObject(renameCommand, "Header", "Name");
			this._menuItems.Add(renameCommand);
		}
		#endregion
		#region InitializeCommandBindings
		protected override void InitializeCommandBindings()
		{
		}
		#endregion
	}
}
