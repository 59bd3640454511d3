using VelleNix;
using MTCommon.Extensions;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace LORRIRIA.DirectoryClasses
{
    /// <summary>
    /// Interaction logic for DirectoryTreeView.xaml
    /// </summary>
    public partial class DirectoryTreeView
    {
        #region Events

        /// <summary>
        /// Occurs when the tree activates.
        /// </summary>
        public static readonly RoutedEvent ActivatedEvent = EventManager.RegisterRoutedEvent("Activated", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(DirectoryTreeView));

        /// <summary>
        /// Occurs when the tree activates.
        /// </summary>
        public event RoutedEventHandler Activated
        {
            add => AddHandler(ActivatedEvent, value);
            remove => RemoveHandler(ActivatedEvent, value);
        }

        /// <summary>
        /// Occurs when files or folders from the explorer are dropped on the tree.
        /// </summary>
        public static readonly RoutedEvent ExplorerDragImportEvent = EventManager.RegisterRoutedEvent("ExplorerDragImport", RoutingStrategy.Direct,
              typeof(ExplorerDragImportEventHandler), typeof(DirectoryTreeView));

        /// <summary>
        /// Occurs when files or folders from the explorer are dropped on the tree.
        /// </summary>
        public event ExplorerDragImportEventHandler ExplorerDragImport
        {
            add => AddHandler(ExplorerDragImportEvent, value);
            remove => RemoveHandler(ExplorerDragImportEvent, value);
        }

        /// <summary>
        /// Provides a security wrapper for raising the <see cref="ExplorerDragImportEvent"/> event.
        /// This event is raised if the application detects an explorer drag.
        /// </summary>
        protected void RaiseExplorerDragImportEvent(IEnumerable<string> files, IEnumerable<string> folders, long id)
        {
            // Routing is Direct, so only handlers attached to this control receive the request.
            // The id is the target folder's DirectoryID.
            ExplorerDragImportEventArgs args
                = new ExplorerDragImportEventArgs(ExplorerDragImportEvent, files, folders, id);
            RaiseEvent(args);
        }

        #endregion Events

        #region Properties

        /// <summary>
        /// Returns the <see cref="TreeView"/> contained in this <see cref="DirectoryTreeView"/>.
        /// </summary>
        public TreeView Tree => this.ViewTree;

        #region Selected Item
        /// <summary>
        /// This is filled only from the TreeView's SelectedItemChanged. Setting it does not change
        /// the tree's selection.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(DirectoryTreeView));

        /// <summary>
        /// Gets or sets the currently selected object in the <see cref="TreeView"/>.
        /// </summary>
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        #endregion Selected Item

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DirectoryTreeView class.
        /// </summary>
        public DirectoryTreeView()
            : base()
        {
            InitializeComponent();

            DataContextChanged += DirectoryTreeView_DataContextChanged;
        }

        private void DirectoryTreeView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DirectoriesViewModel directories = e.NewValue as DirectoriesViewModel;
            if (directories == null)
                return;

            ViewTree.ItemsSource = directories.Directories;
            SetBinding(SelectedItemProperty, new System.Windows.Data.Binding("SelectedDirectory") { Source = directories, Mode = System.Windows.Data.BindingMode.OneWayToSource });
        }

        #endregion Constructors

        #region Drag and Drop

        #region Helper Methods

        private Vector mouseDownPoint;

        private bool _canDrag;

        /// <summary>
        /// Event handler for the Drag Over event.
        /// 
        /// sender - The target TreeViewItem of the drag event.
        /// e.Data - If an instance of Dataset, the Selected dataset is being dragged over the target.
        /// </summary>
        protected void OnDragOver(object sender, DragEventArgs e)
        {
            bool validImport = false;
            if (e.Data.GetDataPresent(typeof(DatasetPreviewViewModel)))
            {
                IEnumerable<DatasetPreviewViewModel> previews = ((object[])e.Data.GetData(typeof(DatasetPreviewViewModel)))
                    .OfType<DatasetPreviewViewModel>();
                DSDirectory dataDir = previews.First().Dataset.Directory;
                Database.Directory targetDir = ((sender as TreeViewItem).Header as DBDirectoryViewModel).Directory;

                // The source folder comes from the first preview only, so all dragged datasets are
                // taken to share one folder. The move is refused if any dragged dataset matches a
                // realtime dataset by database key.
                if (dataDir.DirectoryID == targetDir.DirectoryID
                    || dataDir.GetBaseType() != targetDir.GetBaseType()
                    || previews.Any(a => RealtimeAlarming.RealtimeDatasets.Any(b => ((IHaveDatabaseKey)b.Dataset).DatabaseKey == a.Dataset.DatasetID))
                    || Secure.IsTrialExpired
                    || !Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteDatasets))
                    e.Effects = DragDropEffects.None;
                else
                    e.Effects = DragDropEffects.Move;

                // Marking the event handled stops the tree-level handler from resetting the effect
                // to None.
                e.Handled = true;
            }
            else if (e.Data.GetDataPresent(typeof(ReportDBPreviewViewModel)))
            {
                // Only element 0 is read, so every dragged layout is taken to come from the same
                // folder as the first one.
                RPTDirectory reportDir = ((ReportDBPreviewViewModel)((object[])e.Data.GetData(typeof(ReportDBPreviewViewModel)))[0]).Report.Directory;
                Database.Directory targetDir    = ((sender as TreeViewItem).Header as DBDirectoryViewModel).Directory;

                if (reportDir.DirectoryID != targetDir.DirectoryID
                    && reportDir.GetBaseType() == targetDir.GetBaseType()
                    && !Secure.IsTrialExpired
                    && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports))
                {
                    e.Effects = DragDropEffects.Move;
                }
                else
                    e.Effects = DragDropEffects.None;

                e.Handled = true;
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                if (((sender as TreeViewItem).Header as DBDirectoryViewModel)?.Directory == DatabaseManager.RecycleDSDirectory || Secure.IsTrialExpired)
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                    return;
                }

                validImport = false;

                string extension = string.Empty;
                // One acceptable entry is enough and ends the scan. An entry without an extension
                // must be an existing folder; any other entry must end in ".mef", compared in
                // lower case. For example, [notes.txt, run.MEF] gives Copy. A folder named
                // "data.v2" has the extension ".v2", so it counts as neither.
                foreach (string path in e.Data.GetData(DataFormats.FileDrop) as string[])
                {
                    if ((extension = Path.GetExtension(path)) == string.Empty)
                        validImport |= System.IO.Directory.Exists(path);
                    else
                        validImport |= (extension.ToLower()).CompareTo(".mef") == 0;

                    if (validImport)
                        break;
                }
 
                if (!validImport)
                    e.Effects = DragDropEffects.None;
                else
                    e.Effects = DragDropEffects.Copy;

                e.Handled = true;
            }
        }

        /// <summary>
        /// Event handler for the Drop event.
        /// 
        /// sender - The target TreeViewItem of the drop event.
        /// e.Data - If an instance of Dataset, the Selected dataset is being dropped on the target.
        /// </summary>
        protected void OnDrop(object sender, DragEventArgs e)
        {
            TreeViewItem target = sender as TreeViewItem;
            if (e.Data.GetDataPresent(typeof(DatasetPreviewViewModel)))
            {
                IEnumerable<DatasetPreviewViewModel> previews = ((object[])e.Data.GetData(typeof(DatasetPreviewViewModel)))
                    .Cast<DatasetPreviewViewModel>();

                (target.Header as DSDirectoryViewModel).CopyObjectsHere(previews);
                
                e.Handled = true;
            }
            else if (e.Data.GetDataPresent(typeof(ReportDBPreviewViewModel)))
            {
                IEnumerable<ReportDBPreviewViewModel> layouts = ((object[])e.Data.GetData(typeof(ReportDBPreviewViewModel)))
                    .Cast<ReportDBPreviewViewModel>();

                (target.Header as RPTDirectoryViewModel).CopyObjectsHere(layouts);

                e.Handled = true;
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                
                // These filters repeat the DragOver test, so entries that failed it are silently
                // left out. Both sequences are deferred LINQ queries, so Directory.Exists runs
                // again each time a handler enumerates them.
                IEnumerable<string> datasets = files.Where(a =>  Path.HasExtension(a) &&
                                                Path.GetExtension(a).ToLower() == ".mef");
                IEnumerable<string> folders = files.Where(a => !Path.HasExtension(a)
                                                         && System.IO.Directory.Exists(a));

                long id = ((sender as TreeViewItem).Header as DBDirectoryViewModel).Directory.DirectoryID;

                RaiseExplorerDragImportEvent(datasets, folders, id);
            }
        }

        #endregion Helper Methods

        #region DragDrop Events
        private void TreeViewItem_Drop(object sender, DragEventArgs e)
        {
            TreeViewItem treeItem = sender as TreeViewItem;
            const bool highlight = false;

            // Clear the drag highlight before handling the drop, whichever branch runs.
            TreeItemVisual.SetIsDragOver(treeItem, highlight);

            // We always destroy (hide) the drag adorner, no matter what type the object might have.
            DragAdornerManager.DestroyAdorner();

            string[] formats = e.Data.GetFormats();

            // On drop every format is scanned, not just the first. Any folder type found takes
            // priority over the dataset, layout and file branches in OnDrop.
            for (int i = 0; i < formats.Length; i++)
            {
                Type type = Type.GetType(formats[i]);

                if (type != null && type.IsClassOrSubclassOf(typeof(DirectoryViewModel)))
                {
                    DBDirectoryViewModel atomToDrop = (DBDirectoryViewModel)e.Data.GetData(type);
                    DBDirectoryViewModel atomTarget = (sender as TreeViewItem).Header as DBDirectoryViewModel;

                    // The copy rule is checked again at drop time, and nothing is moved if it
                    // fails.
                    if (!atomTarget.CanCopyHere(atomToDrop))
                        return;

                    atomTarget.CopyFolderHere(atomToDrop);
                    e.Handled = true;
                    return;
                }
            }
            
            OnDrop(sender, e);
        }

        private void TreeViewItem_DragOver(object sender, DragEventArgs e)
        {
            TreeViewItem treeItem = sender as TreeViewItem;
            const bool highlight = true;

            TreeItemVisual.SetIsDragOver(treeItem, highlight);

            // Only the first data format is resolved to a type. A drag started in this tree
            // registers the item under its type's full name, so a folder view model resolves here.
            // Explorer file lists never resolve to a type and fall through to OnDragOver.
            Type type = Type.GetType(e.Data.GetFormats()[0]);

            if (type != null && type.IsClassOrSubclassOf(typeof(DBDirectoryViewModel)))
            {
                DBDirectoryViewModel groupToDrop = (DBDirectoryViewModel)e.Data.GetData(type);
                DirectoryViewModel atomTarget  = (sender as TreeViewItem).Header as DirectoryViewModel;
                e.Effects = atomTarget.CanCopyHere(groupToDrop) ? DragDropEffects.Move : DragDropEffects.None;
                e.Handled = true;
            }
            else
            {
                // Refuse the drop and mark the event handled before delegating, so a format that
                // none of OnDragOver's branches recognise stays refused.
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                OnDragOver(sender, e);
            }

            // Update the position of the DragAdorner
            if (type != null && e.Effects != DragDropEffects.None)
            {
                object droppedObject = e.Data.GetData(type);
                DragAdornerManager.Update(e.GetPosition(DragAdornerManager.ViewLayer), droppedObject, (sender as TreeViewItem).Header as IAcceptDragPreviews);
            }
        }

        private void TreeViewItem_DragLeave(object sender, DragEventArgs e)
        {
            TreeViewItem treeItem = sender as TreeViewItem;
            const bool highlight = false;

            TreeItemVisual.SetIsDragOver(treeItem, highlight);

            // Destroy the Drag Adorner made visible in the DragOver event handler.
            DragAdornerManager.DestroyAdorner();
        }

        private void ViewTree_MouseEnter(object sender, MouseEventArgs e)
        {
            // Entering the tree disarms dragging, so a button already held down when the pointer
            // comes in cannot start a drag.
            this._canDrag = false;
        }

        private void ViewTree_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || !_canDrag || Secure.IsTrialExpired)
                return;

            Vector diff = (Vector)e.GetPosition(this) - mouseDownPoint;

            // The drag threshold compares straight-line distance with the sum of both system
            // minimums. For example, with 4 and 4, the pointer must travel more than 8 px.
            if (diff.Length > (SystemParameters.MinimumHorizontalDragDistance
                              + SystemParameters.MinimumVerticalDragDistance))
            {
                if (SelectedItem != null)
                {
                    // DataObject stores the item under its runtime type's full name, which is the
                    // format the item handlers resolve with Type.GetType.
                    var dataObject = new DataObject(SelectedItem);

                    // DoDragDrop does not return until the drag ends, and only Move is offered to
                    // drop targets.
                    DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Move);
                }
            }

            e.Handled = true;
        }

        private TreeViewItem GetItemFromSource(FrameworkElement source)
        {
            TreeViewItem item = null;
            FrameworkElement element = source;

            // The search starts at the parent, so a source that is itself a TreeViewItem is
            // skipped. It stops at the first non-FrameworkElement ancestor and returns null if no
            // item was found.
            while (element != null && VisualTreeHelper.GetParent(element) != null)
            {
                FrameworkElement el = VisualTreeHelper.GetParent(element) as FrameworkElement;
                element = el;
                TreeViewItem i = element as TreeViewItem;

                if (i != null)
                {
                    item = i;
                    break;
                }
            }

            return item;
        }

        private void ViewTree_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button disarms dragging until the next left press inside the tree.
            _canDrag = false;
            (e.OriginalSource as FrameworkElement).Focus();
        }

        private void ViewTree_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Buttons other than the left one only select the item under the pointer. They neither
            // arm a drag nor raise Activated.
            if (e.ChangedButton != MouseButton.Left)
            {
                HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, e.GetPosition(this));

                if (hitTestResult != null)
                {
                    TreeViewItem item = GetItemFromSource(hitTestResult.VisualHit as FrameworkElement);

                    if (item != null)
                    {
                        item.IsSelected = true;
                    }
                }
                return;
            }

            // This is stored relative to this control, the same origin MouseMove measures from.
            mouseDownPoint = (Vector)e.GetPosition(this);
            _canDrag = true;

            RaiseEvent(new RoutedEventArgs(ActivatedEvent));
        }

        private void ViewTree_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            HitTestResult result = VisualTreeHelper.HitTest(this, e.GetPosition(this));

            if (result != null)
            {
                TreeViewItem item = GetItemFromSource(result.VisualHit as FrameworkElement);

                if (item != null)
                {
                    item.IsSelected = true;
                }
            }
        }

        private void EditableText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            EditableText atom = sender as EditableText;

            // Edit mode starts only on a left single click on the item that is already selected,
            // so the first click just selects it.
            if (Tree.SelectedItem != atom.DataContext)
                return;

            if (e.ClickCount == 1 && atom.IsEditable && e.ChangedButton == MouseButton.Left)
            {
                atom.IsInEditMode = true;
                e.Handled = true;
            }
        }

        private void TreeViewItem_Unselected(object sender, RoutedEventArgs e)
        {
            if (!(sender is TreeViewItem treeItem)) return;

            TreeItemVisual.SetIsDragOver(treeItem, false);
            e.Handled = true;
        }

        /// <summary>
        /// This handles drags over empty tree space. Item handlers mark the event handled, so their
        /// effects are not overwritten here.
        /// </summary>
        private void ViewTree_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
        }

        private void ViewTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedItem = ViewTree.SelectedItem;
        }

        #endregion DragDrop Events
        #endregion Drag and Drop
    }
}
