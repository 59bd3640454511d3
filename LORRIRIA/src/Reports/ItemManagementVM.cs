/*
 * Generic view model for a dialog that keeps an ordered list of TItem view models. Construction
 * collects one instance of each concrete subclass of TItem as the candidates offered when adding.
 * The add, remove and move commands each call a protected virtual hook (ProcessAddItem,
 * ProcessRemoveItem, ProcessMove) before changing Items, so a subclass can keep its own model in
 * step, and GetItemVM supplies the view model for each added item. SelectedItem and the cached
 * _selectedIndex decide which commands are enabled and where selection goes after a change.
 * Dispose disposes each item view model that implements IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MTCommon;
using ObdaLio.Helpers;
using LORRIRIA.Controls;
using LORRIRIA.Reports.Statistics.StatTypes;
using ObdaLio.ViewModels;
using System.Windows;
using System.Reflection;

namespace LORRIRIA.Reports
{
    public abstract class ItemManagementVM<TItem> : NotifyPropertyChangedBase, ISelectedItem<ViewModelBase<TItem>>, ISelectedVM<TItem>, IDisposable, IAddRemove where TItem : class, IComparable
    {
        public abstract string DialogTitle { get; }

        public abstract string ItemListHeaderText { get; }
        public abstract string PropertiesHeaderText { get; }
        public abstract string SelectionDialogTitle { get; }
        public abstract string NoneAddedText { get; }
        public abstract string NoneSelectedText { get; }

        private readonly ObservableCollection<ViewModelBase<TItem>> _items = new ObservableCollection<ViewModelBase<TItem>>();

        private readonly IEnumerable<TItem> _allAvailableItems;
        private readonly string _displayMemberPath;
        private readonly bool _canRearrange;
        private readonly RelayCommand _addCommand;
        private readonly RelayCommand _removeCommand;
        private readonly RelayCommand _moveUpCommand;
        private readonly RelayCommand _moveDownCommand;
        private bool _addOnLoad;
        private ViewModelBase<TItem> _selectedItem;
        /// <summary>
        /// Cached position of SelectedItem in Items; Move updates it directly because moving an
        /// item leaves SelectedItem unchanged.
        /// </summary>
        private int _selectedIndex;

        protected ItemManagementVM(string displayMemberPath, bool canRearrange = false)
        {
            // Every non-abstract subclass of TItem in its assembly is created through a public
            // parameterless constructor, so a subclass lacking one makes this constructor throw.
            var availableItems = new List<TItem>(
                Assembly.GetAssembly(typeof(TItem)).GetTypes()
                .Where(type => type != typeof(TItem) && type.IsSubclassOf(typeof(TItem)) && !type.IsAbstract)
                .Select(type => Activator.CreateInstance(type, System.Reflection.BindingFlags.Public | BindingFlags.Instance,
                    null, null, System.Threading.Thread.CurrentThread.CurrentCulture) as TItem)
                );
            // Sorting uses TItem's CompareTo and sets the order in which the candidates are
            // offered.
            availableItems.Sort();
            _allAvailableItems = availableItems;

            _displayMemberPath = displayMemberPath;
            _canRearrange = canRearrange;
            _addCommand = new RelayCommand(DoAdd, CanAdd);
            _removeCommand = new RelayCommand(DoRemove, CanRemove);
            _moveUpCommand = new RelayCommand(DoMoveUp, CanMoveUp);
            _moveDownCommand = new RelayCommand(DoMoveDown, CanMoveDown);
        }

        #region Properties

        public bool AddOnLoad
        {
            get { return _addOnLoad; }
            set { _addOnLoad = value; }
        }

        public RelayCommand AddCommand
        {
            get { return _addCommand; }
        }

        public RelayCommand RemoveCommand
        {
            get { return _removeCommand; }
        }

        public RelayCommand MoveUpCommand
        {
            get { return _moveUpCommand; }
        }

        public RelayCommand MoveDownCommand
        {
            get { return _moveDownCommand; }
        }

        public ViewModelBase<TItem> SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                if (_selectedItem == value)
                    return;

                _selectedItem = value;
                // IndexOf gives -1 when value is null, which together with the null checks keeps
                // the move commands disabled.
                _selectedIndex = Items.IndexOf(_selectedItem);

                OnPropertyChanged("SelectedItem");
            }
        }

        public ObservableCollection<ViewModelBase<TItem>> Items { get { return _items; } }

        public string DisplayMemberPath { get { return _displayMemberPath; } }
        public bool CanRearrange { get { return _canRearrange; } }

        #endregion

        #region Command methods and processes

        #region Add

        /// <summary>
        /// Always allows adding unless a subclass overrides it.
        /// </summary>
        protected virtual bool CanAdd(object obj)
        {
            return true;
        }

        private void DoAdd(object obj)
        {
            Window win = null;
            var list = new List<TItem>();
            // The selection dialog is shown only when there is more than one candidate; otherwise
            // TItem itself is instantiated directly, so it must be creatable with no arguments,
            // unless TItem is abstract, in which case the single candidate is used.
            // Cancelling the dialog adds nothing.
            if(_allAvailableItems.Count() > 1)
            {
                win = obj as Window;
                var dialog = new ListSelectionDialog(_allAvailableItems, SelectionDialogTitle);
                dialog.Owner = win;
                if (dialog.ShowDialog() == true)
                    foreach (TItem i in dialog.SelectedItems)
                        list.Add(i);
            }
            else if (typeof(TItem).IsAbstract && _allAvailableItems.Any())
                list.Add(_allAvailableItems.First());
            else
                list.Add(Activator.CreateInstance(typeof(TItem)) as TItem);
            foreach (var i in list)
            {
                // The chosen candidate is never added itself; a fresh instance of its runtime type
                // is, so one candidate can be added repeatedly.
                var item = CreateNewItem(i);

                ProcessAddItem(item);
                var vm = GetItemVM(item);
                Items.Add(vm);
            }

            // If nothing was added, for example after a cancelled dialog, this reselects the
            // current last item, or null when Items is empty.
            SelectedItem = Items.LastOrDefault();
        }

        /// <summary>
        /// Requires the runtime type to have a public parameterless constructor.
        /// </summary>
        protected virtual TItem CreateNewItem(TItem selectedItem)
        {
            return Activator.CreateInstance(selectedItem.GetType()) as TItem;
        }

        protected virtual void ProcessAddItem(TItem item) { }

        #endregion

        #region Remove

        protected virtual bool CanRemove(object obj)
        {
            return SelectedItem != null;
        }

        private void DoRemove(object obj)
        {
            var toremove = SelectedItem;
            // The index is taken before removal so that the following item can take over the same
            // slot.
            var index = Items.IndexOf(SelectedItem);

            // The hook sees the model item while its view model is still in Items.
            ProcessRemoveItem(toremove.Item);

            Items.Remove(toremove);

            if (toremove is IDisposable)
                (toremove as IDisposable).Dispose();

            // Example: removing B at index 1 from [A, B, C] selects C at index 1; removing C at
            // index 2 selects the new last item B; removing the only item selects null.
            if (index > Items.Count - 1 || Items.Count == 0)
                SelectedItem = Items.LastOrDefault();
            else
            SelectedItem = Items[index];
        }

        protected virtual void ProcessRemoveItem(TItem item) { }

        #endregion

        #region Move

        #region Up

        private bool CanMoveUp(object obj)
        {
            return SelectedItem != null && _selectedIndex > 0;
        }

        private void DoMoveUp(object obj)
        {
            Move(-1);
        }
        #endregion

        #region Down

        private bool CanMoveDown(object obj)
        {
            return SelectedItem != null && _selectedIndex < Items.Count - 1;
        }

        private void DoMoveDown(object obj)
        {
            Move(1);
        }

        #endregion

        private void Move(int modifier)
        {
            var oldIndex = _selectedIndex;
            // CanMoveUp and CanMoveDown keep the new index within Items; for example, index 2
            // moving up gives ProcessMove(2, 1) before Items.Move(2, 1).
            _selectedIndex += modifier;
            ProcessMove(oldIndex, _selectedIndex);
            Items.Move(oldIndex, _selectedIndex);
        }

        protected virtual void ProcessMove(int oldIndex, int newIndex) { }
        #endregion
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Items are disposed but stay in the collection.
            foreach (var i in Items)
            {
                var t = i as IDisposable;
                if (t != null)
                    t.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Wraps an item for the list; called once per added item, after ProcessAddItem.
        /// </summary>
        protected abstract ViewModelBase<TItem> GetItemVM(TItem item);
    }
}
