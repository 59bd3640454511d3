/*
 * Lets a batch of items be added or removed with one notification per subscriber instead of one
 * per item. The class keeps its own collection-changed and property-changed handler fields,
 * updated by lock-free compare-and-swap loops, and every notification raised here goes through
 * them. AddMany and RemoveMany write straight to the inner list, so no per-item event fires. They
 * then report an "Items" property change and send each collection subscriber either one batch
 * event or, for a CollectionView, a Refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;
using MTCommon.Extensions;

namespace LORRIRIA
{
    [Serializable]
    public class AddManyObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>, INotifyPropertyChanged
    {
        /// <summary>
        /// Stands in for the base event's storage. It is not serialized, so after deserialization
        /// it is null until someone subscribes, which the null checks below cover.
        /// </summary>
        [NonSerialized]
        private NotifyCollectionChangedEventHandler m_CollectionChangedHandler;

        [NonSerialized]
        private PropertyChangedEventHandler m_PropertyChangedHandler;

        public AddManyObservableCollection() : base()
        {
            m_CollectionChangedHandler = new NotifyCollectionChangedEventHandler((a, b) => { });
            m_PropertyChangedHandler = new PropertyChangedEventHandler((a,b) => { });
        }
        public AddManyObservableCollection(IEnumerable<T> items)
            : base(items)
        {
            m_CollectionChangedHandler = new NotifyCollectionChangedEventHandler((a, b) => { });
            m_PropertyChangedHandler = new PropertyChangedEventHandler((a, b) => { });
        }

        public override event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                // Lock-free add: combine onto a snapshot and publish it only if the field still
                // holds that snapshot. Otherwise CompareExchange returns the newer list and the
                // loop retries on it, so a concurrent subscription isn't lost.
                NotifyCollectionChangedEventHandler currentHandler = m_CollectionChangedHandler;
                NotifyCollectionChangedEventHandler previousHandler;
                do
                {
                    previousHandler = currentHandler;
                    NotifyCollectionChangedEventHandler newHandler = (NotifyCollectionChangedEventHandler)Delegate.Combine(previousHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_CollectionChangedHandler, newHandler, previousHandler);
                }
                while (currentHandler != previousHandler);
            }
            remove
            {
                // Same loop using Delegate.Remove; removing a handler that isn't subscribed leaves
                // the list unchanged.
                NotifyCollectionChangedEventHandler currentHandler = m_CollectionChangedHandler;
                NotifyCollectionChangedEventHandler previousHandler;
                do
                {
                    previousHandler = currentHandler;
                    NotifyCollectionChangedEventHandler newHandler = (NotifyCollectionChangedEventHandler)Delegate.Remove(previousHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_CollectionChangedHandler, newHandler, previousHandler);
                }
                while (currentHandler != previousHandler);
            }
        }
        /// <summary>
        /// Replaces the base raise without calling it, so single-item changes from Add, Remove and
        /// the like go to m_CollectionChangedHandler, followed by an "Items" property change.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler temp = m_CollectionChangedHandler;
            if (temp != null)
                temp(this, e);
            OnPropertyChanged("Items");
        }

        /// <summary>
        /// Returns the objects behind the current subscriptions whose type passes
        /// IsClassOrSubclassOf(t); handlers on static methods have no Target and are left out.
        /// </summary>
        public object[] GetSubscribers(Type t)
        {
            return this.m_CollectionChangedHandler.GetInvocationList().Where(a => a.Target != null && a.Target.GetType().IsClassOrSubclassOf(t)).Select(a => a.Target).ToArray();
        }

        protected virtual void OnCollectionChangedAM(NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("Items");
        }

        /// <summary>
        /// Calls OnAddingItem before each item goes into the inner list, with no per-item event. An
        /// empty sequence still produces the notifications, with an empty list. items is enumerated
        /// once for adding and again for each event argument list, so a lazy query is evaluated
        /// several times.
        /// </summary>
        public void AddMany(IEnumerable<T> items)
        {
            foreach (T x in items)
            {
                OnAddingItem(x);
                this.Items.Add(x);
            }
            OnCollectionChangedAM(
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items.ToList()));

            var collectionChangedHandler = m_CollectionChangedHandler;
            if (collectionChangedHandler != null)
            {
                foreach (NotifyCollectionChangedEventHandler item in collectionChangedHandler.GetInvocationList())
                {
                    // WPF's CollectionView rejects change arguments that hold more than one item,
                    // so it is told to rebuild its view instead. Every other handler, including
                    // the empty one set in the constructor, gets one Add event listing all the
                    // items.
                    if (item.Target is System.Windows.Data.CollectionView)
                        ((System.Windows.Data.CollectionView)item.Target).Refresh();
                    else
                        item(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items.ToList()));
                }
            }
        }

        /// <summary>
        /// Each element removes the first matching occurrence, so a value listed twice removes two
        /// copies and a missing value is skipped. The notifications still list every element passed
        /// in, whether it was found or not.
        /// </summary>
        public void RemoveMany(IEnumerable<T> items)
        {
            foreach(T x in items)
                this.Items.Remove(x);
            
            OnCollectionChangedAM(
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items.ToList()));

            var collectionChangedHandler = m_CollectionChangedHandler;
            if (collectionChangedHandler != null)
            {
                foreach (NotifyCollectionChangedEventHandler item in collectionChangedHandler.GetInvocationList())
                {
                    if (item.Target is System.Windows.Data.CollectionView)
                        ((System.Windows.Data.CollectionView)item.Target).Refresh();
                    else
                        item(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items.ToList()));
                }
            }
        }

        protected virtual void OnAddingItem(T item)
        {
            
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler temp = m_PropertyChangedHandler;
            if (temp != null)
                temp(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler pPropertyChanged
        {
            add
            {
                PropertyChangedEventHandler currentHandler = m_PropertyChangedHandler;
                PropertyChangedEventHandler previousHandler;
                do
                {
                    previousHandler = currentHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(previousHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_PropertyChangedHandler, newHandler, previousHandler);
                }
                while (currentHandler != previousHandler);
            }
            remove
            {
                PropertyChangedEventHandler currentHandler = m_PropertyChangedHandler;
                PropertyChangedEventHandler previousHandler;
                do
                {
                    previousHandler = currentHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(previousHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_PropertyChangedHandler, newHandler, previousHandler);
                }
                while (currentHandler != previousHandler);
            }
        }

        /// <summary>
        /// Re-implementing the interface event sends anyone subscribing through
        /// INotifyPropertyChanged into m_PropertyChangedHandler, so they receive what
        /// OnPropertyChanged raises here.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { pPropertyChanged+=value; }
            remove { pPropertyChanged-= value; }
        }
    }

}
