/*
 * Extends ObservableCollection with bulk AddMany and RemoveMany, which change the inner Items list
 * directly and then notify once instead of once per item. It keeps its own collection-changed and
 * property-changed delegate fields, updated lock-free. It also re-implements
 * INotifyPropertyChanged so that interface subscribers land in its own property-changed list.
 * Single-item changes still go through the base class into the overridden OnCollectionChanged and
 * OnPropertyChanged, so the same handlers see both paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using MTCommon.Extensions;
using System.Windows.Data;
using System.ComponentModel;

namespace LORRIRIA
{
    [Serializable]
    public class AddManyObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty delegate, so it is never null after construction. Fields marked
        /// NonSerialized are not reinitialized by binary deserialization, which is why the raising
        /// code still checks for null.
        /// </summary>
        [NonSerialized]
        private NotifyCollectionChangedEventHandler collectionChanged = delegate { };

        /// <summary>
        /// Occurs when changes occur that affect the collection.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                NotifyCollectionChangedEventHandler d = this.collectionChanged;
                NotifyCollectionChangedEventHandler d2;
                // This is a compare-and-swap loop. If another thread changed the field between the
                // read and the exchange, CompareExchange returns the newer value and the combine
                // is retried on it, so no subscription is lost without taking a lock.
                do
                {
                    d2 = d;
                    NotifyCollectionChangedEventHandler value2 = (NotifyCollectionChangedEventHandler)Delegate.Combine(d2, value);
                    d = System.Threading.Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref this.collectionChanged, value2, d2);
                }
                while (d != d2);
            }
            remove
            {
                // Uses the same retry loop as add, but removes the handler.
                NotifyCollectionChangedEventHandler d = this.collectionChanged;
                NotifyCollectionChangedEventHandler d2;
                do
                {
                    d2 = d;
                    NotifyCollectionChangedEventHandler value2 = (NotifyCollectionChangedEventHandler)Delegate.Remove(d2, value);
                    d = System.Threading.Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref this.collectionChanged, value2, d2);
                }
                while (d != d2);
            }
        }

        /// <summary>
        /// Raises the CollectionChanged event.
        /// </summary>
        /// <param name="e">NotifyCollectionChangedEventArgs</param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler eh = this.collectionChanged;
            if (eh != null)
                eh(this, e);
            // After the handlers run, subscribers also receive an Items property change.
            OnPropertyChanged("Items");
        }
        [NonSerialized]
        private PropertyChangedEventHandler propertyChanged = delegate { };

        public event PropertyChangedEventHandler pPropertyChanged
        {
            add
            {
                PropertyChangedEventHandler d = this.propertyChanged;
                PropertyChangedEventHandler d2;
                do
                {
                    d2 = d;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler) Delegate.Combine(d2, value);
                    d = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, value2, d2);
                }
                while (d != d2);
            }
            remove
            {
                PropertyChangedEventHandler d = this.propertyChanged;
                PropertyChangedEventHandler d2;
                do
                {
                    d2 = d;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler) Delegate.Remove(d2, value);
                    d = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, value2, d2);
                }
                while (d != d2);
            }
        }

        public AddManyObservableCollection() { }
        public AddManyObservableCollection(IEnumerable<T> items) : base(items) { }

        /// <summary>
        /// Returns the subscribers of the given type.
        /// </summary>
        public object[] GetSubscribers(Type t)
        {
            // Static handlers have no Target and are skipped. An object subscribed twice appears
            // twice, and IsClassOrSubclassOf decides which targets match.
            return this.collectionChanged.GetInvocationList()
                .Where(a => a.Target != null && a.Target.GetType().IsClassOrSubclassOf(t))
                .Select(a => a.Target)
                .ToArray();
        }

        protected virtual void OnCollectionChangedAM(NotifyCollectionChangedEventArgs e)
        {
            // The event args are not read; this override point only raises Count and Items through
            // the string overload.
            OnPropertyChanged("Count");
            OnPropertyChanged("Items");
        }

        /// <summary>
        /// Adds a collection to the current collection.
        /// </summary>
        /// <param name="items">IEnumerable</param>
        public void AddMany(IEnumerable<T> items)
        {
            // Items is the inner list, so these inserts raise no per-item events, and OnAddingItem
            // sees each item before it is stored. The sequence is enumerated here and again by
            // each ToList, so it must yield the same items every time.
            foreach (T item in items)
            {
                OnAddingItem(item);
                this.Items.Add(item);
            }

            OnCollectionChangedAM(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items.ToList()));

            // "Refresh" each data-bound item
            if (collectionChanged != null)
            {
                foreach (NotifyCollectionChangedEventHandler eh in collectionChanged.GetInvocationList())
                {
                    // CollectionView targets are refreshed rather than sent a multi-item Add,
                    // which they do not accept. Every other handler gets one Add event listing all
                    // the items; for example, adding three items sends one event with a
                    // three-element list.
                    if (eh.Target is CollectionView) ((CollectionView)eh.Target).Refresh();
                    else eh(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items.ToList()));
                }
            }
        }

        /// <summary>
        /// Removes a collection from the current collection.
        /// </summary>
        /// <param name="items">IEnumerable</param>
        public void RemoveMany(IEnumerable<T> items)
        {
            // Each call removes only the first equal element and skips items that are not present,
            // yet the Remove event below lists every requested item.
            foreach (T item in items)
                this.Items.Remove(item);

            OnCollectionChangedAM(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items.ToList()));

            // "Refresh" each data-bound item
            if (collectionChanged != null)
            {
                foreach (NotifyCollectionChangedEventHandler eh in collectionChanged.GetInvocationList())
                {
                    if (eh.Target is CollectionView) ((CollectionView)eh.Target).Refresh();
                    else eh(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items.ToList()));
                }
            }
        }

        /// <summary>
        /// AddMany calls this hook once per item, before insertion. A single Add goes through the
        /// base class and does not reach it.
        /// </summary>
        protected virtual void OnAddingItem(T item)
        {
            // Do nothing
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">string</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Raises only this class's handlers, not the base class's protected PropertyChanged
            // event.
            PropertyChangedEventHandler eh = this.propertyChanged;
            if (eh != null)
                eh(this, new PropertyChangedEventArgs(propertyName));
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Forwards to the base event first, then to this class's handlers, which include
            // interface subscribers.
            base.OnPropertyChanged(e);
            PropertyChangedEventHandler eh = this.propertyChanged;
            if (eh != null)
                eh(this, e);
        }

        /// <summary>
        /// Re-implementing the interface event sends INotifyPropertyChanged subscriptions, such as
        /// those from bindings, to pPropertyChanged, so both OnPropertyChanged overloads reach
        /// them.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { pPropertyChanged += value; }
            remove { pPropertyChanged -= value; }
        }
    }
}
