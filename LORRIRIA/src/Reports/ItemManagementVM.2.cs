using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Reflection;
using LORRIRIA.Controls;
using ObdaLio.Helpers;
using ObdaLio.ViewModels;
using MTCommon;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Used for creating Item selection panels.
    /// </summary>
    /// <typeparam name="TItem">The object of interest</typeparam>
    public abstract class ItemManagementVM<TItem> : NotifyPropertyChangedBase, ISelectedVM<TItem>, ISelectedItem<ViewModelBase<TItem>>, IAddRemove, IDisposable
        where TItem : class, IComparable
    {
        #region Members
        private ViewModelBase<TItem> _selectedItem;
        private readonly IEnumerable<TItem> _allAvailableItems;
        private readonly string _displayMemberPath;
        private readonly bool _canRearrange;

        private int _selectedIndex;
        private readonly RelayCommand _addCommand, _removeCommand, _moveUpCommand, _moveDownCommand;
        private bool _addOnLoad;
        #endregion

        #region Virtual Members
        /// <summary>
        /// Define the item list header ("xyz" EX: Fields, Groups, etc).
        /// </summary>
        public abstract string DialogTitle { get; }
        /// <summary>
        /// Define the item list header ("xyz" EX: Fields, Groups, etc).
        /// </summary>
        public abstract string ItemListHeaderText { get; }
        /// <summary>
        /// Defines the properties list header ("abc" EX: Analytic, Estimator, etc.).
        /// </summary>
        public abstract string PropertiesHeaderText { get; }
        /// <summary>
        /// Defines the text that will be displayed between the open "(" and closed parentheses ")". 
        /// Will appear on the selection dialog window title.
        /// " MT Reports " + " ("= SelectionDialigTitle + ")"
        /// </summary>
        public abstract string SelectionDialogTitle { get; }
        /// <summary>
        /// Defines the text that will be displayed if the user don't select an item. If no item is selected.
        /// </summary>
        public abstract string NoneAddedText { get; }
        /// <summary>
        /// Defines the text that will be displayed if the user attempts to remove an item without selecting one.
        /// </summary>
        public abstract string NoneSelectedText { get; }
        #endregion

        #region Public Interface
        /// <summary>
        /// Will add an item to the list when the window is initliazed, rather than users having to click the 
        /// add button. This is mainly used for Plot Groups where there must be at least 1 plot group defined.
        /// </summary>
        public bool AddOnLoad
        {
            get { return _addOnLoad; }
            set { _addOnLoad = value; }
        }
        /// <summary>
        /// Calls a window to provide the user with a MDA (Multi-dimentional Analysis) item of interest.
        /// And creates the wrapper VM to contain it to display in the Item List.
        /// </summary>
        public RelayCommand AddCommand
        {
            get { return _addCommand; }
        }
        /// <summary>
        /// This removes the selected item from the Item List.
        /// </summary>
        public RelayCommand RemoveCommand
        {
            get { return _removeCommand; }
        }
        /// <summary>
        /// This moves the selected item UP in the Item List (if applicable).
        /// </summary>
        public RelayCommand MoveUpCommand
        {
            get { return _moveUpCommand; }
        }
        /// <summary>
        /// This moves the selected item DOWN in the Item List (if applicable).
        /// </summary>
        public RelayCommand MoveDownCommand
        {
            get { return _moveDownCommand; }
        }
        /// <summary>
        /// Property for getting or setting the user selected item from the list.
        /// </summary>
        public ViewModelBase<TItem> SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem == value)
                    return;

                _selectedItem = value;
                // The index is cached for the move commands. Move keeps it in step when the
                // selected item moves, since the reference, and so this setter, does not change.
                _selectedIndex = Items.IndexOf(_selectedItem);
                OnPropertyChanged("SelectedItem");
            }
        }
        /// <summary>
        /// An ObservableCollection of ViewModelBase items of MDA items of interest. 
        /// EX: if TItem is a Field this collection will contain Field VMs.
        /// </summary>
        public ObservableCollection<ViewModelBase<TItem>> Items
        {
            get { return _items; }
        }
        /// <summary>
        /// The item member path used to identify the MDA item of interest.
        /// </summary>
        public string DisplayMemberPath
        {
            get { return _displayMemberPath; }
        }

        #endregion
        #region Construction

        /// <summary>
        /// Created at declaration so Items exists before the constructor body runs.
        /// </summary>
        private readonly ObservableCollection<ViewModelBase<TItem>> _items = new ObservableCollection<ViewModelBase<TItem>>();
        /// <summary>
        /// ItemManagementVM constructor: Initializes the a new instance of the ItemManagementVM class.
        /// </summary>
        /// <param name="displayMemberPath">The MDA object of interest that will be identified by the item VM</param>
        /// <param name="canRearrange">Determines if an item can be moved up or down in the item list</param>
        protected ItemManagementVM(string displayMemberPath, bool canRearrange = false)
        {
            //this makes it 100% automated with new types added
            _allAvailableItems = new List<TItem>(from t in Assembly.GetAssembly(typeof(TItem)).GetTypes()
                                            where (t == typeof(TItem) || t.IsSubclassOf(typeof(TItem))) && !t.IsAbstract
                                            select Activator.CreateInstance(t, BindingFlags.Public | BindingFlags.Instance, null, null, System.Threading.Thread.CurrentThread.CurrentCulture) as TItem);

            ((List<TItem>)_allAvailableItems).Sort();

            _displayMemberPath = displayMemberPath;
            _canRearrange = canRearrange;

            _addCommand = new RelayCommand(DoAdd, CanAdd);
            _removeCommand = new RelayCommand(DoRemove, CanRemove);
            _moveUpCommand = new RelayCommand(DoMoveUp, CanMoveUp);
            _moveDownCommand = new RelayCommand(DoMoveDown, CanMoveDown);
        }

        public bool CanRearrange
        {
            get { return _canRearrange; }
        }
        #endregion
        #region Event Handlers

        protected virtual bool CanAdd(object obj)
        {
            return true;
        }

        private void DoAdd(object obj)
        {
            List<TItem> items = new List<TItem>();
            // With at most one available type no dialog is shown and that type, or a plain TItem when none, is used. The
            // command parameter owns the dialog when it is a Window, and a cancelled dialog adds
            // nothing.
            if (_allAvailableItems.Count() > 1)
            {
                Window owner = obj as Window;
                ListSelectionDialog dialog = new ListSelectionDialog(_allAvailableItems.Cast<object>(), SelectionDialogTitle) { Owner = owner };
                if (dialog.ShowDialog().GetValueOrDefault())
                    foreach (TItem item in dialog.SelectedItems)
                        items.Add(item);
            }
            else
            {
                items.Add(_allAvailableItems.FirstOrDefault() ?? Activator.CreateInstance(typeof(TItem)) as TItem);
            }

            foreach (TItem item in items)
            {
                // Each pick is a prototype from the available list, so a new instance is made for
                // the list. The hook runs before the item is wrapped and shown.
                var selectedItem = CreateNewItem(item);
                ProcessAddItem(selectedItem);

                var itemVM = GetItemVM(selectedItem);
                Items.Add(itemVM);
            }

            // Selects the last added item, or the last existing one when nothing was added.
            SelectedItem = Items.LastOrDefault();
        }

        /// <summary>
        /// By default this makes a fresh instance of the picked item's runtime type, so state on
        /// the prototype is not carried over.
        /// </summary>
        protected virtual TItem CreateNewItem(TItem selectedItem)
        {
            //if we need to perform any special process, override this and return the new object here
            return Activator.CreateInstance(selectedItem.GetType()) as TItem;
        }

        /// <summary>
        /// Creates the view model that wraps an item for display in the item list.
        /// </summary>
        /// <param name="item">The item to wrap</param>
        /// <returns></returns>
        protected abstract ViewModelBase<TItem> GetItemVM(TItem item);
        protected virtual void ProcessAddItem(TItem item)
        {
        }

        protected virtual bool CanRemove(object obj)
        {
            return SelectedItem != null;
        }

        private void DoRemove(object obj)
        {
            // Assumes a selection, which CanRemove requires. The index is taken before removal so
            // the item that slides into that slot becomes selected.
            ViewModelBase<TItem> vm = SelectedItem;
            int index = Items.IndexOf(SelectedItem);

            // The hook sees the item while its VM is still in Items.
            ProcessRemoveItem(vm.Item);
            Items.Remove(vm);

            // Disposed only after leaving Items, so the list never holds a disposed VM.
            if (vm is IDisposable)
                ((IDisposable)vm).Dispose();

            // Example: removing B from A, B, C selects C; removing C selects B; removing the only
            // item sets the selection to null.
            if (index <= (Items.Count - 1) && Items.Count > 0)
                SelectedItem = Items[index];
            else
                SelectedItem = Items.LastOrDefault();
        }

        /// <summary>
        /// Called after an item has been removed in case you want to do any special processing when an item has removed to the item list.
        /// </summary>
        /// <param name="item">The item removed</param>
        /// <returns></returns>
        protected virtual void ProcessRemoveItem(TItem item)
        { }

        private bool CanMoveUp(object obj)
        {
            return SelectedItem != null && _selectedIndex > 0;
        }

        private void DoMoveUp(object obj)
        {
            Move(-1);
        }

        private bool CanMoveDown(object obj)
        {
            return SelectedItem != null && _selectedIndex < Items.Count - 1;
        }

        private void DoMoveDown(object obj)
        {
            Move(1);
        }

        private void Move(int modifier)
        {
            // _selectedIndex is updated before the hook and the collection move, so ProcessMove
            // gets both the old and new positions. CanMoveUp and CanMoveDown keep the new index
            // within bounds.
            int index = _selectedIndex;
            _selectedIndex += modifier;

            ProcessMove(index, _selectedIndex);

            Items.Move(index, _selectedIndex);
        }

        protected virtual void ProcessMove(int oldIndex, int newIndex)
        { }

        #endregion

        public void Dispose()
        {
            // Only wrapper VMs that implement IDisposable are disposed; Items itself is not
            // cleared.
            foreach (var item in Items)
            {
                if (item is IDisposable)
                    ((IDisposable)item).Dispose();
            }
        }
    }
}
