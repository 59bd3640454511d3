/*
 * Folder-like view over dataset search results that cannot hold subfolders, accept copies or add
 * folders. Its Datasets list is built from SearchSets, and replacing SearchSets raises two
 * property-changed notifications so dependent bindings refresh. Name raises a notification only
 * when the value actually changes. Child commands are created on first access and cached.
 */
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
namespace LORRIRIA.DirectoryClasses
{
    public class DSSearchResultsViewModel : DSDirectoryViewModel
    {
        private string _Name;
		
		private ObservableCollection<DatasetPreviewViewModel> _SearchSets;
		
		public override string Name
        {
            get
            {
				DSSearchResultsViewModel dsSearchResultsViewModel = this;
				string text = dsSearchResultsViewModel._Name;
				return text;
            }
            set
            {
                if (value == this._Name)
                {
                    return;
                }
                this._Name = value;
                base.OnPropertyChanged(global::StringResolver.GetString(1311473325));
            }
        }

        /// <summary>
        /// Lazy initialisation: the first read finds _childCommands null and calls
        /// InitializeCommands to fill it, and later reads return the cached object.
        /// </summary>
        public CommandsViewModel ChildCommands
        {
            get
            {
				DSSearchResultsViewModel dsSearchResultsViewModel = this;
				if (dsSearchResultsViewModel._childCommands == null)
				{
					DSSearchResultsViewModel dsSearchResultsViewModel2 = this;
					dsSearchResultsViewModel2.InitializeCommands();
				}
				return this._childCommands;
            }
        }

        protected override DBDirectoryViewModel CreateViewModelChild(Database.Directory child)
        {
            // Search results are flat, so creating a child directory view model always throws.
            throw new NotImplementedException(ExceptionsRes.CannotHaveChildren);
        }

        public override bool CanAddFolder
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always null here, so code that reads Directory through this type must handle a missing
        /// directory.
        /// </summary>
        public Database.DSDirectory Directory
        {
            get
            {
                return null;
            }
        }

        public ObservableCollection<DatasetPreviewViewModel> SearchSets
        {
            get
            {
				return this._SearchSets;
            }
            set
            {
                // This is a reference comparison: assigning the same instance does nothing, but a
                // different collection with equal contents still notifies.
                if (value == this._SearchSets)
                {
                    return;
                }
                this._SearchSets = value;
                base.OnPropertyChanged(global::StringResolver.GetString(1311455979));
                base.OnPropertyChanged(global::StringResolver.GetString(1311463326));
            }
        }

        public override ReadOnlyObservableCollection<DatasetPreviewViewModel> Datasets
        {
            get
            {
				DSSearchResultsViewModel dsSearchResultsViewModel = this;
				// Each read wraps the current _SearchSets in a new read-only view; if _SearchSets
				// is null, the constructor throws ArgumentNullException.
				ReadOnlyObservableCollection<DatasetPreviewViewModel> result = new ReadOnlyObservableCollection<DatasetPreviewViewModel>(dsSearchResultsViewModel._SearchSets);
				return result;
            }
        }

        public override bool CanCopyHere(DirectoryViewModel folder)
        {
            return false;
        }
    }
}
