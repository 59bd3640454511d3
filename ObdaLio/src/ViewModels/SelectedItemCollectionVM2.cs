using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace ObdaLio.ViewModels
{
    /// <summary>
    /// A check list that follows an observable source: items added to or removed from the source
    /// gain or lose their container, and SelectedItemChanged tells which container was checked or
    /// unchecked.
    /// </summary>
    public class SelectedItemCollectionVM2<T>
    {
        private readonly ObservableCollection<T> _source;
        private readonly ObservableCollection<SelectedItemVM2<T>> _items = new ObservableCollection<SelectedItemVM2<T>>();

        /// <summary>
        /// Containers for the current items are made before subscribing, so items present at
        /// construction are not added twice.
        /// </summary>
        public SelectedItemCollectionVM2(ObservableCollection<T> source)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            _source = source;
            foreach (T item in source)
                _items.Add(Attach(GetItemContainer(item)));
            _source.CollectionChanged += Source_CollectionChanged;
        }

        public event EventHandler<SelectedItemChangedEventArgs<SelectedItemVM2<T>>> SelectedItemChanged;

        /// <summary>
        /// One container per source item, in source order.
        /// </summary>
        public ObservableCollection<SelectedItemVM2<T>> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// The containers that are selected.
        /// </summary>
        public IEnumerable<SelectedItemVM2<T>> SelectedItemVMs
        {
            get { return _items.Where(i => i.IsSelected); }
        }

        /// <summary>
        /// The source items whose containers are selected.
        /// </summary>
        public IEnumerable<T> SelectedItems
        {
            get { return SelectedItemVMs.Select(i => i.Item); }
        }

        /// <summary>
        /// Iterates over a copy, since each change raises SelectedItemChanged and a handler may
        /// change Items.
        /// </summary>
        public void DeselectAll()
        {
            foreach (SelectedItemVM2<T> item in _items.ToList())
                item.IsSelected = false;
        }

        /// <summary>
        /// Makes the container for a source item.
        /// </summary>
        protected virtual SelectedItemVM2<T> GetItemContainer(T item)
        {
            return new SelectedItemVM2<T>(item);
        }

        private SelectedItemVM2<T> Attach(SelectedItemVM2<T> container)
        {
            container.PropertyChanged += Container_PropertyChanged;
            return container;
        }

        private void Detach(SelectedItemVM2<T> container)
        {
            container.PropertyChanged -= Container_PropertyChanged;
        }

        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Inserting at the source's index keeps Items in source order.
                    for (int i = 0; i < e.NewItems.Count; i++)
                        _items.Insert(e.NewStartingIndex + i, Attach(GetItemContainer((T)e.NewItems[i])));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removed items form one run starting at OldStartingIndex, so removing at that
                    // index OldItems.Count times takes out the run. Detaching stops removed
                    // containers from raising SelectedItemChanged.
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        Detach(_items[e.OldStartingIndex]);
                        _items.RemoveAt(e.OldStartingIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    // ObservableCollection reports moves one item at a time, so one container move
                    // mirrors it.
                    _items.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                default:
                    // Replace and Reset: rebuild from the source, keeping the selection of items
                    // that stay.
                    var selected = new HashSet<T>(SelectedItems);
                    // Selection is matched by item equality. If one of several equal items was
                    // selected, all of them are selected after the rebuild.
                    foreach (SelectedItemVM2<T> container in _items)
                        Detach(container);
                    _items.Clear();
                    foreach (T item in _source)
                    {
                        SelectedItemVM2<T> container = GetItemContainer(item);
                        // IsSelected is set before Attach, so the rebuild raises no
                        // SelectedItemChanged.
                        container.IsSelected = selected.Contains(item);
                        _items.Add(Attach(container));
                    }
                    break;
            }
        }

        private void Container_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only selection changes are forwarded, and the event carries the container that
            // changed.
            if (e.PropertyName != "IsSelected")
                return;
            EventHandler<SelectedItemChangedEventArgs<SelectedItemVM2<T>>> handler = SelectedItemChanged;
            if (handler != null)
                handler(this, new SelectedItemChangedEventArgs<SelectedItemVM2<T>>((SelectedItemVM2<T>)sender));
        }
    }
}
