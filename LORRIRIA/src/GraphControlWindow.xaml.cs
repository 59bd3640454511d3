using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using VelleNix.Devices;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Security;

namespace LORRIRIA
{
    /// <summary>
    /// A UserControl that is a part of the control that plots data.
    /// </summary>
    public partial class GraphControlWindow : UserControl
    {
        private PropertyObserver<DataViewChildrenCollection> _observer;

        /// <summary>
        /// The Public Constructor
        /// </summary>
        public GraphControlWindow()
        {
            InitializeComponent();
            DataContextChanged += GraphControlWindow_DataContextChanged;
            ResetObserver();

            CommandBindings.Add(new CommandBinding(ReportCommands.SelectLikeChannels, SelectLikeChannelsCommand_Executed, SelectLikeChannelsCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(ReportCommands.ManageMathChannels, ManageMathChannelsCommand_Executed, ManageMathChannelsCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(ReportCommands.RemoveChannel, RemoveChannelCommand_Executed, RemoveChannelCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(ReportCommands.ReportDeviceProperties, ReportDevicePropertiesCommand_Executed, ReportDevicePropertiesCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(ReportCommands.ToggleChannelVisibility, ToggleVisible_Executed, ToggleVisible_CanExecute));
        }

        private void GraphControlWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ICollectionView view = GraphItems.Items;
            if (view != null)
            {
                // One group per channel header text (the device's serial, ID or name, as its
                // HeaderMode picks), which the group header's checkbox matches. Clear before adding
                // so that repeated DataContext changes do not stack a second level of grouping.
                view.GroupDescriptions.Clear();
                view.GroupDescriptions.Add(new PropertyGroupDescription("ChannelHeaderText"));
            }
            ResetObserver();
        }

        private void ResetObserver()
        {
            if (_observer != null)
            {
                // Detach from the previous report's collection first, or a report that is no
                // longer shown would keep refreshing this list whenever its HeaderMode changes.
                _observer.UnregisterHandler(val => val.HeaderMode);
            }

            if (DataContext != null && DataContext is MTReport)
            {
                _observer = new PropertyObserver<DataViewChildrenCollection>((DataContext as MTReport).Children);
                // Groups are computed only when the view refreshes, so a HeaderMode change would
                // leave the old headers in place without this handler.
                _observer.RegisterHandler(val => val.HeaderMode, val =>
                {
                    // Refresh the headers if the column mode setting changes
                    CollectionViewSource.GetDefaultView(GraphItems.ItemsSource).Refresh();
                });
            }
        }

        /// <summary>
        /// Toggle all channels in the same row.
        /// </summary>
        /// <param name="sender">Row CheckBox</param>
        private void RowCheckBox_Click(object sender, RoutedEventArgs e)
        {
            var mReport = DataContext as MTReport;
            // This query is lazy and runs in the loop. By the time Click fires,
            // CheckBox_PreviewMouseDown has already selected the clicked row.
            var selectedItems = mReport.Children.Where(a => a.IsSelected);
            // The binding has already flipped Visible on the clicked row, so every selected row
            // copies the clicked row's new value rather than toggling on its own.
            var viewState = (e.OriginalSource as FrameworkElement).DataContext as ViewStateBase;

            foreach (var s in selectedItems)
            {
                s.Visible = viewState.Visible;
                WriteVisibilityToggleToAuditTrail(s.Visible, s.Title, mReport.Title);
            }

            CollectionViewSource.GetDefaultView(GraphItems.ItemsSource).Refresh();

            GraphItems.Focus();
        }


        // Disable click if report is locked or trial is expired
        private void HeaderCheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var mReport = DataContext as MTReport;
            if (Secure.IsTrialExpired || mReport.IsLocked || mReport.IsReadOnly)
            {
                // Handling the preview event keeps the checkbox from toggling and stops its Click
                // from firing.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Toggle all channels in the same column.
        /// </summary>
        /// <param name="sender">Column CheckBox</param>
        private void HeaderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            var mReport = DataContext as MTReport;
            var checkBox = (sender as CheckBox);
            // An indeterminate (null) state is treated as unchecked and hides the column.
            var newVisible = checkBox.IsChecked.GetValueOrDefault();
            var headerText = checkBox.Tag.ToString();
            // Channels are matched on header text, because Tag is bound to the group Name.
            var channels = mReport.Children.Where(a => a.ChannelHeaderText == headerText);
            
            if (!newVisible)
            {
                //enumerate the channels in reverse order when hiding them
                channels = channels.Reverse();  
            }
            foreach (ViewStateBase dvs in channels)
            {
                dvs.Visible = newVisible;
                // An audit entry is written for every channel in the column, even one whose
                // visibility did not change.
                WriteVisibilityToggleToAuditTrail(dvs.Visible, dvs.Title, mReport.Title);
            }
            GraphItems.Focus();
        }

        /// <summary>
        /// Commands Can Execute.  If they are multiple rows selected they all toggle to the opposite of the first row selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleVisible_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var mReport = DataContext as MTReport;
            e.CanExecute = mReport?.Children != null && mReport.Children.Any(a => a.IsSelected) && !mReport.IsLocked && !mReport.IsReadOnly;
        }

        /// <summary>
        /// Commands Executed.  Toggle the visibility of selected rows.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleVisible_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var mReport = DataContext as MTReport;
            var first = mReport.Children.FirstOrDefault(a => a.IsSelected);
            // This is null when nothing is selected, and the command then does nothing.
            var firstVisibility = first?.Visible;
            if (firstVisibility != null)
            {
                foreach (ViewStateBase dvs in mReport.Children.Where(a => a.IsSelected))
                {
                    // Every selected row takes the opposite of the first one. For example, if the
                    // first row is visible and another row is hidden, both end up hidden.
                    dvs.Visible = !(bool)firstVisibility;
                    WriteVisibilityToggleToAuditTrail(dvs.Visible, dvs.Title, mReport.Title);
                }
            }
        }

        private void ManageMathChannelsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var mReport = DataContext as MTReport;
            e.CanExecute = (GraphItems.HasItems && mReport != null && !mReport.IsLocked && !mReport.IsReadOnly && !Secure.IsTrialExpired);
        }

        private void ManageMathChannelsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var mcp = new MathChannelProperties(DataContext as MTReport);
            var result = mcp.ShowDialog(); 
        }

        /// <summary>
        /// Remove Data Channel Command: can only execute if more than one Data Channel and at least one selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveChannelCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var mReport = DataContext as MTReport;
            bool enable = mReport?.Children != null && !mReport.IsLocked && !mReport.IsReadOnly && !Secure.IsTrialExpired;
            if (enable)
            {
                // Only DatasetViewState items count here. Requiring selectedCount < channelCount
                // leaves at least one dataset channel after removal. A selection holding no
                // datasets still enables the command.
                var channelCount = mReport.Children.OfType<DatasetViewState>().Count();
                var selectedCount = mReport.Children.SelectedItems.OfType<DatasetViewState>().Count();
                enable &= mReport.Children.SelectedItems.Length != 0 && selectedCount < channelCount;
            }

            e.CanExecute = enable;
        }

        /// <summary>
        /// Remove channel command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveChannelCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var mReport = DataContext as MTReport;
            var dvcc = mReport.Children;
            if (dvcc.Count < 1)
                return;

            // This repeats the rule that a report keeps at least one channel, for when the command
            // runs without its CanExecute check.
            if (dvcc.Count == 1 || dvcc.SelectedItems.Length == dvcc.Count)
            {
                MessageBox.Show(Properties.Resources.ReportMustContainAtLeastOneChannel, Properties.Resources.CannotRemoveChannel, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            
            // Take a snapshot before removing, so the audit loop still has the removed items and
            // does not enumerate a collection that is changing.
            var selected = dvcc.SelectedItems.ToArray();

            dvcc.RemoveMany(selected);

            foreach (ViewStateBase sel in selected)
            {
                Secure.WriteToAuditTrail(String.Format(AuditTrailRes.RemovedChannelFromReportFormat, sel.Title, mReport.Title));
            }
        }

        /// <summary>
        /// Select like channel command can execute.  Select if only one dataset selected.
        /// </summary>
        /// <param name="sender">MainWindow</param>
        /// <param name="e">Executed parameters</param>
        private void SelectLikeChannelsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var mReport = DataContext as MTReport;
            // The command is disabled once every channel is already selected, since there would be
            // nothing left to add.
            e.CanExecute = (mReport != null
                            && !mReport.IsLocked && !mReport.IsReadOnly
                            && mReport.Children != null && mReport.Children.Count > 1
                            && mReport.Children.SelectedItems.Length != mReport.Children.Count
                            && e.Parameter is DatasetViewState
                            && !Secure.IsTrialExpired);
        }

        /// <summary>
        /// Select channel command execute.  Selects all channels of similar unit type.
        /// </summary>
        /// <param name="sender">MainWindow</param>
        /// <param name="e">Executed event arguments</param>
        private void SelectLikeChannelsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var mReport = DataContext as MTReport;
            var dsvs = e.Parameter as DatasetViewState;
            // The parameter's own channel matches too. Matches are added to the current selection,
            // and nothing is deselected.
            var results = mReport.Children.OfType<DatasetViewState>().Where(a => a.Channel.SensorUnit.Type == dsvs.Channel.SensorUnit.Type);
            foreach (var result in results)
            {
                result.IsSelected = true;
            }
        }

        /// <summary>
        ///  Make TextBox editable if report is unlocked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditableText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var mReport = DataContext as MTReport;
            // Edit mode starts only on a single left click of the row that is already selected.
            // The first click just selects it. Handled keeps the ListBox from reacting to the same
            // click.
            if (GraphItems.SelectedItem == (sender as FrameworkElement).DataContext && e.ClickCount == 1 && e.ChangedButton == MouseButton.Left && !Secure.IsTrialExpired && !mReport.IsLocked && !mReport.IsReadOnly)
            {
                (sender as EditableText).IsInEditMode = true;
                e.Handled = true;
            }
        }

        /// <summary>
        ///  Disable if report is locked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var mReport = DataContext as MTReport;
            if (Secure.IsTrialExpired || mReport.IsLocked || mReport.IsReadOnly)
            {
                // Handled in the preview stops the checkbox from toggling, so a locked or
                // read-only report never changes visibility from here.
                e.Handled = true;
                return;
            }

            // A plain click first clears all other selections, so only the clicked row is
            // affected. With Shift or Ctrl the row is added to the existing selection.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift &&
                (Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
            {
                foreach (ViewStateBase dvs in (DataContext as MTReport).Children)
                {
                    dvs.IsSelected = false;
                }
            }
            var checkbox = sender as FrameworkElement;
            if (checkbox != null)
            {
                var curr = (sender as FrameworkElement).DataContext as DatasetViewState;
                if (curr != null)
                    curr.IsSelected = true;
            }
        }

        /// <summary>
        /// Can execute handler for Report Device Properties Command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportDevicePropertiesCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var mReport = DataContext as MTReport;
            // All() is true for an empty selection, but Distinct().Count() == 1 needs at least one
            // item, all from the same Dataset. The Cast is reached only after All() has passed.
            e.CanExecute = GraphItems.SelectedItems.OfType<ViewStateBase>().All(a => a is DatasetViewState)
                           && GraphItems.SelectedItems.Cast<DatasetViewState>().Select(a => a.Dataset).Distinct().Count() == 1
                           && !Secure.IsTrialExpired;
        }

        /// <summary>
        /// Executed handler for Report Device Properties Command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportDevicePropertiesCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var mReport = DataContext as MTReport;
            var dvcc = mReport.Children;
            if (dvcc.Count < 1)
                return;

            // The dialog uses the collection's SelectedItem. CanExecute has required all selected
            // items to share one Dataset.
            var dsvs = dvcc.SelectedItem as DatasetViewState;
            if (dsvs == null)
                return;

            // Owning the dialog by the main window keeps it above that window.
            var dialog = new DevicePropertiesDialog(new[] { dsvs.Dataset.Device }, false) { Owner = App.Current.MainWindow };
            dialog.ShowDialog();
        }

        /// <summary>
        /// On MouseLeftButtonDown in the GraphItems [ListBox], resets the
        /// SelectedIndex of every channel to -1.
        /// </summary>
        /// <param name="sender">ListBox [GraphItems]</param>
        /// <param name="e">Mouse Button args</param>
        private void GraphItems_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var mReport = DataContext as MTReport;
            if (mReport == null)
                return;

            foreach (ViewStateBase dvs in mReport.Children)
            {
                // This runs in the preview phase, so every channel's SelectedIndex is reset to -1
                // before the ListBox handles the click.
                dvs.SelectedIndex = -1;
            }
        }

        private void WriteVisibilityToggleToAuditTrail(bool visible, string channelName, string reportTitle)
        {
            // true writes the unhid message, false the hid one. The channel name goes first in the
            // format and the report title second.
            string auditTrailString = visible ? AuditTrailRes.UnhidChannelInReportFormat : AuditTrailRes.HidChannelInReportFormat;
            Secure.WriteToAuditTrail(string.Format(auditTrailString, channelName, reportTitle));
        }
    }
}
