/*
 * Extends a themed data grid with saved column layout, a column visibility menu, keyboard and
 * mouse selection changes, and dragging selected rows out of the grid. Column order, width, sort
 * and visibility are kept as a ColumnInfo list; user changes rebuild that list and raise
 * ColumnInfoChanged, and assigning the list or a new items source reapplies it to the columns.
 * Visibility also travels as the semicolon-separated VisibleColumns string, which drives both the
 * columns and the checkable items of the context menu. Mouse handlers share the last press
 * position and several flags, so the press, move, selection-change and release handlers depend on
 * running in that order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.DataGrid;
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;

namespace LORRIRIA
{
    public partial class CustomDataGrid : ThemedDataGrid
    {
        #region [Properties]

        /// <summary>
        /// Pointer position of the last press, relative to the grid; the drag threshold and the
        /// selection filter in OnSelectionChanged both measure from it.
        /// </summary>
        private Point _lastGridMouseDown;
        /// <summary>
        /// True only while the last preview press landed on a row; leaving the grid clears it, so a
        /// drag can start only from a row.
        /// </summary>
        private bool allowDrag = false;
        /// <summary>
        /// Set when a press lands on an unselected row and cleared on every release.
        /// </summary>
        private bool justSelected = false;
        /// <summary>
        /// Set by the width watcher; the next left-button release saves the layout once and clears
        /// it, so a resize is stored at its end and not on every width step.
        /// </summary>
        private bool inWidthChange = false;
        /// <summary>
        /// Set when a left release lands on a column header; the sort watcher saves only while it
        /// is set and clears it after any sort change.
        /// </summary>
        private bool isPossibleSortChange = false;
        /// <summary>
        /// False between a row press and its release; while false, OnSelectionChanged removes rows
        /// added after the pointer has moved away from the press point.
        /// </summary>
        private bool allowSelectionChange = true;
        /// <summary>
        /// Saved layout, one entry per column; replaced as a whole by SaveColumnInfo and applied by
        /// ApplyColumnInfo.
        /// </summary>
        private ObservableCollection<ColumnInfo> columnInfo;

        /// <summary>
        /// Column visibility menu, created in the constructor and filled with one checkable item
        /// per added column.
        /// </summary>
        private ContextMenu theContextMenu;

        public ContextMenu Context
        {
            get { return theContextMenu; }
        }

        public static readonly DependencyProperty EmptyContentProperty = DependencyProperty.Register("EmptyContent", typeof(object), typeof(CustomDataGrid), new PropertyMetadata(null));

        /// <summary>
        /// Assigning a different list reference applies it to the columns at once; assigning the
        /// same reference again does nothing.
        /// </summary>
        internal ObservableCollection<ColumnInfo> ColumnInfo
        {
            get { return this.columnInfo; }
            set
            {
                if (this.columnInfo != value)
                {
                    this.columnInfo = value;
                    this.ApplyColumnInfo();
                }
            }
        }

        public object EmptyContent
        {
            get { return GetValue(EmptyContentProperty); }
            set { SetValue(EmptyContentProperty, value); }
        }
        #endregion

        public CustomDataGrid()
        {
            InitializeComponent();

            this.theContextMenu = new ContextMenu();
        }

        /// <summary>
        /// Watchers are attached on Loaded to the columns present at that moment and removed on
        /// Unloaded, so they do not keep columns alive across unload.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            // Set up event handling so we know when the column info changes
            this.Columns.CollectionChanged += this.Columns_CollectionChanged;

            // Set up event handling so we know when a sort or width changes
            EventHandler sortDirectionChangedHandler = (a, b) =>
            {
                // A sort change caused by anything other than a header click only clears the flag
                // and saves nothing.
                if (this.isPossibleSortChange)
                {
                    // Deferred so that a click moving the sort to another column saves after both
                    // the old column is cleared and the new one is set.
                    this.Dispatcher.BeginInvoke(new Action(this.SaveColumnInfo));
                }

                this.isPossibleSortChange = false;
            };

            // Only marks that a width changed; the save happens in OnPreviewMouseUp.
            EventHandler widthPropertyChangedHandler = (a, b) => { this.inWidthChange = true; };

            // Monitor the Sort Direction and Width depedency properties because
            // if you ask the DataGridColumn for their notification they don't
            // fire until the columns are shifted around due to scroll in the grid
            DependencyPropertyDescriptor sortDirectionPropertyDescriptor =
                DependencyPropertyDescriptor.FromProperty(DataGridColumn.SortDirectionProperty, typeof(DataGridColumn));
            DependencyPropertyDescriptor widthPropertyDescriptor =
                DependencyPropertyDescriptor.FromProperty(DataGridColumn.WidthProperty, typeof(DataGridColumn));

            this.Loaded += (a, b) =>
            {
                foreach (var column in this.Columns)
                {
                    sortDirectionPropertyDescriptor.AddValueChanged(column, sortDirectionChangedHandler);
                    widthPropertyDescriptor.AddValueChanged(column, widthPropertyChangedHandler);
                }
            };

            this.Unloaded += (a, b) =>
            {
                foreach (var column in this.Columns)
                {
                    sortDirectionPropertyDescriptor.RemoveValueChanged(column, sortDirectionChangedHandler);
                    widthPropertyDescriptor.RemoveValueChanged(column, widthPropertyChangedHandler);
                }
            };

            base.OnInitialized(e);
        }

        #region [ItemsSource Bug Fix]
        /// <summary>
        /// On a new source the saved sort and layout are reapplied, since the new items arrive
        /// without them; selection is cleared whether or not the new source is null.
        /// </summary>
        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            if (newValue != null)
            {
                this.ApplyColumnInfo();
            }

            this.SelectedItems.Clear();
        }
        #endregion

        #region [Column Sorting & Ordering]
        /// <summary>
        /// Saving before the grid is initialized and loaded would store the layout set up at
        /// creation instead of the user's one. The field is written directly rather than through
        /// ColumnInfo, so the new list is not applied straight back to the columns; listeners then
        /// get ColumnInfoChanged.
        /// </summary>
        private void SaveColumnInfo()
        {
            if (!this.IsInitialized || !this.IsLoaded)
            {
                return;
            }

            this.columnInfo = new ObservableCollection<ColumnInfo>(this.Columns.Select(a => new ColumnInfo(a)));
            this.OnColumnInfoChanged();
        }

        /// <summary>
        /// Sort descriptions are cleared first so each saved entry can add its own again. Entries
        /// are matched to columns by header resource key, and entries with no matching column are
        /// skipped. Rebuilding the visibility string afterwards can raise VisibleColumnsChanged,
        /// which in turn calls SaveColumnInfo.
        /// </summary>
        private void ApplyColumnInfo()
        {
            if (this.columnInfo == null)
            {
                return;
            }

            this.Items.SortDescriptions.Clear();

            foreach (var column in this.columnInfo)
            {
                var dataGridColumn = this.Columns.Where(a => column.Header.Equals(DataGridColumnHeaderResource.GetHeaderResource(a))).FirstOrDefault();

                if (dataGridColumn == null)
                {
                    continue;
                }

                column.Apply(dataGridColumn, this.Columns.Count, this.Items.SortDescriptions);
            }
            PopulateVisibleColumns();
        }

        /// <summary>
        /// Saving before the base call means the layout stored is the order already in Columns when
        /// this override runs.
        /// </summary>
        protected override void OnColumnReordered(DataGridColumnEventArgs e)
        {
            this.SaveColumnInfo();

            base.OnColumnReordered(e);
        }

        #endregion

        #region [Arrow Key Selection]
        /// <summary>
        /// The base handler runs first; Home and End then replace its selection, and an empty grid
        /// is left as the base handler left it.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (this.Items.Count == 0)
            {
                return;
            }

            if (e.Key == Key.Home)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                {
                    // Example: with row 3 selected, Shift+Home selects row 0 and then adds rows 1
                    // to 3. With nothing selected the index is -1 and only row 0 ends up selected.
                    var originalIndex = this.SelectedIndex;
                    this.SelectedIndex = 0;
                    // Batching the adds raises one selection change instead of one per row.
                    this.BeginUpdateSelectedItems();

                    for (int i = 1; i <= originalIndex && i < this.Items.Count; i++)
                    {
                        this.SelectedItems.Add(this.Items[i]);
                    }

                    this.EndUpdateSelectedItems();
                }
                else
                {
                    this.SelectedIndex = 0;
                }

                this.ScrollIntoView(this.Items[0]);
            }
            else if (e.Key == Key.End)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                {
                    // Example: with 10 rows and row 4 selected, Shift+End selects row 9 and adds
                    // rows 8 down to 4. With nothing selected (-1) the loop runs down to row 0, so
                    // every row ends up selected.
                    var originalIndex = this.SelectedIndex;
                    this.SelectedIndex = this.Items.Count - 1;
                    this.BeginUpdateSelectedItems();

                    for (int i = this.Items.Count - 2; i >= originalIndex && i >= 0; i--)
                    {
                        this.SelectedItems.Add(this.Items[i]);
                    }
                    this.EndUpdateSelectedItems();
                }
                else
                {

                    this.SelectedIndex = this.Items.Count - 1;
                }

                this.ScrollIntoView(this.Items[this.Items.Count - 1]);
            }
        } 
        #endregion

        #region [Mouse Multiselect]
        /// <summary>
        /// The press position is stored even when the press misses every row, so OnSelectionChanged
        /// and the drag threshold always compare with the latest press.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            _lastGridMouseDown = e.GetPosition(this);
            DataGridRow row = ItemsControl.ContainerFromElement(this, e.OriginalSource as DependencyObject) as DataGridRow;
            if (row == null)
            {
                allowDrag = false;
                return;
            }

            allowDrag = true;

            if (row.IsSelected)
            {
                // A plain single click on a row that is already part of a multi-row selection is
                // swallowed, so the group stays selected and can be dragged; OnPreviewMouseUp then
                // narrows the selection to that row.
                if (e.ClickCount == 1 && this.SelectedItems.Count > 1 && Keyboard.Modifiers == ModifierKeys.None)
                {
                    e.Handled = true;
                    return;
                }
            }
            else
            {
                this.justSelected = true;
                // A right click on an unselected row replaces the selection with that row, so the
                // context action applies to the row under the pointer; with a modifier key held
                // the click is swallowed and the selection is left alone.
                if (this.SelectedItems.Count > 0 && e.ChangedButton == MouseButton.Right)
                {
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        this.SelectedItems.Clear();
                        this.SelectedIndex = this.Items.IndexOf(row.Item);
                        row.IsSelected = true;
                    }
                    else
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }

            this.Focus();
            base.OnPreviewMouseDown(e);
            // Cleared only after the base handler has done the press selection, so that selection
            // is not filtered.
            this.allowSelectionChange = false;
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            try
            {
                // Selection changes are allowed again on any release, before the early returns
                // below.
                this.allowSelectionChange = true;
                if (e.ChangedButton == MouseButton.Left)
                {
                    if (this.inWidthChange)
                    {
                        this.inWidthChange = false;
                        this.SaveColumnInfo();
                    }

                    // The hit test tells a header release from a row release; releasing over no
                    // visual ends the handling here.
                    var testRes = VisualTreeHelper.HitTest(this, e.GetPosition(this));

                    if (testRes == null)
                    {
                        return;
                    }

                    var headerParent = Helpers.FindParent<DataGridColumnHeader>(testRes.VisualHit);

                    if (headerParent != null)
                    {
                        // If the user clicks on the column headers the sorting changes
                        // but we don't get the event so we set this flag the next time round,
                        // in the onsortdirectionchanged event we know if we need to
                        // see if the columns have moved around
                        this.isPossibleSortChange = true;
                    }

                    var row = ItemsControl.ContainerFromElement(this, testRes.VisualHit) as DataGridRow;
                    if (row == null)
                    {
                        return;
                    }

                    // A plain left release on a row narrows the selection to that row, which
                    // finishes the click swallowed in OnPreviewMouseDown on a multi-row selection.
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        this.SelectedItems.Clear();
                        row.IsSelected = true;

                        // This seems to do the trick to make SelectedItem
                        // give back the correct object
                        this.SelectedIndex = this.Items.IndexOf(row.Item);

                        // Attempt to Correct Current Item
                        this.CurrentItem = this.SelectedItem;
                    }
                }
            }
            finally
            {
                this.justSelected = false;
                // Runs in finally so the flag is reset and the base handler still runs on the
                // early returns above.
                base.OnPreviewMouseUp(e);
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            if (!this.allowSelectionChange)
            {
                // Rows added while the pointer is still at the press point are kept, so a plain
                // click still selects; rows added after the pointer moved are removed again, so
                // dragging does not extend the selection.
                if (this._lastGridMouseDown != Mouse.GetPosition(this))
                {
                    foreach (object selectedItem in e.AddedItems)
                    {
                        this.SelectedItems.Remove(selectedItem);
                    }
                }
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.ReleaseMouseCapture();
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Captures the mouse so the matching release reaches OnMouseUp even outside the grid.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            this._lastGridMouseDown = e.GetPosition(this);
            base.CaptureMouse();
            base.OnMouseDown(e);
        }
        #endregion

        #region Drag and drop from Grid
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moves coming from a Thumb, such as a column resize gripper, never start a row drag;
            // neither does any move while Security.Secure.IsTrialExpired is true.
            if (e.OriginalSource is Thumb || Security.Secure.IsTrialExpired)
            {
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed && this.allowDrag)
            {
                Point currentPosition = e.GetPosition(this);

                // Moving past the system minimum drag distance on either axis since the last press
                // starts the drag.
                if ((Math.Abs(this._lastGridMouseDown.X - currentPosition.X) > SystemParameters.MinimumHorizontalDragDistance) ||
                    (Math.Abs(this._lastGridMouseDown.Y - currentPosition.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    if (this.SelectedItems.Count > 0)
                    {
                        // Get the selected rows
                        object[] selectedItems = new object[this.SelectedItems.Count];
                        this.SelectedItems.CopyTo(selectedItems, 0);

                        if (selectedItems.ArrayAny())
                        {
                            // Capture taken in OnMouseDown is released first so the drag operation
                            // can track the pointer.
                            this.ReleaseMouseCapture();

                            // Package the data.
                            DataObject data = new DataObject(selectedItems[0].GetType(), selectedItems);

                            // Inititate the drag-and-drop operation.
                            DragDrop.DoDragDrop(this, data, DragDropEffects.Move);
                        }
                    }
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            this.allowDrag = false;
            base.OnMouseLeave(e);
        }
        #endregion

        /// <summary>
        /// After a removal, focus moves to a nearby row if its container exists. The row at
        /// NewStartingIndex is tried first without stopping; then the row now at the removed index,
        /// then the one after it, then the one before, stopping at the first that exists.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // if we removed an item select another if we can
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (this.Items.Count > 0)
                {
                    DataGridRow rowToSelect = null;
                    if (e.NewStartingIndex >= 0)
                    {
                        if (this.ItemContainerGenerator.ContainerFromIndex(e.NewStartingIndex) is DataGridRow newItemForSelection)
                        {
                            rowToSelect = newItemForSelection;
                        }

                        if (rowToSelect != null)
                        {
                            rowToSelect.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
                        }
                    }

                    // Example: removing row 5 of 10 leaves 9 rows; index 5 now holds the former
                    // row 6, so that row is tried before rows 6 and 4.
                    if (e.OldStartingIndex >= 0 && e.OldStartingIndex < this.Items.Count)
                    {
                        if ((rowToSelect = this.ItemContainerGenerator.ContainerFromIndex(e.OldStartingIndex) as DataGridRow) != null)
                        {
                            rowToSelect.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
                            return;
                        }
                    }

                    if (e.OldStartingIndex + 1 < this.Items.Count)
                    {
                        if ((rowToSelect = this.ItemContainerGenerator.ContainerFromIndex(e.OldStartingIndex + 1) as DataGridRow) != null)
                        {
                            rowToSelect.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
                            return;
                        }

                    }

                    if (e.OldStartingIndex - 1 >= 0)
                    {
                        if ((rowToSelect = this.ItemContainerGenerator.ContainerFromIndex(e.OldStartingIndex - 1) as DataGridRow) != null)
                        {
                            rowToSelect.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
                        }
                    }
                }
            }
        }

        #region [Context Menus]

        #region [Properties]
        /// <summary>
        /// Header resource keys of added columns, each new one put in front of the earlier ones:
        /// adding A then B gives "B;A;".
        /// </summary>
        string allColumnsHeaders;
        string AllColumnsHeaders
        {
            get { return allColumnsHeaders; }
            set
            {
                allColumnsHeaders = value;
            }
        }
        #endregion
        /// <summary>
        /// Example: with visible columns A and B the result is ";A;B", with a leading separator;
        /// split readers get an empty first entry, which matches no column.
        /// </summary>
        private void PopulateVisibleColumns()
        {
            string visibleColumns = string.Empty;

            foreach (var column in this.Columns.Where(a => a.Visibility == Visibility.Visible))
            {
                visibleColumns = string.Format("{0};{1}", visibleColumns, DataGridColumnHeaderResource.GetHeaderResource(column));
            }

            this.VisibleColumns = visibleColumns;
        }

        /// <summary>
        /// The click has already toggled IsChecked, so it tells the new state; the Tag holds the
        /// column's header resource key.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var theItem = sender as MenuItem;

            List<string> currentVisibles = VisibleColumns.Split(';').ToList();
            for (int i = 0; i < currentVisibles.Count; i++)
            {
                if (currentVisibles[i] == string.Empty)
                {
                    currentVisibles.RemoveAt(i);
                }
            }

            string changedColumn = theItem.Tag.ToString();
            if ((bool)theItem.IsChecked)
            {
                currentVisibles.Add(changedColumn);
            }
            else
            {
                // Unchecking removes the column only while more than one entry remains, so the
                // last visible column stays.
                if (currentVisibles.Contains(changedColumn) && currentVisibles.Count >1)
                {
                    currentVisibles.Remove(changedColumn);
                }
            }

            string newVisibles = string.Empty;
            foreach (var visibleColumns in currentVisibles)
            {
                // Each entry is put in front of the string built so far, so entries A and B give
                // "B;A;"; order does not matter to VisibleColumnsChanged, which only tests
                // membership.
                newVisibles = string.Format("{0};{1}", visibleColumns, newVisibles);
            }

            VisibleColumns = newVisibles;
        }
        #endregion

        /// <summary>
        /// Keeps the menu in step with the Columns collection, keyed by each column's header
        /// resource key.
        /// </summary>
        private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var column in e.OldItems.OfType<DataGridColumn>())
                {
                    string resourceToRemove = DataGridColumnHeaderResource.GetHeaderResource(column);
                    MenuItem addedItem = theContextMenu.Items.OfType<MenuItem>().FirstOrDefault(a => Object.Equals(a.Tag, resourceToRemove));

                    if (addedItem == null)
                    {
                        continue;
                    }

                    this.theContextMenu.Items.Remove(addedItem);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only the first column of an Add event gets a menu item.
                var dataGridColumn = e.NewItems[0] as DataGridColumn;
                this.AllColumnsHeaders = string.Format("{0};{1}", DataGridColumnHeaderResource.GetHeaderResource(dataGridColumn), AllColumnsHeaders);
                string ColumnHeader = DataGridColumnHeaderResource.GetHeaderResource(dataGridColumn);
                var item = new MenuItem();

                item.IsCheckable = true;
                // The item starts checked unless the column is Hidden or Collapsed.
                item.IsChecked = !dataGridColumn.Visibility.Equals(Visibility.Hidden) && !dataGridColumn.Visibility.Equals(Visibility.Collapsed);
                item.Click += new System.Windows.RoutedEventHandler(this.MenuItem_Click);
                item.Tag = ColumnHeader;

                // The item's text is bound to the localized string named "ColumnHeader_" plus the
                // key, while the Tag keeps the raw key for matching.
                LocalizationHelpers.BindLocalizedStringToObject(item, "ColumnHeader_" + ColumnHeader, "Header");

                this.theContextMenu.Items.Add(item);
            }
        }

        #region [Visible Columns]

        #region [Dependency Property]
        public string VisibleColumns
        {
            get { return (string)GetValue(VisibleColumnsProperty); }
            set { SetValue(VisibleColumnsProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string; the callback runs only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty VisibleColumnsProperty =
            DependencyProperty.Register("VisibleColumns", typeof(string), typeof(CustomDataGrid), new PropertyMetadata(string.Empty, OnVisibleColumnsChanged));

        private static void OnVisibleColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CustomDataGrid)d).VisibleColumnsChanged(e);
        }
        #endregion

        /// <summary>
        /// If no column's header key is in the new list, nothing changes; this covers the empty
        /// default and lists naming no known column. Otherwise columns in the list are shown, all
        /// others collapsed, menu checks are set to match, and the layout is saved.
        /// </summary>
        private void VisibleColumnsChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                var showTheseColumns = e.NewValue.ToString().Split(';');

                if (!this.Columns.Any(a => showTheseColumns.Contains(DataGridColumnHeaderResource.GetHeaderResource(a))))
                    return;

                foreach (var column in Columns)
                {
                    var theHeader = DataGridColumnHeaderResource.GetHeaderResource(column);
                    if (showTheseColumns.Contains(theHeader))
                    {
                        column.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        column.Visibility = Visibility.Collapsed;
                    }
                }

                //Show or hide the column in the drop down
                if (theContextMenu != null)
                {
                    // Every menu item is read as a MenuItem and its Tag must be set; items added
                    // by Columns_CollectionChanged meet both.
                    foreach (MenuItem item in theContextMenu.Items)
                    {
                        var theHeader = item.Tag.ToString();
                        if (showTheseColumns.Contains(theHeader))
                        {
                            item.IsChecked = true;
                        }
                        else
                        {
                            item.IsChecked = false;
                        }
                    }
                }

                // The save makes a visibility change reach ColumnInfoChanged listeners the same
                // way a resize or reorder does.
                SaveColumnInfo();
            }
        } 
        #endregion
    }
}
