/*
 * Drives a window that manages an ordered list of item view models, along with the generic
 * abstract view model behind it. The view model finds each non-abstract type in TItem's assembly
 * that is TItem or a subclass of it, creates one sample instance of each, and sorts the samples.
 * It then offers commands to add, remove and reorder items, while derived classes supply the
 * texts, wrap items in view models and react to each change. On load the window can start an add
 * at once, and its Close button disposes the view model before closing.
 */
using VelleNix.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using MTCommon;
using ObdaLio;
using ObdaLio.ViewModels;
using ObdaLio.Helpers;
using System.Collections;
using System.Data.Common;
using System.Runtime.CompilerServices;
using global::Auth;
using global::MTCommon;
using System.CodeDom.Compiler;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Emit;
using System.Threading;
using global::ObdaLio.ViewModels;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Interaction logic for ItemManagementDialog.xaml
    /// </summary>
    public partial class ItemManagementDialog : IconlessWindow
    {
        public ItemManagementDialog()
        {
            InitializeComponent();
        }

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window passes itself as the command parameter so that DoAdd can make it the
            // Owner of the selection dialog.
            if (DataContext is IAddRemove datacontext && datacontext.AddOnLoad)
                datacontext.AddCommand.Execute(this);
            // ContainerFromIndex can return null when no container has been generated yet, so the
            // cast and focus are null-conditional.
            if (lst.HasItems) (lst.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem)?.Focus();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as IDisposable)?.Dispose();
            Close();
        }
    }

    public abstract class ItemManagementVM<TItem> : NotifyPropertyChangedBase, ISelectedVM<TItem>, IAddRemove, IDisposable
        where TItem : class, IComparable
    {
        /// <summary>
        /// Holds one sorted sample instance per concrete type, in the order given by TItem's
        /// CompareTo. The samples are shown as choices in the selection dialog and serve only as
        /// type templates for CreateNewItem.
        /// </summary>
        private readonly IEnumerable<TItem> _allAvailableItems;
        private readonly string _displayMemberPath;
        private readonly bool _canRearrange;

        private readonly RelayCommand _addCommand;
        private readonly RelayCommand _removeCommand;
        private readonly RelayCommand _moveUpCommand;
        private readonly RelayCommand _moveDownCommand;

        private readonly ObservableCollection<ViewModelBase<TItem>> _items = new ObservableCollection<ViewModelBase<TItem>>();

        /// <summary>
        /// Caches the position of SelectedItem in Items, and is -1 when nothing is selected. The
        /// SelectedItem setter refreshes it, and Move shifts it by hand because a move keeps the
        /// same selected reference.
        /// </summary>
        private int _selectedIndex;

        public abstract string DialogTitle { get; }
        public abstract string ItemListHeaderText { get; }
        public abstract string PropertiesHeaderText { get; }
        public abstract string SelectionDialogTitle { get; }
        public abstract string NoneAddedText { get; }
        public abstract string NoneSelectedText { get; }

        bool _addOnLoad;
        public bool AddOnLoad
        {
            get
            {
                return _addOnLoad;
            }
            set
            {
                _addOnLoad = value;
            }
        }

        protected ItemManagementVM(string displayMemberPath, bool canRearrange = false)
        {
            // With null constructor arguments, Activator uses a public parameterless constructor,
            // so every matching type needs one.
            var availableItems = Assembly.GetAssembly(typeof(TItem)).GetTypes()
                .Where(t => (t == typeof(TItem) || t.IsSubclassOf(typeof(TItem))) && !t.IsAbstract)
                .Select(t => Activator.CreateInstance(t, BindingFlags.Instance | BindingFlags.Public, null, null, System.Threading.Thread.CurrentThread.CurrentCulture) as TItem).ToList();
            availableItems.Sort();
            _allAvailableItems = availableItems;
            _displayMemberPath = displayMemberPath;
            _canRearrange = canRearrange;

            _addCommand = new RelayCommand(DoAdd, CanAdd);
            _removeCommand = new RelayCommand(DoRemove, CanRemove);
            _moveUpCommand = new RelayCommand(DoMoveUp, CanMoveUp);
            _moveDownCommand = new RelayCommand(DoMoveDown, CanMoveDown);
        }

        protected abstract ViewModelBase<TItem> GetItemVM(TItem item);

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

        private ViewModelBase<TItem> _selectedItem;
        public ViewModelBase<TItem> SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (ReferenceEquals(_selectedItem, value)) return;
                _selectedItem = value;
                _selectedIndex = Items.IndexOf(_selectedItem);
                OnPropertyChanged("SelectedItem");
            }
        }

        public ObservableCollection<ViewModelBase<TItem>> Items
        {
            get { return _items; }
        }

        public string DisplayMemberPath
        {
            get { return _displayMemberPath; }
        }

        public bool CanRearrange
        {
            get { return _canRearrange; }
        }

        protected virtual bool CanAdd(object obj) { return true; }
        private void DoAdd(object obj)
        {
            Window owner;
            var list = new List<TItem>();
            // Without a choice of types, an instance is added directly
            if (_allAvailableItems.Count() <= 1) list.Add(_allAvailableItems.FirstOrDefault() ?? Activator.CreateInstance(typeof(TItem)) as TItem);
            else
            {
                owner = obj as Window;
                // If the user cancels, the list stays empty and nothing is added, but the
                // selection still moves to the last existing item.
                var dialog = new Controls.ListSelectionDialog(_allAvailableItems.Cast<object>(), SelectionDialogTitle, true) { Owner = owner };
                if (dialog.ShowDialog() == true)
                    foreach (TItem item in dialog.SelectedItems)
                        list.Add(item);
            }
            foreach (var newItem in list)
            {
                // The chosen sample only supplies a runtime type: a fresh instance is created,
                // passed to ProcessAddItem, and only then wrapped and appended.
                var createdItem = CreateNewItem(newItem);
                ProcessAddItem(createdItem);
                var itemVM = GetItemVM(createdItem);
                Items.Add(itemVM);
            }
            // After one or more adds, this selects the last newly added item.
            SelectedItem = Items.LastOrDefault();
        }
        protected virtual TItem CreateNewItem(TItem selectedItem)
        {
            return Activator.CreateInstance(selectedItem.GetType()) as TItem;
        }

        protected virtual bool CanRemove(object obj) { return SelectedItem != null; }
        private void DoRemove(object obj)
        {
            var o = SelectedItem;
            var i = Items.IndexOf(SelectedItem);
            // The derived class is told about the removal while the view model is still in Items.
            ProcessRemoveItem(o.Item);
            Items.Remove(o);
            (o as IDisposable)?.Dispose();
            // For example, with three items, removing index 2 leaves Count 2, and since 2 > 1 the
            // new last item is selected. Removing index 0 instead selects Items[0], which is the
            // former second item.
            if (i > Items.Count - 1 || Items.Count == 0)
                SelectedItem = Items.LastOrDefault();
            else
                SelectedItem = Items[i];
        }

        /// <summary>
        /// Both move checks rely on the cached _selectedIndex rather than searching Items.
        /// </summary>
        private bool CanMoveUp(object obj) { return SelectedItem != null && _selectedIndex > 0; }
        private void DoMoveUp(object obj) { Move(-1); }

        private bool CanMoveDown(object obj) { return SelectedItem != null && _selectedIndex < Items.Count - 1; }
        private void DoMoveDown(object obj) { Move(1); }


        /// <summary>
        /// Here modifier is -1 or +1, so for example index 2 moving up gives ProcessMove(2, 1) and
        /// then Items.Move(2, 1). ProcessMove runs before the collection changes, so overrides
        /// still see the old order.
        /// </summary>
        private void Move(int modifier)
        {
            var oldIndex = _selectedIndex;
            _selectedIndex += modifier;
            ProcessMove(oldIndex, _selectedIndex);
            Items.Move(oldIndex, _selectedIndex);
        }

        protected virtual void ProcessAddItem(TItem item) { }
        protected virtual void ProcessRemoveItem(TItem item) { }
        protected virtual void ProcessMove(int oldIndex, int newIndex) { }

        /// <summary>
        /// Only the item view models are disposed; they stay in Items.
        /// </summary>
        public void Dispose()
        {
            foreach (var item in Items)
                if (item is IDisposable disposable)
                    disposable.Dispose();
        }
    }
}
