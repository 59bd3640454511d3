using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using ObdaLio.Helpers.WeakEventListener;
using Xunit;

// The collection test forces full collections; on Mono that is run alone, with no other test thread running.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObdaLio.Tests
{
    public class CollectionChangedWeakEventSourceTests
    {
        /// <summary> A source that counts its subscribers. </summary>
        private class CountingSource : INotifyCollectionChanged
        {
            private NotifyCollectionChangedEventHandler _handlers;
            public int Subscribers { get; private set; }

            public event NotifyCollectionChangedEventHandler CollectionChanged
            {
                // Subscribers goes up and down with add and remove, so the test can see when the
                // weak source unsubscribes.
                add { _handlers += value; Subscribers++; }
                remove { _handlers -= value; Subscribers--; }
            }

            public void Raise()
            {
                if (_handlers != null)
                    _handlers(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        [Fact]
        public void ForwardsChangesOfTheCurrentSourceOnly()
        {
            var first = new ObservableCollection<int>();
            var second = new ObservableCollection<int>();
            var weak = new CollectionChangedWeakEventSource();
            object lastSender = null;
            int raised = 0;
            weak.CollectionChanged += (s, e) => { lastSender = s; raised++; };

            weak.SetEventSource(first);
            first.Add(1);
            // Switching sources detaches from the first, so only 1 and 3 are forwarded.
            weak.SetEventSource(second);
            first.Add(2);
            second.Add(3);

            Assert.Equal(2, raised);
            // The sender is the source collection, not the weak source.
            Assert.Same(second, lastSender);
        }

        [Fact]
        public void TheSourceDoesNotKeepTheListenerAlive()
        {
            var source = new CountingSource();
            // Subscribing in a separate, non-inlined method leaves no local in this frame holding
            // the weak source.
            WeakReference listener = Subscribe(source);
            Assert.Equal(1, source.Subscribers);

            // Collect, run finalizers, then collect again, so objects released by finalizers are
            // gone too.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            Assert.False(listener.IsAlive);
            // The source raises with the listener gone. The count back at zero shows the dead
            // handler unsubscribed when it was raised.
            source.Raise();
            Assert.Equal(0, source.Subscribers);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference Subscribe(CountingSource source)
        {
            var weak = new CollectionChangedWeakEventSource();
            weak.CollectionChanged += (s, e) => { };
            weak.SetEventSource(source);
            // Only a weak reference leaves the method, so nothing here keeps the listener alive.
            return new WeakReference(weak);
        }
    }
}
