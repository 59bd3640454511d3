/*
 * Dialog for creating or editing one alarm rule, which is validated before it is accepted. The
 * constructor reconciles each condition's device with the supplied device list and gives a
 * device-less first condition a default device. The Close command is wired to the OK handler, so
 * closing through that command runs the validation. OK_Click checks the rule name, the conditions
 * and the actions in turn, shows one message for the first problem found, and sets DialogResult to
 * true only if every check passes. The rule is edited in place through UserRule, which also
 * becomes the DataContext when the window loads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using VelleNix;
using LORRIRIA.Alarming;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using ObdaLio;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for AlarmRuleDialog.xaml
    /// </summary>
    public partial class AlarmRuleDialog : IconlessWindow
    {
        /// <summary>
        /// Chooses the duplicate-name rule in OK_Click: when editing, one existing rule with the
        /// same name is tolerated.
        /// </summary>
        private bool _isEdit;
        private AlarmRule arp;

        /// <summary>
        /// Conditions whose device equals one in devices are given a new ConditionDevice built from
        /// that device. Those with no match are collected and handed to lstConditions as extra
        /// condition devices.
        /// </summary>
        public AlarmRuleDialog(ObservableCollection<Device> devices, AlarmRule rule, bool isEdit)
        {
            InitializeComponent();

            _isEdit = isEdit;

            // Close is bound to OK_Click with OK_CanExecute as its guard, so this command only
            // runs validation once the name and devices are filled in.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, OK_Click, OK_CanExecute));

            var cd = new ObservableCollection<ConditionDevice>();

            foreach (var condition in rule.AlarmConditions.Where(a => a.ConditionDevice != null && a.ConditionDevice.Device != null))
            {
                // Skips a ConditionDevice that has already been collected, so several conditions
                // sharing one unmatched device add it only once.
                if (cd.Contains(condition.ConditionDevice))
                    continue;

                var device = devices.FirstOrDefault(a => a.Equals(condition.ConditionDevice.Device));
                if (device != null)
                    condition.ConditionDevice = new ConditionDevice(device);
                else
                    cd.Add(condition.ConditionDevice);
            }

            lstConditions.SetDevices(devices);
            lstConditions.ConditionDevices = cd;


            // A new rule may arrive with a first condition that has no device. It gets the first
            // device that is either not a MiWiDevice or is a MiWiDevice with IsMine set. If none
            // qualifies, it stays null and OK_CanExecute keeps the command disabled.
            if (devices.Count > 0 && rule.AlarmConditions.Count > 0 && rule.AlarmConditions[0].ConditionDevice == null)
            {
                var device = devices.FirstOrDefault(a => !(a is MiWiDevice) || ((MiWiDevice) a).IsMine);
                if (device != null)
                    rule.AlarmConditions[0].ConditionDevice = new ConditionDevice(device);
            }

            UserRule = rule;
        }

        #region Properties

        public AlarmRule UserRule
        {
            get { return arp; }
            set { arp = value; }
        }

        #endregion

        #region Methods
        private void AlarmRuleDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding is set here rather than in the constructor. Refresh redraws the condition
            // list after the devices were reassigned.
            DataContext = UserRule;
            lstConditions.Items.Refresh();
        }

        private void OK_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires a non-blank name and a device on every condition. A null condition list
            // also disables the command.
            e.CanExecute = UserRule != null && UserRule.AlarmConditions != null && !string.IsNullOrWhiteSpace(UserRule.Name) && !UserRule.AlarmConditions.Any(a => a.ConditionDevice == null);
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            var validConditions = true;
            var val = true;
            var validAction = true;
            var validAmount = true;
            var validInterval = true;
            IEnumerable<AlarmCondition> conditions;
            AlarmCondition first, last;
            var usedDevices = new List<ConditionDevice>();

            // Names compare case-insensitively. A new rule is rejected on any match. An edited
            // rule is rejected only when two or more rules share the name.
            if (!_isEdit && Preferences.AlarmRules.Any(a => a.Name.Equals(UserRule.Name, StringComparison.InvariantCultureIgnoreCase)) ||
                _isEdit && Preferences.AlarmRules.Count(a => a.Name.Equals(UserRule.Name, StringComparison.InvariantCultureIgnoreCase)) > 1)
            {
                var message = string.Format(AlarmRuleRes.AlarmRuleAlreadyExistsFormat, UserRule.Name);
                MessageBox.Show(message, AlarmRuleRes.AlarmRuleAlreadyExists);
                return;
            }

            // Each failing check sets its own flag and breaks out of the loop, so at most one
            // condition flag ends up false.
            foreach (var test in UserRule.AlarmConditions)
            {
                if (UserRule.AlarmConditions.Count(a => a.Equals(test)) > 1)
                {
                    validConditions = false;
                    break;
                }

                // This check scans the whole list on every pass, not only the current condition.
                // Any ChangesBy condition with a reading of zero or less fails.
                if (UserRule.AlarmConditions.Any(a => !a.IsNoReadingsCheck && a.Threshold == AlarmRuleThreshold.ChangesBy && a.Reading <= 0))
                {
                    val = false;
                    break;
                }

                if (test.IsNoReadingsCheck && test.Interval == AlarmRuleThresholdInterval.Readings)
                {
                    validInterval = false;
                    break;
                }

                if (UserRule.AllConditions)
                {
                    // Groups the conditions on the same ConditionDevice, plus those on a device of
                    // the same model whose Serial is blank.
                    conditions = UserRule.AlarmConditions.Where(a => a.ConditionDevice.Equals(test.ConditionDevice) ||
                        a.ConditionDevice.Device.ModelInformation.Model == test.ConditionDevice.Device.ModelInformation.Model && string.IsNullOrWhiteSpace(a.ConditionDevice.Serial));

                    // A ConditionIndex equal to the device's channel count marks a condition not
                    // tied to one channel index. Such conditions, and Both or Below thresholds,
                    // need an Amount of at least 1.
                    if (test.Threshold == AlarmRuleThreshold.Both || test.Threshold == AlarmRuleThreshold.Below || test.ConditionIndex == test.ConditionDevice.Device.Channels.Count)
                    {
                        if (test.Amount < 1)
                        {
                            validAmount = false;
                            break;
                        }
                    }

                    // Group rules are skipped for a single-member group and for a device whose
                    // group was already checked.
                    if (!(conditions.Count() == 1 || usedDevices.Contains(test.ConditionDevice)))
                    {
                        // Within a group, at most one non-channel condition is allowed. At most
                        // one channel condition each is allowed for Above, Below and ChangesBy.
                        if (conditions.Count(a => a.ConditionIndex == a.ConditionDevice.Device.Channels.Count) > 1 ||
                            conditions.Count(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.Above) > 1 ||
                            conditions.Count(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.Below) > 1 ||
                            conditions.Count(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.ChangesBy) > 1)
                        {
                            validConditions = false;
                            break;
                        }

                        // A group may not mix channel conditions with a non-channel condition.
                        if (conditions.Any(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count) && conditions.Any(a => a.ConditionIndex == a.ConditionDevice.Device.Channels.Count))
                        {
                            validConditions = false;
                            break;
                        }

                        first = conditions.FirstOrDefault(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.Above);
                        last = conditions.FirstOrDefault(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.Below);
                        // Above must sit under Below to form a band. For example, Above 10 with
                        // Below 30 passes, while Above 30 with Below 10 fails because 30 >= 10.
                        if (first != null && last != null && first.Reading >= last.Reading)
                        {
                            validConditions = false;
                            break;
                        }

                        usedDevices.Add(test.ConditionDevice);
                    }
                }
            }

            // At most one Popup action is allowed. Email actions each need a contact email and may
            // not repeat one. Execute actions each need a path and may not repeat one. ToList
            // gives Multivalidate a copy, because it empties the list it receives.
            if (UserRule.Actions.Count(a => a.Action == AlarmRuleAction.Popup) < 2 &&
                Multivalidate(UserRule.Actions.Where(a => a.Action == AlarmRuleAction.EmailText).ToList(), (a, b) =>
                {
                    var testAction = a;
                    return testAction.Contact == null || string.IsNullOrWhiteSpace(testAction.Contact.Email) || b.Count(c => c.Contact != null && string.Equals(c.Contact.Email, testAction.Contact.Email)) > 1;
                }) &&
                Multivalidate(UserRule.Actions.Where(a => a.Action == AlarmRuleAction.Execute).ToList(), (a, b) =>
                {
                    var testAction = a;
                    return string.IsNullOrWhiteSpace(testAction.ExecutablePath) || b.Count(c => string.Equals(c.ExecutablePath, testAction.ExecutablePath)) > 1;
                }))
            {
                // At most one IgnoreFurtherRules action is allowed.
                validAction = UserRule.Actions.Count(a => a.Action == AlarmRuleAction.IgnoreFurtherRules) < 2;
            }
            else
                validAction = false;

            // Messages are shown in a fixed priority order, and only the first failure is
            // reported.
            if (!val)
            {
                MessageBox.Show(AlarmRuleRes.ChangesByMustBeGreaterThanZero, AlarmRuleRes.UnableToSaveAlarmRule);
                return;
            }

            if (!validAmount)
            {
                MessageBox.Show(Resources.AllTimeIntervalsMustBePositive, AlarmRuleRes.UnableToSaveAlarmRule);
                return;
            }

            if (!validInterval)
            {
                MessageBox.Show(Resources.TimeIntervalMustBeSelected, AlarmRuleRes.UnableToSaveAlarmRule);
                return;
            }

            if (!validConditions)
            {
                #region Error Message
                // The same flag covers two cases, so the message depends on whether the rule
                // requires all conditions.
                if (UserRule.AllConditions)
                {
                    MessageBox.Show(AlarmRuleRes.UnabletoSaveAlarmRuleAllConditions, AlarmRuleRes.UnableToSaveAlarmRule);
                    return;
                }
                else
                {
                    MessageBox.Show(AlarmRuleRes.UnableToSaveAlarmRuleDuplicateConditions, AlarmRuleRes.UnableToSaveAlarmRule);
                    return;
                }

                #endregion
            }
            if (!validAction)
            {
                MessageBox.Show(AlarmRuleRes.UnableToSaveAlarmRuleDuplicateActionsNoContactOrExe, AlarmRuleRes.UnableToSaveAlarmRule);
                return;
            }

            // Missing sender settings only produce a warning; saving still goes ahead.
            if (UserRule.Actions.Any(a => a.Action == AlarmRuleAction.EmailText) && !EmailHelper.ValidateEmailSettings())
            {
                MessageBox.Show(Resources.EmailSenderInfoMissing, Resources.MissingEmailSettings, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            DialogResult = true;
        }

        /// <summary>
        /// Takes the head action, tests it against the remaining list (which still includes that
        /// action), then removes it and repeats. The first occurrence of a repeated value therefore
        /// still sees its later copy. For example, emails [x, y, x] fail on the first x, since the
        /// count is 2. Returns true only if no action matches the predicate.
        /// </summary>
        private bool Multivalidate(List<AlarmAction> actions, Func<AlarmAction, List<AlarmAction>, bool> predicate)
        {
            while (actions.Count > 0)
            {
                var action = actions[0];
                if (predicate(action, actions))
                    return false;
                actions.Remove(action);
            }
            return true;
        }

        private void btnEmailSet_Click(object sender, RoutedEventArgs e)
        {
            // Opens the settings dialog modally, owned by this window, with the email tab
            // preselected.
            var dialog = new SettingsDialog { Owner = this, EmailSettingsTab = { IsSelected = true } };
            dialog.ShowDialog();
        }

        #endregion

    }
}
