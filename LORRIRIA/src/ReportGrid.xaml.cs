/*
 * Lists report previews in a grid whose column layout is saved to and restored from Preferences,
 * and lets a report be renamed by a slow second click on its first column. A press on an already
 * selected row records that row's index. If the release then lands on the same row, in the first
 * column, for a report whose signature is not locked, a 600 ms timer is restarted, and its tick
 * unlocks the column and begins editing. A key pressed before the tick cancels it, and Enter
 * commits the edit. The edit-ending handler relocks the column, checks the new title and renames
 * the report in the database unless that report is open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.DataGrid;
using ObdaLio;
using LORRIRIA.DirectoryClasses;
using LORRIRIA.Reports;
using LORRIRIA.Security;

namespace LORRIRIA
{
	/// <summary>
	/// Interaction logic for ReportGrid.xaml
	/// </summary>
	public partial class ReportGrid : UserControl
	{
		/// <summary>
		/// Delay between the second click's release and the start of editing; calling Stop and then
		/// Start makes each new click wait the full interval again.
		/// </summary>
		DispatcherTimer editTimer = new DispatcherTimer();
		/// <summary>
		/// Row index recorded by a press on an already selected row; -2 is used because
		/// SelectedIndex is -1 with no selection, so an empty selection can never match it.
		/// </summary>
		int index = -2;
		/// <summary>
		/// True from the timer's BeginEdit until grid_CellEditEnding; the Enter and Delete handlers
		/// act only while it is set, and it stops the tick from opening a second edit.
		/// </summary>
		bool isEditing = false;

		public ReportGrid()
		{
			this.InitializeComponent();
            editTimer.Interval = TimeSpan.FromMilliseconds(600);
            editTimer.Tick += new EventHandler(editTimer_Tick);
		}

		protected override void OnInitialized(EventArgs e)
		{
			this.Loaded += ReportGrid_Loaded;
			// Every column reorder or resize overwrites the stored layout, which ReportGrid_Loaded
			// applies on the next load.
			grid.ColumnInfoChanged += this.grid_ColumnInfoChanged;
			base.OnInitialized(e);
		}

		/// <summary>
		/// Calls to this method are compiled only when the SECURE symbol is defined; it appends two
		/// read-only, one-way check box columns bound to IsLocked and HasExtension.
		/// </summary>
		[Conditional("SECURE")]
		private void AddSecureColumns()
		{
			DataGridCheckBoxColumn col = new DataGridCheckBoxColumn();
			LocalizationHelpers.BindLocalizedStringToObject(col, "IsLockedCol", "Header");
			DataGridColumnHeaderResource.SetHeaderResource(col, "LockSig");
			col.Binding = new CultureAwareBinding("IsLocked") { Mode = BindingMode.OneWay };
			col.IsReadOnly = true;
			grid.Columns.Add(col);

			col = new DataGridCheckBoxColumn();
            LocalizationHelpers.BindLocalizedStringToObject(col, "Protected", "Header");
			DataGridColumnHeaderResource.SetHeaderResource(col, "ReportProtected");
			col.Binding = new CultureAwareBinding("HasExtension") { Mode = BindingMode.OneWay };
            col.IsReadOnly = true;
            grid.Columns.Add(col);
		}

		void grid_ColumnInfoChanged(object sender, EventArgs e)
		{
			Preferences.ReportGridColumnInfo = grid.ColumnInfo;
		}

		void ReportGrid_Loaded(object sender, RoutedEventArgs e)
		{
			ObservableCollection<ColumnInfo> colInfo = Preferences.ReportGridColumnInfo;

			// A saved layout replaces the default entirely, so the default Date sort below is
			// applied only when nothing has been saved.
			if (colInfo.Count > 0)
			{
				this.grid.ColumnInfo = colInfo;
				return;
			}

			ICollectionView cw = CollectionViewSource.GetDefaultView(grid.ItemsSource);
			if (cw != null)
			{
				IEditableCollectionView iecw = cw as IEditableCollectionView;
				if (iecw != null)
				{
					// Open add or edit transactions are committed first, because a collection view
					// refuses sort changes while one is pending.
					if (iecw.IsAddingNew)
						iecw.CommitNew();

					if (iecw.IsEditingItem)
						iecw.CommitEdit();
				}

				// Apply default sort.
                grid.Items.SortDescriptions.Clear();
                grid.Items.SortDescriptions.Add(new SortDescription("Date", ListSortDirection.Ascending));
			}
		}

        void editTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each arming fire once; editing starts only if the current cell
            // is still in the first column and no edit is already open.
            editTimer.Stop();

            //Check if date column cell is selected.
            if (this.grid.CurrentCell.Column == this.grid.Columns[0])
            {
                if (!isEditing)
                {
                    //Enable edit, and don't disable afterward or else user can't edit text once in editing mode.
                    this.grid.Columns[0].IsReadOnly = false;
                    this.grid.BeginEdit();
                    this.isEditing = true;
                }
            }
            
        }

		/// <summary>
		/// While the left button is held, the row's request to scroll itself into view is
		/// swallowed, so a click on a partly visible row doesn't move the grid under the pointer.
		/// </summary>
		private void DataGridRow_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			if (Mouse.LeftButton == MouseButtonState.Pressed)
				e.Handled = true;
		}

		private void gridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
			// A press on a row that isn't selected yet, or a double click, leaves index unchanged,
			// so the first click on a row only selects it.
			DataGridRow row = ItemsControl.ContainerFromElement(grid, e.OriginalSource as DependencyObject) as DataGridRow;
            if (row != null && row.IsSelected && e.ClickCount == 1)
            {
				index = grid.Items.IndexOf(row.Item);
			}
        }

        private void grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a release on the same row as the recorded press can arm the timer: a press on
            // selected row 4 records 4, and a release with SelectedIndex still 4 runs the checks
            // below.
            if (grid.SelectedIndex == index)
            {
                DataGridRow row = this.grid.ItemContainerGenerator.ContainerFromIndex(this.grid.SelectedIndex) as DataGridRow;

                if (grid.CurrentColumn != null)
                {
                    if (grid.CurrentColumn.DisplayIndex == 0)
                    {
						if (row != null && row.IsSelected && e.ClickCount == 1)
						{
							if (grid.Items.IndexOf(row.Item) == index)
							{
								ReportDBPreviewViewModel selected = row.Item as ReportDBPreviewViewModel;
								Signature sig = null;
								if (selected != null)
								{
									// A report whose signatures deserialize to a locked signature
									// never becomes editable; a null result counts as unlocked.
									sig = Signature.Deserialize(selected.Report.Signatures);
									if (sig == null || !sig.IsLocked)
									{
										editTimer.Stop();
										editTimer.Start();
									}
								}
							}
						}
                    }
                }
            }
            // Cleared after every release, so each slow click needs its own press on a selected
            // row.
            index = -2;
        }

        private void gridCell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Commit the edit on Enter.
            if ((e.Key == Key.Return || e.Key == Key.Enter) && isEditing == true)
            {
                // Marked handled so the grid does not also act on Enter after the commit.
                this.grid.CommitEdit();
                e.Handled = true;
            }
        }

        private void gridCell_KeyDown(object sender, KeyEventArgs e)
        {
            //Can't use PreviewKeyDown because the event doesn't propagate. Can't use PreviewTextInput because
            //we want to catch delete key without using a component that bubbles the event.
            if (e.Key == Key.Delete && isEditing == true)
            {
                // Marked handled so Delete stops here and does not bubble up to the grid's own
                // handling.
                e.Handled = true;
            }
        }

        private void row_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A key pressed before the delayed edit starts cancels it, so moving to another row
            // with the keyboard never opens that row's title for editing.
            editTimer.Stop();
        }


		private void grid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			string newCellData = (e.EditingElement as TextBox).Text;
			ReportDBPreviewViewModel report = e.Row.Item as ReportDBPreviewViewModel;

			// A CellEditEnding raised again while this one is still running returns at once
			// instead of repeating the checks and the rename.
			if (isHandlingEndEdit)
				return;
			isHandlingEndEdit = true;


			//Don't allow report date to be modified on this column.
			this.grid.Columns[0].IsReadOnly = true;

            //Rename the report if the title is changed, the report isn't open and the edit is committed.
            if (e.EditAction == DataGridEditAction.Commit)
			{
				// A commit renames only when the text differs from the current title; a blank
				// title and a report that is currently open are each refused with an error box.
				if (report != null)
				{
					if (!report.Title.Equals(newCellData))
					{
						if (string.IsNullOrWhiteSpace(newCellData))
						{
							MessageBox.Show(Properties.Resources.ReportNameCannotBeEmpty, Properties.Resources.EmptyReportName, MessageBoxButton.OK, MessageBoxImage.Error);
						}
						else
						{
							// The open-report collection is copied into a list before the query; a
							// report counts as open when any open report has the same DatabaseKey.
							if (new List<MTReport>(MainWindow.OpenReports).Any(crs => crs.DatabaseKey == report.DatabaseKey))
							{
								MessageBox.Show(String.Format(Properties.Resources.ReportCannotBeRenamedWhileOpenFormat, report.Title), Properties.Resources.ReportAlreadyOpen, MessageBoxButton.OK, MessageBoxImage.Error);
							}
							else
							{
								// The title is written to the database, the cached report object
								// is reloaded, and the directory view model is refreshed so the
								// grid shows the new name.
								DatabaseManager.ChangeReportTitle(report.DatabaseKey, newCellData);
								DatabaseManager.RefreshObjects(new[] { report.Report });
								(this.DataContext as RPTDirectoryViewModel).ForceRefresh();
							}
						}
						
					}
				}
			}
			// A commit or cancel also drops any pending tick, so no new edit starts right after
			// this one.
			if (editTimer.IsEnabled)
				editTimer.Stop();


			isHandlingEndEdit = false;
			isEditing = false;
		}

		bool isHandlingEndEdit = false;
	}
}
