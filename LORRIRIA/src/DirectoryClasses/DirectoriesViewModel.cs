using System.Collections.ObjectModel;
using VelleNix.Helpers;

namespace LORRIRIA.DirectoryClasses
{
    /// <summary>
    /// View model of a folder tree: the dataset and/or report roots of the database, the folder
    /// the user selected and the search over datasets and reports.
    /// </summary>
    public class DirectoriesViewModel : NotifyPropertyChangedBase
    {
        #region Fields
        private readonly ObservableCollection<DirectoryViewModel> _directories = new ObservableCollection<DirectoryViewModel>();
        private readonly DSSearchResultsViewModel _dsSearchResults;
        private readonly RPTSearchResultsViewModel _rptSearchResults;
        private DirectoryViewModel _selectedDirectory;
        private string _searchText = string.Empty;
        #endregion //Fields

        #region Constructors
        /// <summary>
        /// The dataset root comes first, then the report root and the open collection files; each
        /// is shown only if its flag is set.
        /// </summary>
        public DirectoriesViewModel(bool showDatasets, bool showReports)
        {
            if (showDatasets)
            {
                _directories.Add(new DSHiddenRootDirectoryViewModel(DatabaseManager.DSRoot));
                _dsSearchResults = new DSSearchResultsViewModel { SearchSets = new ObservableCollection<DatasetPreviewViewModel>() };
            }

            if (showReports)
            {
                _directories.Add(new RPTHiddenRootDirectoryViewModel(DatabaseManager.RPTRoot, null));
                _directories.Add(new RPTCollectionFileDirectoryViewModel());
                _rptSearchResults = new RPTSearchResultsViewModel { SearchReports = new ObservableCollection<ReportDBPreviewViewModel>() };
            }

            Directories = new ReadOnlyObservableCollection<DirectoryViewModel>(_directories);
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets the root folders of the tree.
        /// </summary>
        public ReadOnlyObservableCollection<DirectoryViewModel> Directories { get; private set; }

        /// <summary>
        /// Gets/sets the selected folder. The search results folders are selected by a search.
        /// </summary>
        public DirectoryViewModel SelectedDirectory
        {
            get { return _selectedDirectory; }
            set
            {
                if (value == _selectedDirectory)
                    return;

                _selectedDirectory = value;
                // A folder's menu and child commands are built when it is first selected, before
                // its dataset or report previews are read.
                if (value != null)
                    value.InitializeCommands();
                OnPropertyChanged("SelectedDirectory");
            }
        }

        /// <summary>
        /// Gets/sets the search text. A new text searches the datasets by serial number and device
        /// ID and the reports by title; an empty text only clears the results.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (value == _searchText)
                    return;

                _searchText = value;
                OnPropertyChanged("SearchText");
                Search();
            }
        }
        #endregion // Properties

        #region Search
        private void Search()
        {
            if (_dsSearchResults != null)
                _dsSearchResults.SearchSets.Clear();
            if (_rptSearchResults != null)
                _rptSearchResults.SearchReports.Clear();

            if (string.IsNullOrEmpty(_searchText))
                return;

            string text = _searchText;

            if (_dsSearchResults != null)
            {
                _dsSearchResults.Name = text;
                foreach (var dataset in DatabaseManager.DSSearchWhere(a => a.Serial.Contains(text) || a.User_DeviceID.Contains(text)))
                    _dsSearchResults.SearchSets.Add(new DatasetPreviewViewModel(dataset, _dsSearchResults.ChildCommands));
            }

            if (_rptSearchResults != null)
            {
                _rptSearchResults.Name = text;
                foreach (var report in DatabaseManager.RPTSearchWhere(a => a.Title.Contains(text)))
                    _rptSearchResults.SearchReports.Add(new ReportDBPreviewViewModel(report, _rptSearchResults.ChildCommands));
            }

            // The results of the kind of folder selected before the search are shown.
            if (_rptSearchResults != null && (_dsSearchResults == null || SelectedDirectory is RPTDirectoryViewModel))
                SelectedDirectory = _rptSearchResults;
            else
                SelectedDirectory = _dsSearchResults;
        }
        #endregion // Search
    }
}
