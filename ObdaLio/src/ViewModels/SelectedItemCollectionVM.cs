using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ObdaLio.ViewModels
{
    /// <summary>
    /// A check list over a fixed set of items: each item gets a container with a selection flag,
    /// and SelectedItemChanged tells which container was checked or unchecked.
    /// </summary>
    public class SelectedItemCollectionVM<T>
    {
        private readonly ObservableCollection<SelectedItemVM<T>> _selectableItems = new ObservableCollection<SelectedItemVM<T>>();

        public SelectedItemCollectionVM(IEnumerable<T> items)
        {
            if (items == null)
                throw new ArgumentNullException("items");
            foreach (T item in items)
            {
                SelectedItemVM<T> container = GetItemContainer(item);
                container.PropertyChanged += Container_PropertyChanged;
                _selectableItems.Add(container);
            }
        }

        public event EventHandler<SelectedItemChangedEventArgs<SelectedItemVM<T>>> SelectedItemChanged;

        public ObservableCollection<SelectedItemVM<T>> SelectableItems
        {
            get { return _selectableItems; }
        }

        /// <summary>
        /// Makes the container for an item; called from the constructor.
        /// </summary>
        protected virtual SelectedItemVM<T> GetItemContainer(T item)
        {
            return new SelectedItemVM<T>() { Item = item };
        }

        private void Container_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "IsSelected")
                return;
            EventHandler<SelectedItemChangedEventArgs<SelectedItemVM<T>>> handler = SelectedItemChanged;
            if (handler != null)
                handler(this, new SelectedItemChangedEventArgs<SelectedItemVM<T>>((SelectedItemVM<T>)sender));
        }
    }
}
