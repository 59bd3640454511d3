/*
 * Code-behind for the item dialog: on load it may run the view model's add command and focuses the
 * first list entry, and on close it disposes the view model before closing.
 */
using ObdaLio;
using ObdaLio.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Interaction logic for ItemManagementDialog.xaml
    /// </summary>
    public partial class ItemManagementDialog : IconlessWindow
    {
        public ItemManagementDialog()
        {
            InitializeComponent();
        }

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            // A DataContext that does not implement IAddRemove skips the automatic add.
            IAddRemove vm = this.DataContext as IAddRemove;
            
            if (vm != null && vm.AddOnLoad)
                vm.AddCommand.Execute(this);

            if(ItemList.HasItems)
            {
                // ContainerFromIndex returns null while the row's container is not yet generated,
                // so focus is set only when one exists.
                ListBoxItem lbItem = ItemList.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (lbItem != null)
                    lbItem.Focus();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            
            IDisposable dataContext = this.DataContext as IDisposable;
            if (dataContext != null)
            {
                dataContext.Dispose();
            }

            Close();
                
        }




    }
}
