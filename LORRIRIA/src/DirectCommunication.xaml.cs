using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;

namespace LORRIRIA
{
	/// <summary>
	/// Interaction logic for DirectCommunication.xaml
	/// </summary>
	public partial class DirectCommunicationDialog : Window
	{
        /// <summary>
        /// Subscribing after rendering, when the list's items source is set; a source without
        /// change notification gets no auto-scroll.
        /// </summary>
        protected override void OnContentRendered(System.EventArgs e)
        {
            base.OnContentRendered(e);

            //set up notification for when packets are added so the listbox can be scrolled to the most recently added packet
            INotifyCollectionChanged listnotify = lstPackets.ItemsSource as INotifyCollectionChanged;
            if (listnotify != null)
                listnotify.CollectionChanged += new NotifyCollectionChangedEventHandler(notify_CollectionChanged);
        }

        /// <summary>
        /// Keeps the newest packet in view after every collection change.
        /// </summary>
        void notify_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (lstPackets.Items.Count > 0)
                lstPackets.ScrollIntoView(this.lstPackets.Items[lstPackets.Items.Count - 1]);
        }
	}
}
