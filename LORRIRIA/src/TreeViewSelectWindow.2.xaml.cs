/*
 * Shows a modal picker for a directory tree bound to a DirectoriesViewModel. OK copies the view
 * model's current selection into SelectedDirectory and closes with DialogResult true. If the
 * selection is a recycle directory and AllowDeletedItemsSelection is false, it shows a message and
 * the dialog stays open. Cancel clears SelectedDirectory and closes with false, so callers read
 * SelectedDirectory after ShowDialog returns.
 */
using System.Windows;
using System.Windows.Controls;

using LORRIRIA.DirectoryClasses;

namespace LORRIRIA
{
	/// <summary>
	/// Interaction logic for TreeViewSelectWindow.xaml
	/// </summary>
	public partial class TreeViewSelectWindow : Window  
	{
		DirectoryViewModel _selectedDirectory;
		readonly DirectoriesViewModel _vm;
		public TreeViewSelectWindow( bool showDatasets, bool showReports )
		{
			InitializeComponent();
			// The two flags are handed to the view model, which builds the tree the XAML binds to
			// through DataContext.
			_vm = new DirectoriesViewModel( showDatasets, showReports );
			DataContext = _vm;
		}

		bool allowDeletedItemsSelection = true;
		public bool AllowDeletedItemsSelection
		{
			// it is for external selection
			// by default external selection is allowed

			get { return allowDeletedItemsSelection; }
			set { allowDeletedItemsSelection = value; }
		}

		public DirectoryViewModel SelectedDirectory
		{
			get { return _selectedDirectory; }
			private set { _selectedDirectory = value; }
		}

		// OK
		private void Button_Click( object sender, RoutedEventArgs e )
		{
			// deleted items folders can be selected only when allowed
			DBDirectoryViewModel dirVM =  _vm.SelectedDirectory as DBDirectoryViewModel;
			if ( dirVM != null )
			{
				// Only database directories are compared against the two recycle directories.
				if (  dirVM.Directory == MTDB.RecycleDSDirectory
					|| dirVM.Directory == MTDB.RecycleRPTDirectory )
				{
					if ( !AllowDeletedItemsSelection )
					{
						MessageBox.Show( LORRIRIA.Properties.Resources.DeletedItemsFoldersCannotBeSelected, LORRIRIA.Properties.Resources.CannotSelectFolder );
						return;
					}
				}
			}

			SelectedDirectory = _vm.SelectedDirectory;
			// Setting DialogResult closes a window opened with ShowDialog.
			DialogResult = true;
		}

		// Cancel
		private void Button_Click_1( object sender, RoutedEventArgs e )
		{
			SelectedDirectory = null;
			DialogResult = false;
		}
	}
}
