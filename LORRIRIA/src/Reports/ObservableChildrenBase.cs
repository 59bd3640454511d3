/*
 * Keeps a report in step with its collection of view states and passes their changes on to
 * subclasses. Setting Children moves the collection-level handlers to the new collection and
 * replays any views it already holds as an Add. Each added view gets a PropertyChanged handler
 * that forwards to OnViewPropertyChanged, and each removed view loses it. Added views reach
 * ViewStateAdded. Removed views reach ViewStateRemoved, and then math channels drop any dataset
 * they held from a removed dataset view. Dispose detaches the collection-level handlers.
 */
using VelleNix.Helpers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MTCommon;
using LORRIRIA.Reports.DSViewStates;
using System.Windows;
using System.Data.Objects;

namespace LORRIRIA.Reports
{
    public abstract class ObservableChildrenBase : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Assigned only by the Children setter, which keeps the handler subscriptions paired with
        /// the collection in use.
        /// </summary>
        private DataViewChildrenCollection _children;

        /// <summary>
        /// Receives every pPropertyChanged raised by the current collection, with the sender passed
        /// through unchanged.
        /// </summary>
        protected abstract void OnChildrenPropertyChanged(object sender, PropertyChangedEventArgs e);

        public DataViewChildrenCollection Children
        {
            get { return _children; }
            protected set
            {
                // Without this check, setting the same collection again would replay its views as
                // added and attach View_PropertyChanged to each of them a second time.
                if (_children == value)
                    return;

                // The handlers follow the collection, so a replaced collection no longer reports
                // to this report.
                if (_children != null)
                {
                    _children.CollectionChanged -= Children_CollectionChanged;
                    _children.pPropertyChanged -= Children_pPropertyChanged;
                }

                _children = value;

                if (_children != null)
                {
                    _children.CollectionChanged += Children_CollectionChanged;
                    _children.pPropertyChanged += Children_pPropertyChanged;
                    // Views already in the new collection (a restored or a shared one) are
                    // announced as added, so the report builds its providers, rows or columns.
                    if (_children.Count > 0)
                        Children_CollectionChanged(_children, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, _children.ToList()));
                }

                // Raised on every real change, including a change to null.
                OnPropertyChanged("Children");
            }
        }

        /// <summary>
        /// Stops listening to the children; the collection itself is left as it is.
        /// </summary>
        public virtual void Dispose()
        {
            if (_children != null)
            {
                _children.CollectionChanged -= Children_CollectionChanged;
                _children.pPropertyChanged -= Children_pPropertyChanged;
            }
        }

        void Children_pPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnChildrenPropertyChanged(sender, e);
        }

        /// <summary>
        /// Add, Remove and Replace are all handled by reading NewItems and OldItems, new ones
        /// first. A Reset carries neither list, so nothing is wired or unwired for it. A Move lists
        /// the view in both lists, so its handler count is unchanged but both hooks run.
        /// </summary>
        void Children_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // Cast throws if an item is not a ViewStateBase. ToList takes a snapshot before
                // any handler or hook runs.
                var items = e.NewItems.Cast<ViewStateBase>().ToList();
                foreach (ViewStateBase item in items)
                {
                    item.PropertyChanged += View_PropertyChanged;
                }

                // An empty list never reaches the subclass hooks.
                if (items.Count > 0)
                    OnViewStateAdded(items);
            }

            if (e.OldItems != null)
            {
                var items = e.OldItems.Cast<ViewStateBase>().ToList();
                foreach (ViewStateBase item in items)
                {
                    item.PropertyChanged -= View_PropertyChanged;
                }

                if (items.Count > 0)
                    OnViewStateRemoved(items);
            }
        }

        private void OnViewStateAdded(IList<ViewStateBase> addedViews)
        {
            ViewStateAdded(addedViews);
        }

        /// <summary>
        /// The subclass hook runs first, then math channels are cleaned up. For example, removing
        /// the view for channel 2 of dataset D makes every ViewStateMathChannel still in Children
        /// that holds (D, 2) drop that pair.
        /// </summary>
        private void OnViewStateRemoved(IList<ViewStateBase> removedViews)
        {
            ViewStateRemoved(removedViews);

            foreach (DatasetViewState item in removedViews.OfType<DatasetViewState>())
            {
                foreach (ViewStateMathChannel filter in Children.OfType<ViewStateMathChannel>())
                {
                    // The HasDataset guard calls RemoveDataset only on channels that hold this
                    // exact dataset and channel pair.
                    if (filter.HasDataset(item.Dataset, item.ChannelIndex))
                    {
                        filter.RemoveDataset(item.Dataset, item.ChannelIndex);
                    }
                }
            }
        }


        protected virtual void ViewStateAdded(IList<ViewStateBase> addedViews) { }
        protected virtual void ViewStateRemoved(IList<ViewStateBase> removedViews) { }

        private void View_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only views wired in Children_CollectionChanged reach this handler, so the cast holds
            // for them.
            ViewStateBase view = (ViewStateBase)sender;
            OnViewPropertyChanged(view, e);
        }

        protected virtual void OnViewPropertyChanged(ViewStateBase view, PropertyChangedEventArgs args) { }

        public object GetUndoRoot()
        {
            return this;
        }
    }
}
