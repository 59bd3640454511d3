/*
 * Window logic for managing items. On load it runs the view model's add command when AddOnLoad is
 * set, passing this window as owner for any selection dialog, then focuses the first entry.
 * Closing disposes a disposable view model first.
 */
using System;
using MTCommon;
using System.Windows;
using System.Windows.Controls;
using ObdaLio;
using System.Windows.Media.Effects;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Interaction logic for ItemManagementDialog.xaml
    /// </summary>
    public partial class ItemManagementDialog : IconlessWindow
    {
        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as IAddRemove;
            if (vm != null && vm.AddOnLoad)
                vm.AddCommand.Execute(this);
            if (lst.HasItems)
            {
                // The container is null if it has not been generated yet.
                var item = lst.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (item != null)
                    item.Focus();
            }
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var d = DataContext as IDisposable;
            if (d != null)
                d.Dispose();
            Close();
        }
    }
}
