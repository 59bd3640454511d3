/*
 * Code-behind for a dialog whose packet log list scrolls to its newest entry each time the
 * collection bound to the list changes.
 */
using ObdaLio;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Security;
using System;
using System.Collections.Specialized;
using System.Windows;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for DirectCommunicationDialog.xaml
    /// </summary>
    public partial class DirectCommunicationDialog : Window
    {
        internal DirectCommunicationDialog()
        {
            InitializeComponent();
        }

        //Allows the ListBox for command log to scroll down when
        //new commands are added
        protected override void OnContentRendered(EventArgs e)
        {

            base.OnContentRendered(e);

            // The subscription is made once the content has rendered. If ItemsSource is not an
            // INotifyCollectionChanged at that moment, the list never auto-scrolls.
            INotifyCollectionChanged notify = lstPackets.ItemsSource as INotifyCollectionChanged;
            if (notify != null)
            {
                notify.CollectionChanged += notify_CollectionChanged;
            }
        }

        private void notify_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Guards the empty list, for example after a reset or clear, where indexing Count - 1
            // would throw.
            if (lstPackets.Items.Count > 0)
            {
                lstPackets.ScrollIntoView(lstPackets.Items[lstPackets.Items.Count - 1]);
            }
        }
    }
}
