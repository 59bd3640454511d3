using VelleNix;
using LORRIRIA.Alarming;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for AlarmRuleDialog.xaml
    /// </summary>
    public partial class AlarmRuleDialog : ObdaLio.IconlessWindow
    {
        /// <summary>
        /// Determines if the alarm rule is new or being edited. True for edit and false for new.
        /// </summary>
        private bool _isEdit;

        /// <summary>
        /// The alarm rule that the dialog belongs to.
        /// </summary>
        private AlarmRule _userRule;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmRuleDialog"/> class.
        /// </summary>
        /// <param name="devices">The list of devices connected</param>
        /// <param name="rule">The alarm rule</param>
        /// <param name="isEdit">Flag determining if rule is being edited</param>
        public AlarmRuleDialog(ObservableCollection<Device> devices, AlarmRule rule, bool isEdit)
        {
            InitializeComponent();
            this._isEdit = isEdit;
            // OK uses the Close command, so this binding enables the button only when
            // OK_CanExecute passes and runs OK_Click when it is pressed.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, OK_Click, OK_CanExecute));

            ObservableCollection<ConditionDevice> conditionDevices = new ObservableCollection<ConditionDevice>();

            foreach (AlarmCondition condition in rule.AlarmConditions.Where(a => a.ConditionDevice != null && a.ConditionDevice.Device != null))
            {
                //if condition device not already in list of conditions devices found from new alarm rule dialog
                if (!conditionDevices.Contains(condition.ConditionDevice))
                {
                    // Matches the stored device against the currently connected ones. A match is
                    // re-wrapped so the condition points at the live Device object.
                    Device device = devices.FirstOrDefault(a => a.Equals(condition.ConditionDevice.Device));

                    if (device != null)
                    {
                        // This changes the caller's rule directly, before the user presses OK or
                        // Cancel.
                        condition.ConditionDevice = new ConditionDevice(device);
                    }
                    else
                    {
                        // A stored device with no connected match is kept and handed to
                        // lstConditions as an extra condition device. The Contains check keeps
                        // each one from being added twice.
                        conditionDevices.Add(condition.ConditionDevice);
                    }
                }
            }

            lstConditions.SetDevices(devices);
            lstConditions.ConditionDevices = conditionDevices;

            //default to local VelleNix device device
            if (devices.Count > 0 && rule.AlarmConditions.Count > 0 && rule.AlarmConditions[0].ConditionDevice == null)
            {
                //get first device that isn't a peer device
                Device device = devices.FirstOrDefault(a => !(a is MiWiDevice) || ((VelleNix.MiWiDevice)a).IsMine);

                if (device != null)
                {
                    rule.AlarmConditions[0].ConditionDevice = new ConditionDevice(device);
                }
            }

            this.UserRule = rule;
        }

        #region Methods

        public LORRIRIA.Alarming.AlarmRule UserRule
        {
            get { return this._userRule; }
            set { this._userRule = value; }
        }

        private void AlarmRuleDialog_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = UserRule;
            lstConditions.Items.Refresh();
        }

        /// <summary>
        /// Executes can execute for ok click
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="e">Can execute event args</param>
        private void OK_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK_Click dereferences ConditionDevice on every condition, so no condition may lack a
            // device. An empty condition list still passes.
            e.CanExecute = UserRule != null && UserRule.AlarmConditions != null && !String.IsNullOrWhiteSpace(UserRule.Name) &&
                !UserRule.AlarmConditions.Any(a => a.ConditionDevice == null);
        }

        /// <summary>
        /// Saves the Alarm Rule.
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="e">Routed event args</param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            bool logicTest = true;
            bool thresholdTest = true;
            bool timeTest = true;
            bool noReadingTest = true;
            bool dupeActionTest;

            List<ConditionDevice> condDevices = new List<ConditionDevice>();

            // Names are compared case-insensitively, so "Freezer" clashes with "FREEZER". When
            // editing, one match is allowed and only a second is a clash.
            if (((!_isEdit) && Preferences.AlarmRules.Any(a => a.Name.Equals(UserRule.Name, StringComparison.InvariantCultureIgnoreCase))) ||
                    (_isEdit && Preferences.AlarmRules.Count(a => a.Name.Equals(UserRule.Name, StringComparison.InvariantCultureIgnoreCase)) > 1))
            {
                MessageBox.Show(String.Format(AlarmRuleRes.AlarmRuleAlreadyExistsFormat, UserRule.Name), AlarmRuleRes.AlarmRuleAlreadyExists);
                return;
            }

            // Every check breaks out of the loop, so at most one of the loop flags ends up false.
            // The order of the checks decides which error the user sees.
            foreach (AlarmCondition condition in UserRule.AlarmConditions)
            {
                //for each condition that has the same device, channel and threshold in list of conditions, set logic test to be false
                if (UserRule.AlarmConditions.Count(a => a.Equals(condition)) > 1)
                {
                    logicTest = false;
                    break;
                }

                //Checks if user conditions has Changes By set to 0 or below for ANY entry that isn't a no readings check
                if (UserRule.AlarmConditions.Any(a => !a.IsNoReadingsCheck && a.Threshold == AlarmRuleThreshold.ChangesBy && a.Reading <= 0))
                {
                    thresholdTest = false;
                    break;
                }

                // A no-readings check must use a time interval, not a count of readings.
                if (condition.IsNoReadingsCheck && condition.Interval == AlarmRuleThresholdInterval.Readings)
                {
                    noReadingTest = false;
                    break;
                }

                // The remaining group checks apply only when all conditions must hold.
                if (UserRule.AllConditions)
                {
                    // The group holds conditions on the same condition device, plus those on the
                    // same model with a blank serial. It always includes the current condition.
                    var sameSerialNum = UserRule.AlarmConditions.Where(a => a.ConditionDevice.Equals(condition.ConditionDevice) ||
                        (a.ConditionDevice.Device.ModelInformation.Model == condition.ConditionDevice.Device.ModelInformation.Model && String.IsNullOrWhiteSpace(a.ConditionDevice.Serial)));
                    // ConditionIndex equal to Channels.Count is one past the last channel index.
                    // Conditions with a lower index are on a channel.
                    if (condition.Threshold == AlarmRuleThreshold.Below || condition.Threshold == AlarmRuleThreshold.ChangesBy || condition.ConditionIndex == condition.ConditionDevice.Device.Channels.Count)
                    {
                        if (condition.Amount < 1)
                        {
                            timeTest = false;
                            break;
                        }
                    }
                    // if a serial has more than one condition (with any thershold)
                    if (!(sameSerialNum.Count() == 1))
                    {
                        // condDevices ensures each condition device's group is checked only once.
                        // A device is added at 199 only after its group passes.
                        if (!condDevices.Contains(condition.ConditionDevice))
                        {
                            // if more than one condition of the same thershold on the same serial
                            if (sameSerialNum.Count(a => a.ConditionIndex == a.ConditionDevice.Device.Channels.Count) > 1 ||
                                sameSerialNum.Count(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.Above) > 1 ||
                                sameSerialNum.Count(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.Below) > 1 ||
                                sameSerialNum.Count(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.ChangesBy) > 1)
                            {
                                logicTest = false;
                                break;
                            }
                            // if local device present, no more other conditions allowed on that serial
                            if (sameSerialNum.Any(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count))
                            {
                                if (sameSerialNum.Any(a => a.ConditionIndex == a.ConditionDevice.Device.Channels.Count))
                                {
                                    logicTest = false;
                                    break;
                                }
                            }
                            // if not a local device present, only a above with a below allowed as valid logic
                            AlarmCondition above = sameSerialNum.FirstOrDefault(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.Above);
                            AlarmCondition below = sameSerialNum.FirstOrDefault(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.Below);
                            if (above != null && below != null)
                            {
                                // if above is greater than or equal to below invalid
                                if (above.Reading >= below.Reading)
                                {
                                    logicTest = false;
                                    break;
                                }
                            }
                            condDevices.Add(condition.ConditionDevice);
                        }
                    }
                }
            }
            var actions = UserRule.Actions;
            // An email action fails if it has no contact, has a blank email, or shares its address
            // with another action. Addresses are compared case-sensitively.
            Func<AlarmAction, List<AlarmAction>, bool> testEmailActionPredicate = (a, b) =>
            {
                AlarmAction testAction = a;
                if (testAction.Contact != null && !String.IsNullOrWhiteSpace(testAction.Contact.Email))
                {
                    return b.Count(c => c.Contact != null && !String.IsNullOrWhiteSpace(c.Contact.Email) && c.Contact.Email.Equals(testAction.Contact.Email)) > 1;
                }
                else
                {
                    return true;
                }
            };

            // An execute action fails if its path is blank or appears more than once. Paths are
            // compared case-sensitively.
            Func<AlarmAction, List<AlarmAction>, bool> testExePredicate = (a, b) =>
            {
                AlarmAction testAction = a;
                return String.IsNullOrWhiteSpace(testAction.ExecutablePath) || b.Count(c => !String.IsNullOrWhiteSpace(c.ExecutablePath) && c.ExecutablePath.Equals(testAction.ExecutablePath)) > 1;
            };

            // Allows at most one popup action, then at most one IgnoreFurtherRules action. Empty
            // lists pass Multivalidate.
            if (actions.Count(a => a.Action == AlarmRuleAction.Popup) < 2 &&
                (Multivalidate(actions.Where(a => a.Action == AlarmRuleAction.EmailText).ToList(), testEmailActionPredicate) &&
                Multivalidate(actions.Where(a => a.Action == AlarmRuleAction.Execute).ToList(), testExePredicate)))
            {
                dupeActionTest = actions.Count(a => a.Action == AlarmRuleAction.IgnoreFurtherRules) < 2;
            }
            else
            {
                dupeActionTest = false;
            }

            if (!thresholdTest)
            {
                MessageBox.Show(AlarmRuleRes.ChangesByMustBeGreaterThanZero, AlarmRuleRes.UnableToSaveAlarmRule);
            }
            else if (!timeTest)
            {
                MessageBox.Show(Properties.Resources.AllTimeIntervalsMustBePositive, AlarmRuleRes.UnableToSaveAlarmRule);
            }
            else if (!noReadingTest)
            {
                MessageBox.Show(Properties.Resources.TimeIntervalMustBeSelected, AlarmRuleRes.UnableToSaveAlarmRule);
            }
            else if (!logicTest)
            {
                //check for all or any condition and show different message respectively
                if (UserRule.AllConditions)
                {
                    MessageBox.Show(AlarmRuleRes.UnabletoSaveAlarmRuleAllConditions, AlarmRuleRes.UnableToSaveAlarmRule);
                }
                else
                {
                    MessageBox.Show(AlarmRuleRes.UnableToSaveAlarmRuleDuplicateConditions, AlarmRuleRes.UnableToSaveAlarmRule);
                }
            }
            else if (!dupeActionTest)
            {
                MessageBox.Show(AlarmRuleRes.UnableToSaveAlarmRuleDuplicateActionsNoContactOrExe, AlarmRuleRes.UnableToSaveAlarmRule);
            }
            else if (UserRule.Actions.Any(a => a.Action == AlarmRuleAction.EmailText) && !EmailHelper.ValidateEmailSettings())
            {
                MessageBox.Show(Properties.Resources.EmailSenderInfoMissing, Properties.Resources.MissingEmailSettings, MessageBoxButton.OK, MessageBoxImage.Warning);
                this.DialogResult = true;
            }
            else
            {
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// This removes items from the list it is given, so callers pass ToList copies. Each head
        /// item is tested against itself and every later item, so a duplicate pair is caught when
        /// its first member is tested.
        /// </summary>
        private bool Multivalidate(List<AlarmAction> actions, Func<AlarmAction, List<AlarmAction>, bool> predicate)
        {
            while (actions.Count > 0)
            {
                AlarmAction action = actions[0];

                if (predicate(action, actions))
                {
                    return false;
                }

                actions.Remove(action);
            }

            return true;
        }

        private void btnEmailSet_Click(object sender, RoutedEventArgs e)
        {
            SettingsDialog settingsDialog = new SettingsDialog
            {
                Owner = this
            };

            settingsDialog.EmailSettingsTab.IsSelected = true;
            settingsDialog.ShowDialog();
        }
        #endregion
    }
}
