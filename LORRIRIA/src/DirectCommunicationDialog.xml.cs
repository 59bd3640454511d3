/*
 * Keeps the packet list scrolled to its newest entry by subscribing, after the first render, to
 * the item source's change events.
 */
using System.Windows;
using System.Collections.Specialized;
using System.Windows.Controls;

namespace LORRIRIA
{
    public partial class DirectCommunicationDialog : Window
    {
        internal DirectCommunicationDialog()
        {
            InitializeComponent();
        }

        protected override void OnContentRendered(System.EventArgs e)
        {
            // scroll to bottom on rendering of data, if needed
            base.OnContentRendered(e);
            INotifyCollectionChanged notify = this.lstPackets.ItemsSource as INotifyCollectionChanged;

            // Item sources without change notifications get no auto-scroll.
            if (notify != null)
            {
                notify.CollectionChanged += new NotifyCollectionChangedEventHandler(notify_CollectionChanged);
            }
        }

        void notify_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Skips scrolling when a change, such as a clear, leaves the list empty.
            if (lstPackets.Items.Count > 0)
                lstPackets.ScrollIntoView(lstPackets.Items[lstPackets.Items.Count - 1]);
        }
    }
}
