/*
 * Edits one alarm rule in a modal window. The constructor aligns each condition's device with the
 * supplied device list and gives the first condition a default device if it has none. It also
 * makes sure a Popup action exists, then stores the rule in UserRule, which becomes the
 * DataContext on load. The Close command runs OK_Click and is enabled by OK_CanExecute. OK_Click
 * checks the name, the conditions and the actions, shows the message for the first failed check,
 * and sets DialogResult to true only when every check passes.
 */
using VelleNix;
using LORRIRIA.Alarming;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Action = LORRIRIA.Alarming.AlarmRuleAction;
using CC = System.Collections.Generic.List<LORRIRIA.Alarming.AlarmAction>;

namespace LORRIRIA
{
	/// <summary>
	/// Interaction logic for AlarmRuleDialog.xaml
	/// </summary>
	public partial class AlarmRuleDialog : ObdaLio.IconlessWindow
	{
		private bool _isEdit;
		private AlarmRule _userRule;

		public AlarmRuleDialog(ObservableCollection<Device> devices, AlarmRule rule, Boolean isEdit)
		{
			InitializeComponent();

			_isEdit = isEdit;

			base.CommandBindings.Add(new System.Windows.Input.CommandBinding(System.Windows.Input.ApplicationCommands.Close, this.OK_Click, this.OK_CanExecute));

			ObservableCollection<ConditionDevice> condDevList = new ObservableCollection<ConditionDevice>();
			// Conditions without a device are skipped here; OK_CanExecute keeps the command
			// disabled until they get one.
			foreach (AlarmCondition condition in rule.AlarmConditions.Where(a => a.ConditionDevice != null && a.ConditionDevice.Device != null))
			{
				if (!condDevList.Contains(condition.ConditionDevice))
				{
					// A device found in the list replaces the condition's wrapper, so the
					// condition points at that list instance. A device not found is collected
					// instead and handed to the conditions list below.
					Device dev = devices.FirstOrDefault(a => a.Equals(condition.ConditionDevice.Device));
					if (dev != null)
					{
						condition.ConditionDevice = new ConditionDevice(dev);
					}
					else
					{
						condDevList.Add(condition.ConditionDevice);
					}
				}
			}

			lstConditions.SetDevices(devices);
			lstConditions.ConditionDevices = condDevList;

			if (devices.Count > 0 && rule.AlarmConditions.Count > 0 && rule.AlarmConditions[0].ConditionDevice == null)
			{
				// Takes the first device that is not a MiWiDevice whose IsMine is false. If there
				// is no such device, the condition keeps a null device and saving stays disabled.
				Device device = devices.FirstOrDefault(a => !(a is MiWiDevice && !((MiWiDevice)a).IsMine));
				if (device != null)
					rule.AlarmConditions[0].ConditionDevice = new ConditionDevice(device);
			}

			// The Popup action goes in front. OK_Click rejects a rule with two or more Popup
			// actions.
			if (!rule.Actions.Any(a => a.Action == Action.Popup))
				rule.Actions.Insert(0, new AlarmAction() { Action = Action.Popup });

			UserRule = rule;
		}

		public AlarmRule UserRule
		{
			get => _userRule;
			set => _userRule = value;
		}

		private void AlarmRuleDialog_Loaded(object sender, RoutedEventArgs e)
		{
			// Binding is set on Loaded rather than in the constructor.
			this.DataContext = UserRule;
			this.lstConditions.Items.Refresh();
		}

		private void OK_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = UserRule != null && UserRule.AlarmConditions != null && !String.IsNullOrWhiteSpace(UserRule.Name) && !UserRule.AlarmConditions.Any(a => a.ConditionDevice == null);
		}

		private void OK_Click(object sender, RoutedEventArgs e)
		{
			bool valid = true;
			bool timevalid = true;
			bool relWarn = true;
			bool checkInterval = true;
			bool validActions = true;

			List<ConditionDevice> dupCheck = new List<ConditionDevice>();

			// Because && binds tighter than ||, a new rule fails on any case-insensitive name
			// match. An edited rule fails only on more than one match: editing "Freezer" while
			// "freezer" also exists gives a count of 2 and is rejected.
			if (!_isEdit && Preferences.AlarmRules.Any(a => a.Name.Equals(UserRule.Name, StringComparison.InvariantCultureIgnoreCase)) || (_isEdit && Preferences.AlarmRules.Count(a => a.Name.Equals(UserRule.Name, StringComparison.InvariantCultureIgnoreCase)) > 1))
			{
				MessageBox.Show(String.Format(AlarmRuleRes.AlarmRuleAlreadyExistsFormat, UserRule.Name), AlarmRuleRes.AlarmRuleAlreadyExists);
				return;
			}

			// Each check sets its flag and stops the loop at the first failure.
			foreach (AlarmCondition condition in UserRule.AlarmConditions)
			{
				if (UserRule.AlarmConditions.Count(a => a.Equals(condition)) > 1)
				{
					valid = false;
					break;
				}

				// This scans all conditions, not only the current one: a ChangesBy threshold must
				// have a reading above zero.
				if (UserRule.AlarmConditions.Any(a => !a.IsNoReadingsCheck && a.Threshold == AlarmRuleThreshold.ChangesBy && a.Reading <= 0))
				{
					relWarn = false;
					break;
				}

				if (condition.IsNoReadingsCheck && condition.Interval == AlarmRuleThresholdInterval.Readings)
				{
					checkInterval = false;
					break;
				}

				if (UserRule.AllConditions)
				{
					// The group holds conditions with an equal ConditionDevice, plus conditions on
					// the same model whose Serial is blank.
					IEnumerable<AlarmCondition> sameDevices = UserRule.AlarmConditions.Where(a => a.ConditionDevice.Equals(condition.ConditionDevice) || (a.ConditionDevice.Device.ModelInformation.Model == condition.ConditionDevice.Device.ModelInformation.Model && String.IsNullOrWhiteSpace(a.ConditionDevice.Serial)));
					// An Above or Below threshold, or a condition whose index equals the channel
					// count, needs an Amount of at least 1.
					if ((condition.Threshold == AlarmRuleThreshold.Above || condition.Threshold == AlarmRuleThreshold.Below || condition.ConditionIndex == condition.ConditionDevice.Device.Channels.Count) && condition.Amount < 1)
					{
						timevalid = false;
						break;
					}
					else if (sameDevices.Count() != 1 && !dupCheck.Contains(condition.ConditionDevice))
					{
						// A group may hold at most one index-equals-count condition and at most
						// one Above, one Below and one ChangesBy condition on channels.
						if (sameDevices.Count(a => a.ConditionIndex == a.ConditionDevice.Device.Channels.Count) > 1 || sameDevices.Count(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.Above) > 1 || sameDevices.Count(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.Below) > 1 || sameDevices.Count(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.ChangesBy) > 1)
						{
							valid = false;
							break;
						}

						// Channel conditions and an index-equals-count condition may not be mixed
						// in one group.
						if (sameDevices.Where(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count).Any())
						{
							if (sameDevices.Where(a => a.ConditionIndex == a.ConditionDevice.Device.Channels.Count).Any())
							{
								valid = false;
								break;
							}
						}

						AlarmCondition top = sameDevices.FirstOrDefault(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.Above);
						AlarmCondition bot = sameDevices.FirstOrDefault(a => a.ConditionIndex < a.ConditionDevice.Device.Channels.Count && a.Threshold == AlarmRuleThreshold.Below);

						// With Above 5 and Below 20 the check passes. With Above 20 and Below 5,
						// top >= bot, so the rule is invalid.
						if (top != null && bot != null && top.Reading >= bot.Reading)
						{
							valid = false;
							break;
						}

						dupCheck.Add(condition.ConditionDevice);
					}
				}
			}

			IEnumerable<AlarmAction> actions = UserRule.Actions;

			// Returns true on failure: no contact, a blank email, or the same email appearing more
			// than once in the remaining list. The count includes the action itself.
			Func<AlarmAction, CC, bool> testEmails = (a, b) =>
			{
				AlarmAction testAction = a;
				return testAction.Contact == null || String.IsNullOrWhiteSpace(testAction.Contact.Email) || b.Count(c => c.Contact != null && testAction.Contact.Email.Equals(c.Contact.Email)) > 1;
			};

			// Same idea for programs: the path must be non-blank and must not repeat, compared
			// with case-sensitive string equality.
			Func<AlarmAction, CC, bool> testExe = (a, b) =>
			{
				AlarmAction testAction = a;
				return String.IsNullOrWhiteSpace(testAction.ExecutablePath) || b.Count(c => testAction.ExecutablePath.Equals(c.ExecutablePath)) > 1;
			};

			// ToList makes fresh lists because Multivalidate removes items from the list it is
			// given.
			if (actions.Count(a => a.Action == Action.Popup) < 2 && Multivalidate((actions.Where(a => a.Action == Action.EmailText).ToList()), testEmails) && Multivalidate(actions.Where(a => a.Action == Action.Execute).ToList(), testExe))
				validActions = actions.Count(a => a.Action == Action.IgnoreFurtherRules) < 2;
			else
				validActions = false;

			// Messages follow this fixed order, so only the first failing check is reported.
			if (!relWarn)
			{
				MessageBox.Show(AlarmRuleRes.ChangesByMustBeGreaterThanZero, AlarmRuleRes.UnableToSaveAlarmRule);
				return;
			}

			if (!timevalid)
			{
				MessageBox.Show(Resources.AllTimeIntervalsMustBePositive, AlarmRuleRes.UnableToSaveAlarmRule);
				return;
			}

			if (!checkInterval)
			{
				MessageBox.Show(Resources.TimeIntervalMustBeSelected, AlarmRuleRes.UnableToSaveAlarmRule);
				return;
			}

			if (!valid)
			{
				MessageBox.Show(UserRule.AllConditions ? AlarmRuleRes.UnabletoSaveAlarmRuleAllConditions : AlarmRuleRes.UnableToSaveAlarmRuleDuplicateConditions, AlarmRuleRes.UnableToSaveAlarmRule);
				return;
			}

			if (!validActions)
			{
				MessageBox.Show(AlarmRuleRes.UnableToSaveAlarmRuleDuplicateActionsNoContactOrExe, AlarmRuleRes.UnableToSaveAlarmRule);
				return;
			}

			// Missing email settings only produce a warning; the rule is still accepted.
			if (UserRule.Actions.Any(a => a.Action == Action.EmailText) && !EmailHelper.ValidateEmailSettings())
			{
				MessageBox.Show(Resources.EmailSenderInfoMissing, Resources.MissingEmailSettings, MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}

			DialogResult = true;
		}

		private bool Multivalidate(List<AlarmAction> actions, Func<AlarmAction, CC, bool> predicate)
		{
			// Tests the head against the current list, then removes it, so each action is compared
			// only with itself and later ones. For [a, b, a'] where a and a' share an email, the
			// first test counts 2 and the method returns false.
			while (actions.Count > 0)
			{
				AlarmAction testAction = actions[0];
				if (predicate(testAction, actions))
				{
					return false;
				}

				actions.Remove(testAction);
			}

			return true;
		}

		private void btnEmailSet_Click(object sender, RoutedEventArgs e)
		{
			SettingsDialog settDiag = new SettingsDialog()
			{
				Owner = this
			};
			// The email tab is selected before the dialog opens.
			settDiag.EmailSettingsTab.IsSelected = true;

			bool? toast = settDiag.ShowDialog();
		}
	}
}
