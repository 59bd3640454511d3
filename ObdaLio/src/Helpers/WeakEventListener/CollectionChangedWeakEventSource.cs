using System;
using System.Collections.Specialized;

namespace ObdaLio.Helpers.WeakEventListener
{
    /// <summary>
    /// Forwards CollectionChanged from a long-lived source without letting the source keep the
    /// listener alive. The source holds only a small relay that refers to this object weakly; once
    /// this object is collected, the relay unhooks itself on the source's next change.
    /// </summary>
    public class CollectionChangedWeakEventSource
    {
        private Relay _relay;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Listens to the given source, and stops listening to the previous one. Null stops
        /// listening.
        /// </summary>
        public void SetEventSource(INotifyCollectionChanged source)
        {
            if (_relay != null)
            {
                _relay.Detach();
                _relay = null;
            }
            if (source != null)
                _relay = new Relay(this, source);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null)
                handler(sender, e);
        }

        private sealed class Relay
        {
            private readonly WeakReference _target;
            private INotifyCollectionChanged _source;

            public Relay(CollectionChangedWeakEventSource target, INotifyCollectionChanged source)
            {
                _target = new WeakReference(target);
                _source = source;
                _source.CollectionChanged += Source_CollectionChanged;
            }

            public void Detach()
            {
                if (_source != null)
                {
                    _source.CollectionChanged -= Source_CollectionChanged;
                    _source = null;
                }
            }

            private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                CollectionChangedWeakEventSource target = _target.Target as CollectionChangedWeakEventSource;
                if (target == null)
                    Detach();
                else
                    target.OnCollectionChanged(sender, e);
            }
        }
    }
}
