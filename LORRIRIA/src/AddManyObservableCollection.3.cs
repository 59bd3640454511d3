using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using System.Windows.Data;
using MTCommon.Extensions;

namespace LORRIRIA
{
    //https://social.msdn.microsoft.com/Forums/vstudio/en-US/1863ceac-d0c3-452b-a08c-928aef81e01f/observablecollection-add-list?forum=wpf
    [Serializable]
    public class AddManyObservableCollection<T> : ObservableCollection<T>, INotifyPropertyChanged
    {
        /// <summary>
        /// Handlers are not serialized. After deserialization the constructors do not run, so both
        /// fields start null; the null checks below depend on that.
        /// </summary>
        [NonSerialized]
        private NotifyCollectionChangedEventHandler _CollectionChanged;

        [NonSerialized]
        private PropertyChangedEventHandler _PropertyChanged;

        public AddManyObservableCollection()
        {
            // Starts with a no-op handler so the field is never null after construction.
            // GetSubscribers calls GetInvocationList on it without a check.
            _CollectionChanged = (a, e) => { };
            _PropertyChanged = (a, e) => { };
        }

        public AddManyObservableCollection(IEnumerable<T> items) : base(items)
        {
            _CollectionChanged = (a, e) => { };
            _PropertyChanged = (a, e) => { };
        }

        #region Public Events
        /// <summary>
        /// Subscribers are kept in this class's own field, so every raise has to go through
        /// _CollectionChanged.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { _CollectionChanged += value; }
            remove { _CollectionChanged -= value; }
        }

        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_CollectionChanged != null)
                _CollectionChanged(this, e);
            // "Count" is raised after every single-item change, after the collection-changed
            // handlers have run.
            OnPropertyChanged("Count");
        }

        /// <summary>
        /// Returns the targets of handlers whose target type is t or derives from it. Static
        /// handlers have no target and are skipped. An object subscribed twice appears twice.
        /// </summary>
        public object[] GetSubscribers(Type t)
        {
            return _CollectionChanged.GetInvocationList()
                .Where(t1 => t1.Target != null)
                .Where(del => del.Target.GetType().IsClassOrSubclassOf(t))
                .Select(del => del.Target)
                .ToArray();
        }
        #endregion Public Events

        /// <summary>
        /// Raises only "Count". AddMany and RemoveMany invoke the collection-changed handlers
        /// themselves, so nothing is raised twice.
        /// </summary>
        protected virtual void OnCollectionChangedAM(NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("Count");
        }

        public void AddMany(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                OnAddingItem(item);
                // Writing to the inner list bypasses InsertItem, so no per-item event fires. One
                // notification covers the whole batch.
                this.Items.Add(item);
            }
            // items is enumerated again here and once per handler below. Pass a materialised list
            // so every enumeration yields the same items.
            this.OnCollectionChangedAM(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items.ToList()));


            //NOTE: This code was added to Improve the WPF refreshing after new data is added to a chart.
            //Thus charts refresh themselves afer datapoints are added to the user.
            if (this._CollectionChanged != null)
            {
                // WPF's ListCollectionView rejects change args that carry several items, so views
                // are refreshed instead of being handed the batch.
                foreach (NotifyCollectionChangedEventHandler handler in this._CollectionChanged.GetInvocationList())
                {
                    //NOTE: we need to check if the type of the target is
                    //NOTE: a CollectionView.  CollectionViews raise a 
                    //NOTE: different event then what we are using here.
                    if (handler.Target is CollectionView)
                    {
                        ((CollectionView)handler.Target).Refresh();
                    }
                    else
                    {
                        // The args carry no index. Handlers must treat the items as appended at
                        // the end.
                        handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items.ToList()));
                    }
                }
            }
        }

        public void RemoveMany(IEnumerable<T> items)
        {
            // Each call removes the first equal item. Items not in the list are skipped but are
            // still listed in the Remove notification.
            foreach (T item in items)
                this.Items.Remove(item);
            this.OnCollectionChangedAM(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items.ToList()));

            //This code was copied out of AddMany and had minimal changes applied.
            //NOTE: This code was added to Improve the WPF refreshing after new data is added to a chart.
            //Thus charts refresh themselves afer datapoints are added to the user.
            if (this._CollectionChanged != null)
            {
                foreach (NotifyCollectionChangedEventHandler handler in this._CollectionChanged.GetInvocationList())
                {
                    //NOTE: we need to check if the type of the target is
                    //NOTE: a CollectionView.  CollectionViews raise a 
                    //NOTE: different event then what we are using here.
                    if (handler.Target is CollectionView)
                    {
                        ((CollectionView)handler.Target).Refresh();
                    }
                    else
                    {
                        handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items.ToList()));
                    }
                }
            }
        }

        //NOTE: Added this for the IOT feature, the OnAddingItem within the devicedatview
        //NOTE: OnAddingItem handles adding a loigging device to the IOT settings
        protected virtual void OnAddingItem(T item) { }
        protected void OnPropertyChanged(string propertyName)
        {
            if (_PropertyChanged != null)
                _PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler pPropertyChanged
        {
            add { _PropertyChanged += value; }
            remove { _PropertyChanged -= value; }
        }

        /// <summary>
        /// The interface is reimplemented, so INotifyPropertyChanged subscribers such as WPF
        /// bindings land in _PropertyChanged, not in the base class event. They receive only the
        /// "Count" notifications raised by this class.
        /// </summary>
        event PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                this.pPropertyChanged += value;
            }
            remove
            {
                this.pPropertyChanged -= value;
            }
        }
    }
}
