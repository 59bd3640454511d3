/*
 * A WPF list box that edits one kind of alarm rule part, conditions or actions, with each row
 * bound to an IAlarmPart. Its own Add and Remove routed commands, raised from inside a row, clone
 * a row right after itself or delete it, working directly on the ItemsSource list. Condition rows
 * choose devices from two pools: Devices, built by SetDevices, and ConditionDevices, which holds
 * extra devices chosen in a dialog or found in loaded conditions. Action rows choose contacts and
 * program paths. OnItemsSourceChanged reads Devices, which stays null until SetDevices runs, so
 * for condition lists SetDevices has to be called before ItemsSource is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using VelleNix;
using LORRIRIA.Alarming;
using LORRIRIA.Email;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for AlarmPartListBox.xaml
    /// </summary>
    public partial class AlarmPartListBox : ListBox
    {
        /// <summary>
        /// Device pool shared by every condition row. SetDevices replaces the whole collection.
        /// </summary>
        private ObservableCollection<ConditionDevice> _DevicesCollection;
        /// <summary>
        /// Devices not in Devices but still needed: ones referenced by loaded conditions or picked
        /// through the device dialog. An entry leaves again once no condition of the rule refers to
        /// it.
        /// </summary>
        private ObservableCollection<ConditionDevice> _ConditionDevicesCollection;

        /// <summary>
        /// Lowercase display texts, exposed read-only through ThresholdValues. The interval and
        /// action maps below work the same way; AlarmRuleAction.Unknown has no entry.
        /// </summary>
        private Dictionary<AlarmRuleThreshold, String> thresholdValues = new Dictionary<AlarmRuleThreshold, string>()
        {
            { AlarmRuleThreshold.Above, LORRIRIA.Properties.Resources.AboveLowercase },
            { AlarmRuleThreshold.Below, LORRIRIA.Properties.Resources.BelowLowercase },
            { AlarmRuleThreshold.ChangesBy, LORRIRIA.Properties.Resources.ChangesByLowercase }
        };

        private Dictionary<AlarmRuleThresholdInterval, String> thresholdIntervals = new Dictionary<AlarmRuleThresholdInterval, string>()
        {
            { AlarmRuleThresholdInterval.Hours, LORRIRIA.Properties.Resources.HoursLowercase },
            { AlarmRuleThresholdInterval.Minutes, LORRIRIA.Properties.Resources.MinutesLowercase },
            { AlarmRuleThresholdInterval.Seconds, LORRIRIA.Properties.Resources.SecondsLowercase },
            { AlarmRuleThresholdInterval.Readings, LORRIRIA.Properties.Resources.ReadingsLowercase }
        };

        private Dictionary<AlarmRuleAction, String> actions = new Dictionary<AlarmRuleAction, String>()
        {
            { AlarmRuleAction.Popup, LORRIRIA.Properties.Resources.ShowOnScreenNotification },
            { AlarmRuleAction.EmailText, LORRIRIA.Properties.Resources.SendEmailText },
            { AlarmRuleAction.Execute, LORRIRIA.Properties.Resources.RunProgram },
            { AlarmRuleAction.IgnoreFurtherRules, LORRIRIA.Properties.Resources.IgnoreFurtherAlarmRules }
        };

        /// <summary>
        /// Each instance creates its own command pair, so a row can only reach the bindings added
        /// in the constructor through this instance's Add and Remove properties.
        /// </summary>
        private RoutedCommand addCommand = new RoutedCommand("Add", typeof(System.Windows.Controls.ListBox));
        private RoutedCommand removedCommand = new RoutedCommand("Remove", typeof(System.Windows.Controls.ListBox));
        private ObservableCollection<Contact> _ContactsCollection;

        public AlarmPartListBox()
        {
            this.InitializeComponent();

            ConditionDevices = new ObservableCollection<ConditionDevice>();
            // Starts as a copy of the contacts stored in preferences. Contacts created later are
            // written back in cbContacts_SelectionChanged.
            Contacts = new ObservableCollection<Contact>(Preferences.Contacts);

            this.CommandBindings.Add(new CommandBinding(Add, AddCommand_Executed));
            // Only Remove has a CanExecute check; Add is always enabled.
            this.CommandBindings.Add(new CommandBinding(Remove, RemoveCommand_Executed, RemoveCommand_CanExecute));
        }

        public RoutedCommand Add
        {
            get { return addCommand; }
        }

        public RoutedCommand Remove
        {
            get { return removedCommand; }
        }

        public ObservableCollection<ConditionDevice> Devices
        {
            get
            {
                return _DevicesCollection;
            }
            set
            {
                _DevicesCollection = value;
            }
        }

        public ObservableCollection<ConditionDevice> ConditionDevices
        {
            get
            {
                return _ConditionDevicesCollection;
            }
            set
            {
                _ConditionDevicesCollection = value;
            }
        }

        public ObservableCollection<Contact> Contacts
        {
            get
            {
                return _ContactsCollection;
            }
            set
            {
                _ContactsCollection = value;
            }
        }

        public Dictionary<AlarmRuleThreshold, String> ThresholdValues
        {
            get { return thresholdValues; }
        }

        public Dictionary<AlarmRuleThresholdInterval, String> ThresholdIntervals
        {
            get { return thresholdIntervals; }
        }

        public Dictionary<AlarmRuleAction, String> Actions
        {
            get { return actions; }
        }

        public void SetDevices(IEnumerable<Device> devices)
        {
            Devices = new ObservableCollection<ConditionDevice>();

            // Keeps a device if IsMine() is true or it is not connected over COM, and wraps each
            // kept device in a ConditionDevice.
            foreach (Device device in devices.Where(a => a.IsMine() || !a.COMConnected))
            {
                Devices.Add(new ConditionDevice(device));
            }
        }

        /// <summary>
        /// The row that raised the command is found through the DataContext of the original source,
        /// and its basic clone is inserted just after it. For example, Add on the row at index 2
        /// puts the copy at index 3. ItemsSource must implement IList.
        /// </summary>
        private void AddCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            IAlarmPart part = (e.OriginalSource as FrameworkElement).DataContext as IAlarmPart;
            IAlarmPart newPart = part.GetBasicClone();
            AlarmAction action = newPart as AlarmAction;

            // A cloned action whose kind is still Unknown defaults to sending an email text.
            if (action != null && action.Action == AlarmRuleAction.Unknown)
            {
                action.Action = AlarmRuleAction.EmailText;
            }

            var list = this.ItemsSource as System.Collections.IList;
            list.Insert(list.IndexOf(part) + 1, newPart);
        }

        private void RemoveCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled when only one item is left, so the list always keeps at least one part.
            e.CanExecute = this.Items.Count > 1;
        }

        private void RemoveCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Items mirrors ItemsSource, so the index found by reference equality in Items is also
            // the index in the source list. The loop stops at the first match, so a part listed
            // twice loses only its first occurrence.
            object source = (e.OriginalSource as FrameworkElement).DataContext;
            for (int i = 0; i < this.Items.Count; i++)
            {
                if (this.Items[i] == source)
                {
                    (this.ItemsSource as System.Collections.IList).RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Rows are never selectable. Every generated container is deselected, and virtualized rows
        /// have no container and return null. SelectedIndex is then reset.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                ListBoxItem lbItem = this.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (lbItem != null)
                {
                    lbItem.IsSelected = false;
                }
            }

            this.SelectedIndex = -1;
            e.Handled = true;
        }

        /// <summary>
        /// Occurs when a change is made to a devices selected in a combo box
        /// </summary>
        private void cbDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection changes made while the control is loading, such as those from the
            // initial bindings.
            if (!this.IsLoaded)
            {
                return;
            }

            ComboBox box;

            if ((box = sender as ComboBox) == null)
            {
                return;
            }

            AlarmCondition cond;
            if ((cond = box.DataContext as AlarmCondition) == null)
            {
                return;
            }

            // Picking the element whose name equals the AddOtherDeviceInList resource opens the
            // device dialog instead of choosing a device.
            if (box.SelectedItem == box.FindName(Properties.Resources.AddOtherDeviceInList))
            {
                ConditionDevice oldCondDevice = null;
                DeviceSelectionDialog dialog = new DeviceSelectionDialog();
                dialog.Owner = Window.GetWindow(this);

                if (cond.ConditionDevice != null)
                {
                    oldCondDevice = cond.ConditionDevice;
                    // Preselects the model of the condition's current device in the dialog.
                    dialog.Model = cond.ConditionDevice.Device.ModelInformation.Model;
                }

                if (dialog.ShowDialog().Value)
                {
                    ConditionDevice condDevice;
                    if (dialog.UseSerial)
                    {
                        // Upper-casing with en-US rules gives the same serial text whatever the
                        // current culture is and however it was typed.
                        condDevice = new ConditionDevice(dialog.Model, dialog.Serial.ToUpper(new CultureInfo("en-US")));
                    }
                    else
                    {
                        condDevice = new ConditionDevice(dialog.Model);
                    }

                    // Acts only if the chosen device differs from the current one. It is added to
                    // the extra pool unless either pool already holds an equal device. The
                    // condition is switched before the old device is checked, so the condition
                    // being edited no longer counts as a user of that device when deciding whether
                    // to drop it.
                    if (cond.ConditionDevice == null || !cond.ConditionDevice.Equals(condDevice))
                    {
                        if (!(Devices.Contains(condDevice) || ConditionDevices.Contains(condDevice)))
                        {
                            ConditionDevices.Add(condDevice);
                        }

                        cond.ConditionDevice = condDevice;
                        if (oldCondDevice != null &&
                            ConditionDevices.Contains(oldCondDevice) &&
                            !(this.DataContext as AlarmRule).AlarmConditions.Any(a => a.ConditionDevice == oldCondDevice))
                        {
                            ConditionDevices.Remove(oldCondDevice);
                        }
                    }

                    cond.ConditionDevice = condDevice;
                }
                else if (e.RemovedItems.Count > 0)
                {
                    cond.ConditionDevice = e.RemovedItems[0] as ConditionDevice;
                }
                else
                {
                    box.SelectedIndex = -1;
                }
            }
            else if (box.SelectedItem is ConditionDevice && cond.ConditionDevice != box.SelectedItem as ConditionDevice)
            {
                cond.ConditionDevice = box.SelectedItem as ConditionDevice;
            }

            // Pulls SelectedValue back from the condition, so the box shows the device actually
            // stored rather than the dialog entry.
            BindingExpression se = box.GetBindingExpression(Selector.SelectedValueProperty);
            if (se != null)
                se.UpdateTarget();
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            // A WinForms file dialog. Its filter has two entries, executables and shortcuts first,
            // then all files. The chosen path is stored in the row's AlarmAction only when the
            // result is OK.
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.AutoUpgradeEnabled = true;
            fileDialog.Filter = Properties.Resources.ExecutablesAndShortcuts + "|*.exe;*.cmd;*.bat;*.scr;*.bin;*.com;*.pif;*.shs;*.pl;*.inf;*.lnk|" + Properties.Resources.AllFiles + "|*.*";
            fileDialog.Title = Properties.Resources.SelectApplication;

            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ((sender as FrameworkElement).DataContext as AlarmAction).ExecutablePath = fileDialog.FileName;
            }
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // For conditions, each device that is in neither pool is added to ConditionDevices so
            // its row can show it. For actions, the contacts of email actions that are missing
            // from Contacts are added.
            if (this.ItemsSource is IEnumerable<AlarmCondition>)
            {
                foreach (AlarmCondition cond in this.ItemsSource as IEnumerable<AlarmCondition>)
                {
                    if (!(Devices.Contains(cond.ConditionDevice) || ConditionDevices.Contains(cond.ConditionDevice)))
                    {
                        ConditionDevices.Add(cond.ConditionDevice);
                    }
                }
            }
            else if (this.ItemsSource is IEnumerable<AlarmAction>)
            {
                foreach (AlarmAction act in (this.ItemsSource as IEnumerable<AlarmAction>).Where(a => a.Action == AlarmRuleAction.EmailText && !Contacts.Contains(a.Contact)))
                {
                    Contacts.Add(act.Contact);
                }
            }
        }

        private void cbContacts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast happens before the IsLoaded check, so box is known even when the method
            // returns early.
            ComboBox box = sender as ComboBox;

            if (!this.IsLoaded)
            {
                return;
            }

            // An added ComboBoxItem rather than a Contact means a new contact is wanted. The
            // action's contact is first set back to the previous one, or to null, so the entry
            // itself never stays as the contact.
            if (e.AddedItems.Count > 0 &&
                e.AddedItems[0] is ComboBoxItem)
            {
                e.Handled = true;
                AlarmAction action;

                if ((action = box.DataContext as AlarmAction) == null)
                {
                    return;
                }

                if (e.RemovedItems.Count > 0)
                {
                    action.Contact = e.RemovedItems[0] as Contact;
                }
                else
                {
                    action.Contact = null;
                }

                this.Dispatcher.Invoke(() =>
                {
                    ContactDialog contactDialog = new ContactDialog();
                    contactDialog.Owner = Window.GetWindow(this);

                    if (contactDialog.ShowDialog().Value)
                    {
                        Contacts.Add(contactDialog.Contact);
                        // The whole list, including the new contact, is written back to
                        // preferences.
                        Preferences.Contacts = Contacts;
                        
                        // The handler is detached while the contact is set, so the selection
                        // change this causes does not enter this method again.
                        box.SelectionChanged -= cbContacts_SelectionChanged;
                        action.Contact = contactDialog.Contact;
                        box.SelectionChanged += cbContacts_SelectionChanged;
                    }
                });
            }

            // Refreshes SelectedItem from the action, so the box shows its real contact rather
            // than the entry that opened the dialog.
            BindingExpression se = box.GetBindingExpression(Selector.SelectedItemProperty);
            if (se != null)
                se.UpdateTarget();
        }
    }
}
