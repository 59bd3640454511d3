/*
 * Presents search results as a dataset directory whose contents come from the SearchSets
 * collection rather than from a stored directory. Setting SearchSets raises change notifications
 * for both SearchSets and Datasets, so bound lists rebuild their view of the results. Datasets
 * wraps the current collection in a new read-only view on every read. The node has no directory
 * and no children, and it accepts neither folders nor copies.
 */
using System;
using System.Collections.ObjectModel;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;

namespace LORRIRIA.DirectoryClasses
{
    public class DSSearchResultsViewModel : DSDirectoryViewModel
    {
        private string _Name;
        private ObservableCollection<DatasetPreviewViewModel> _SearchSets = null;

        #region Public Register properties

        public override string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // Setting the same string again raises no notification.
                if (value == _Name)
                    return;

                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        #endregion

        public CommandsViewModel ChildCommands
        {
            get { return _childCommands; }
        }

        protected override DBDirectoryViewModel CreateViewModelChild(Directory child)
        {
            throw new NotImplementedException(ExceptionsRes.CannotHaveChildren);
        }

        public override bool CanAddFolder
        {
            get { return false; }
        }

        public new DSDirectory Directory
        {
            get { return null; }
        }

        public new ObservableCollection<DatasetPreviewViewModel> SearchSets
        {
            get { return _SearchSets; }
            set
            {
                if (value == _SearchSets)
                    return;

                _SearchSets = value;
                OnPropertyChanged("SearchSets");
                // Datasets is derived from _SearchSets, so its bindings must also be told that the
                // source changed.
                OnPropertyChanged("Datasets");
            }
        }

        public override System.Collections.ObjectModel.ReadOnlyObservableCollection<DatasetPreviewViewModel> Datasets
        {
            get
            {
                return new ReadOnlyObservableCollection<DatasetPreviewViewModel>(_SearchSets);
            }
        }


        public override bool CanCopyHere(DirectoryViewModel folder)
        {
            return false;
        }
    }
}
