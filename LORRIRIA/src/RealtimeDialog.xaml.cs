/*
 * Sets up a real-time session for a set of devices (delayed start, automatic stop and reading
 * rate), or, in its other mode, only manages alarm rules. The alarm rules are edited in Rules, a
 * deep copy of Preferences.AlarmRules bound to lstRules. Each accepted change writes a fresh deep
 * copy back to Preferences. A cancelled rule dialog reloads Rules from Preferences, which throws
 * away any in-place edits. Rule creation, edits, deletion, enabling and disabling go to the audit
 * trail. The start button checks connectivity and dates before setting DialogResult. The chosen
 * values are exposed through SelectedInterval, StartDate and EndDate.
 */
using VelleNix;
using LORRIRIA.Alarming;
using MTCommon.Extensions;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
    public partial class RealtimeDialog : ObdaLio.IconlessWindow
    {
        #region Members

        /// <summary>
        /// The currently selected devices
        /// </summary>
        private ObservableCollection<Device> currentDevices;
        /// <summary>
        /// Working list bound to lstRules. It is replaced by a new object whenever an edit is
        /// cancelled, so handlers index it afresh each time rather than holding on to it.
        /// </summary>
        private ObservableCollection<AlarmRule> Rules;

        #endregion //Members

        #region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="RealtimeDialog" /> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="devices">The devices.</param>
        public RealtimeDialog(DialogType type, ObservableCollection<Device> devices)
        {
            InitializeComponent();
            currentDevices = devices;
            // A deep copy, so the rule dialogs change only this list until it is saved back to
            // Preferences.
            lstRules.ItemsSource = Rules = Preferences.AlarmRules.DeepCopy();
            if (type == DialogType.RealtimeStart)
            {
                Title = Properties.Resources.RealTimeSetup;
                tabParams.Visibility = Visibility.Visible;
                btnClose.Visibility = Visibility.Hidden;
                // The start default of two minutes ahead matches the minimum that
                // dateBox_LostFocus enforces. The stop default is midnight at the start of
                // tomorrow.
                dtStartDate.Value = DateTime.Now.AddMinutes(2);
                dtStopDate.Value = DateTime.Today.AddDays(1);

                List<Device.ReadingRateInfo> rates = new List<Device.ReadingRateInfo>();
                // Only the first device decides the branch. If it is wireless, its own supported
                // rates are offered unfiltered.
                if (currentDevices[0].Features.IsWireless)
                {
                    rates.AddRange(currentDevices[0].SupportedReadingRates);
                }
                else
                {
                    // Candidate intervals in seconds, from 1 second up to 86400 (one day).
                    int[] possibleRates = new[] { 1, 2, 5, 10, 15, 30, 60, 120, 180, 240, 300, 600, 900, 1800, 3600, 7200, 14400, 21600, 28800, 43200, 86400 };

                    for (int i = 0; i < possibleRates.Length; i++)
                    {
                        int rate = possibleRates[i];
                        // A rate is kept only if it lies inside every selected device's
                        // MinInterval..MaxInterval range. For example, ranges 5–3600 and 10–86400
                        // keep 10 through 3600.
                        if (!currentDevices.Any(a => rate < a.Features.RealTime.MinInterval) &&
                            !currentDevices.Any(a => rate > a.Features.RealTime.MaxInterval))    
                        {
                            rates.Add(new Device.ReadingRateInfo(rate));
                        }
                    }
                }

                comboReadingRate.ItemsSource = rates;
                List<Device.ReadingRateInfo> deviceRates = devices.Select(a => a.ReadingRate).Where(a => a != null).ToList();
                // Preselects the first offered rate whose Seconds equals the current reading rate
                // of any device. Devices with no reading rate are ignored.
                Device.ReadingRateInfo match = rates.FirstOrDefault(a => deviceRates.Any(r => r.Seconds == a.Seconds));

                if (match == null)
                {
                    // With no match, the first entry is chosen, which is the shortest interval in
                    // the filtered wired list.
                    comboReadingRate.SelectedIndex = 0;
                }
                else
                {
                    comboReadingRate.SelectedItem = match;
                }
            }
            else
            {
                tabs.SelectedItem = tabAlarmRules;
                // Rules-only mode hides both tab headers and the start and cancel buttons, leaving
                // the alarm rules content and the close button.
                tabParams.Visibility = tabAlarmRules.Visibility = btnStart.Visibility = btnCancel.Visibility = Visibility.Hidden;
                tabs.Background = tabs.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }

            dtStartDate.Format = dtStopDate.Format = Helpers.GetDateTimeFormat();
        }

        #endregion //Initialization

        #region Properties

        /// <summary>
        /// Gets the IntervalInfo corresponding to the selected rate.
        /// </summary>
        /// <value>The selected interval.</value>
        public Device.ReadingRateInfo SelectedInterval
        {
            // Null when nothing is selected in the combo box.
            get { return (Device.ReadingRateInfo)comboReadingRate.SelectedItem; }
        }

        /// <summary>
        /// Gets the Start date and zeros the seconds value
        /// </summary>
        /// <value>The start date.</value>
        public DateTime StartDate
        {
            get
            {
                // Returns MinValueUTC as a marker for an immediate start. Otherwise the seconds
                // are dropped, so 10:15:42 becomes 10:15:00 local time.
                if (rbStartDelay.IsChecked.Value && dtStartDate.Value.HasValue)
                {
                    DateTime value = dtStartDate.Value.Value;
                    return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0, DateTimeKind.Local);
                }
                else
                {
                    return DateTimeExtensions.MinValueUTC;
                }
            }
        }

        /// <summary>
        /// Gets the Stop date and zero's out the seconds value
        /// </summary>
        /// <value>The end date.</value>
        public DateTime EndDate
        {
            get
            {
                // Returns MinValueUTC as a marker for no automatic stop. Otherwise the seconds are
                // truncated as in StartDate.
                if (rbStopAuto.IsChecked.Value && dtStopDate.Value.HasValue)
                {
                    DateTime value = dtStopDate.Value.Value;
                    return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0, DateTimeKind.Local);
                }
                else
                {
                    return DateTimeExtensions.MinValueUTC;
                }
            }
        }
        #endregion //Properties

        private void dateBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is ActiproSoftware.Windows.Controls.Editors.DateTimeEditBox dateBox))
                return;

            // An empty value, or one less than two minutes ahead, is pushed to two minutes from
            // now. For example, now plus 90 seconds becomes now plus 2 minutes.
            if (!dateBox.Value.HasValue || (dateBox.Value.Value - DateTime.Now).TotalMinutes < 2)
            {
                dateBox.Value = DateTime.Now.AddMinutes(2);
            }
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // Counts devices without a COM connection. MiWiDevice instances are not counted as
            // disconnected.
            if (currentDevices.Count(a => !a.COMConnected && !(a is MiWiDevice)) is int disCount && disCount > 0)
            {
                // If every device is disconnected the start is refused. If only some are, the user
                // decides whether to go on.
                if (disCount == currentDevices.Count)
                {
                    MessageBox.Show(Properties.Resources.AllDevicesDisconnected, Properties.Resources.DisconnectedDevices);
                    return;
                }
                else
                {
                    if (MessageBox.Show(Properties.Resources.OneOrMoreDevicesDisconnectedStartAnywayConfirm, Properties.Resources.DisconnectedDevices, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }


            // StartDate and EndDate read the controls on each access. Each failed check shows a
            // message and returns, leaving the dialog open for correction.
            if (StartDate != DateTimeExtensions.MinValueUTC && StartDate <= DateTime.Now)
            {
                MessageBox.Show(Properties.Resources.StartDateIsTooEarly);
                return;
            }

            if (EndDate != DateTimeExtensions.MinValueUTC && EndDate <= DateTime.Now)
            {
                MessageBox.Show(Properties.Resources.StopDateTooEarly);
                return;
            }

            // The order of start and stop is only checked for a delayed start. With an immediate
            // start, the previous check already requires the stop to be in the future.
            if (StartDate != DateTimeExtensions.MinValueUTC)
            {
                if (EndDate != DateTime.MinValue && EndDate <= StartDate)
                {
                    MessageBox.Show(Properties.Resources.StopDateMustBeAfterStartDate);
                    return;
                }
            }

            // Setting DialogResult closes the modal window, which passes through OnClosing.
            DialogResult = true;
        }

        #region Alarming

        /// <summary>
        /// Called when the window is closing and saves the new alarm rules to the preferences file, so they are not lost.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // The current rules are saved again on close. Setting DialogResult in btnStart_Click
            // also closes the window and comes
            // through here.
            Preferences.AlarmRules = Rules.DeepCopy();
        }
       

        /// <summary>
        /// Adds a new alarm rule
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewAlarmRule_Click(object sender, RoutedEventArgs e)
        {
            // The selection index is kept so it can be restored after the list is refreshed or
            // rebound.
            int sel = lstRules.SelectedIndex;
            AlarmRule rule = new AlarmRule();
            AlarmRuleDialog dlg;

            // The dialog fills in this new rule object directly; false marks it as a new rule
            // rather than an edit.
            dlg = new AlarmRuleDialog(currentDevices, rule, false);
            dlg.Owner = this;
            dlg.ShowDialog();

            if (dlg.DialogResult.Value)
            {
                Rules.Add(rule);
                Preferences.AlarmRules = Rules.DeepCopy();
            }
            else
            {
                // On cancel, Rules and the list binding are reloaded from the saved preferences.
                lstRules.ItemsSource = Rules = Preferences.AlarmRules.DeepCopy();
            }

            // Moving down only makes sense once there are at least two rules.
            if (lstRules.Items.Count > 1)
            {
                btnMoveDown.IsEnabled = true;
            }
            lstRules.Items.Refresh();
            lstRules.SelectedIndex = sel;
            if (dlg.DialogResult.Value)
            {
                // The creation is only audited when the dialog was accepted and the rule was
                // added.
                Secure.WriteToAuditTrail(String.Format(AuditTrailRes.AlarmRuleCreatedFormat, rule.Name));
            }
        }

        /// <summary>
        /// Updates the currently selected alarm rule
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditAlarmRule_Click(object sender, RoutedEventArgs e)
        {
            int sel = lstRules.SelectedIndex;
            if (sel < 0) return;
            // The dialog edits this object in place. On OK the list already holds the changes and
            // only needs saving. On cancel, the reload below discards them.
            AlarmRule rule = Rules[sel];
            AlarmRuleDialog dlg;

            dlg = new AlarmRuleDialog(currentDevices, rule, true);
            dlg.Owner = this;
            dlg.ShowDialog();
            if (dlg.DialogResult.Value)
            {
                Preferences.AlarmRules = Rules.DeepCopy();
                Secure.WriteToAuditTrail(String.Format(AuditTrailRes.AlarmRuleModifiedFormat, rule.Name));
            }
            else
            {
                lstRules.ItemsSource = Rules = Preferences.AlarmRules.DeepCopy();
            }
            lstRules.SelectedIndex = sel;
        }

        /// <summary>
        /// Deletes the selected alarm rule
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteAlarmRule_Click(object sender, RoutedEventArgs e)
        {
            if (lstRules.SelectedItem == null ||
                MessageBox.Show(AlarmRuleRes.ConfirmDeleteAlarmRule, Properties.Resources.AreYouSure, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // The rule is removed by reference from the working list, then the shortened list is
            // saved.
            AlarmRule rule = lstRules.SelectedItem as AlarmRule;
            Rules.Remove(rule);
            // With fewer than two rules left, there is nothing to move down.
            if (Rules.Count < 2)
            {
                btnMoveDown.IsEnabled = false;
            }
            Preferences.AlarmRules = Rules.DeepCopy();
            ExtensionMethods.Refresh(lstRules);
            Secure.WriteToAuditTrail(String.Format(AuditTrailRes.AlarmRuleDeletedFormat, rule.Name));
        }

        /// <summary>
        /// Duplicates the selected alarm rule.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void DuplicateAlarmRule_Click(object sender, RoutedEventArgs e)
        {
            if (!(lstRules.SelectedItem is AlarmRule rule))
            {
                return;
            }

            // Edits go to a clone, so the selected rule stays unchanged if the dialog is
            // cancelled.
            AlarmRule newRule = (AlarmRule)rule.Clone();
            AlarmRuleDialog dlg;

            dlg = new AlarmRuleDialog(currentDevices, newRule, false);
            dlg.Owner = this;
            // ShowDialog returns a nullable bool, and only true counts as accepted. On any other
            // result the clone is dropped and nothing is saved.
            if (dlg.ShowDialog() == true)
            {
                // The copy starts untriggered, with no last trigger time, whatever state the
                // source rule had.
                newRule.HasTriggered = false;
                newRule.LastTrigger = DateTimeExtensions.MinValueUTC;

                Rules.Add(newRule);
                Preferences.AlarmRules = Rules.DeepCopy();
                lstRules.SelectedItem = newRule;
                Secure.WriteToAuditTrail(String.Format(AuditTrailRes.AlarmRuleCreatedFormat, newRule.Name));
            }
        }

        /// <summary>
        /// Moves the selected alarm rule up
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveAlarmRuleUp_Click(object sender, RoutedEventArgs e)
        {
            MoveAlarmRule(-1);
            // After a successful move up, at least one rule lies below the selection, so moving
            // down is possible again.
            btnMoveDown.IsEnabled = true;
        }

        /// <summary>
        /// Moves the selected alarm rule down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveAlarmRuleDown_Click(object sender, RoutedEventArgs e)
        {
            MoveAlarmRule(1);
            // Once the selection reaches the last row, the move-down button is disabled.
            if (lstRules.SelectedIndex == lstRules.Items.Count - 1)
            {
                btnMoveDown.IsEnabled = false;
            }
        }

        /// <summary>
        /// Called when move alarm rule up/down is clicked
        /// </summary>
        /// <param name="modifier"></param>
        private void MoveAlarmRule(int modifier)
        {
            // modifier is -1 for up and +1 for down. Moves that would leave the list are ignored.
            // For example, with three rules and the last selected, +1 gives index 3, which is past
            // max 2, so nothing moves.
            if (lstRules.Items.Count <= 1)
                return;

            int oldIndex = lstRules.SelectedIndex;
            int newIndex = oldIndex + modifier;
            int max = lstRules.Items.Count - 1;

            if (oldIndex < 0 || oldIndex > max || newIndex < 0 || newIndex > max)
                return;

            // The move is made on the bound ObservableCollection, so the list updates from its
            // change notification, and the new order is then saved.
            Rules.Move(oldIndex, newIndex);
            Preferences.AlarmRules = Rules.DeepCopy();

        }

        /// <summary>
        /// Handles the Click event of the btnClearAlarmRules control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btnClearAlarmRules_Click(object sender, RoutedEventArgs e)
        {
            // After confirmation the working list is emptied and the empty list is saved over the
            // stored rules.
            if (MessageBox.Show(AlarmRuleRes.ConfirmClearAllAlarmRules, Properties.Resources.AreYouSure, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Rules.Clear();
                Preferences.AlarmRules = Rules.DeepCopy();
                ExtensionMethods.Refresh(lstRules);
            }
        }
        private void lstRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the move-down button is managed here. It is disabled for a single rule or when
            // the last row is selected, and enabled otherwise. For example, with four rules,
            // selections 0–2 enable it and selection 3 disables it.
            int sel = lstRules.SelectedIndex;
            if (sel < 0) return;
            if (lstRules.Items.Count == 1)
            {
                btnMoveDown.IsEnabled = false;
            }
            else if (sel == 0)
            {
                btnMoveDown.IsEnabled = true;
            }
            else if (sel == lstRules.Items.Count - 1)
            {
                btnMoveDown.IsEnabled = false;
            }
            else
            {
                btnMoveDown.IsEnabled = true;
            }
        }

        // To avoid the issue of showing a blank in the DataGrid, for an alarm, when a user checks the exhibit box itself....
        private void CheckBox_GotFocus(object sender, RoutedEventArgs e)
        {
            lstRules.SelectedItem = (sender as CheckBox).DataContext;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The rule is taken from the checkbox's DataContext. The whole list is saved and the
            // enabling is recorded under that rule's name.
            AlarmRule rule = (sender as System.Windows.Controls.CheckBox).DataContext as AlarmRule;

            Preferences.AlarmRules = Rules.DeepCopy();
            Secure.WriteToAuditTrail(String.Format(AuditTrailRes.AlarmRuleEnabledFormat, rule.Name));
        }


        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirrors CheckBox_Checked: it saves the list and records the disabling of the rule
            // bound to this checkbox.
            AlarmRule rule = (sender as System.Windows.Controls.CheckBox).DataContext as AlarmRule;

            Preferences.AlarmRules = Rules.DeepCopy();
            Secure.WriteToAuditTrail(String.Format(AuditTrailRes.AlarmRuleDisabledFormat, rule.Name));
        }

        #endregion //Alarming
    }
}
