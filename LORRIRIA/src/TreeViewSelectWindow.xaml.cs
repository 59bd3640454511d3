using System.Windows;

namespace LORRIRIA
{
    public partial class TreeViewSelectWindow : Window
    {
        private DirectoryClasses.DirectoriesViewModel _vm;
        /// <summary>
        /// Deleted-items folders stay selectable unless the caller sets this to false.
        /// </summary>
        private bool allowDeletedItemsSelection = true;

        public TreeViewSelectWindow(bool showDatasets, bool showReports)
        {
            InitializeComponent();
            _vm = new DirectoryClasses.DirectoriesViewModel(showDatasets, showReports);
            DataContext = _vm;
        }

        /// <summary>
        /// True if the user can select deleted directories (DatabaseManager.RecycleDSDirectory or DatabaseManager.RecycleRPTDirectory)
        /// </summary>
        public bool AllowDeletedItemsSelection
        {
            get { return allowDeletedItemsSelection; }
            set { allowDeletedItemsSelection = value; }
        }

        /// <summary>
        /// Once the user selects a directory, it will be returned here.  If the user clicks cancel, this will return null
        /// </summary>
        public DirectoryClasses.DirectoryViewModel SelectedDirectory
        {
            get;
            private set;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Selections of any other view model type come out null here, so they skip the
            // deleted-folder check.
            var selected = _vm.SelectedDirectory as DirectoryClasses.DBDirectoryViewModel;

            // The cast to object makes this a reference null check that no overloaded == operator
            // on the view model can change.
            if ((object)selected != null)
            {
                if (selected.Directory == DatabaseManager.RecycleDSDirectory || selected.Directory == DatabaseManager.RecycleRPTDirectory)
                {
                    if (!AllowDeletedItemsSelection)
                    {
                        MessageBox.Show(Properties.Resources.DeletedItemsFoldersCannotBeSelected,
                        Properties.Resources.CannotSelectFolder);
                        // Returning before DialogResult is set keeps the dialog open so the user
                        // can pick again.
                        return;
                    }
                }
            }

            // With no folder selected the dialog stays open, as it does for a refused folder.
            if (_vm.SelectedDirectory == null)
                return;

            this.SelectedDirectory = _vm.SelectedDirectory;

            // Setting DialogResult closes the dialog, and ShowDialog then returns true.
            this.DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.SelectedDirectory = null;

            this.DialogResult = false;
        }
    }
}
