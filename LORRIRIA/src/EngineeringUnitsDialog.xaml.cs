/*
 * Edits a working list of engineering units that starts as
 * Preferences.EngineeringUnits.DeepCopy(), is shown in lstEngineeringUnits, and is written back
 * through Preferences.UpdateAndSaveEngineeringUnits. Units join the list in three ways: imported
 * from device channels when the device overload is used and the AutoImportDeviceUnits setting is
 * on, returned by the wizard, or created with Add. Delete removes the selected unit and saves at
 * once. Changing the selected unit or the reference unit rebuilds the destination-unit combo.
 * IsUnitValid is the single check behind the Save command, switching units with the mouse, and
 * saving when the window closes.
 */
using VelleNix;
using VelleNix.Units;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Wizards;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using LORRIRIA.Properties;
using MTCommon.Extensions;

namespace LORRIRIA
{
    public partial class EngineeringUnitsDialog : ObdaLio.IconlessWindow
    {
        #region Private Fields

        /// <summary>
        /// The constructor replaces this initial value with the DeepCopy result and binds that list
        /// to the list box, so every Add and Remove here shows up in the view.
        /// </summary>
        private ObservableCollection<EngineeringUnit> engineeringUnits = new ObservableCollection<EngineeringUnit>();
        /// <summary>
        /// Set only by the devices overload and passed to the wizard only then; it stays null for
        /// the parameterless constructor.
        /// </summary>
        private ObservableCollection<VelleNix.Device> engineeringDevices;
        /// <summary>
        /// Picks which EngineeringUnitsWizard constructor btnWizard_Click uses.
        /// </summary>
        private bool allowDeviceSelectionInWizard;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Both public constructors run this first; the flag is true only when it is called from
        /// the devices overload.
        /// </summary>
        private EngineeringUnitsDialog(bool allowDeviceSelection)
        {
            InitializeComponent();
            allowDeviceSelectionInWizard = allowDeviceSelection;
                
            // The reference-unit choices are every flow and absolute-pressure unit, followed by
            // the Pulse, State and PSIA instances in that order.
            var list = new List<Unit>();
            list.AddRange(Unit.GetUnitsByType(UnitType.Flow));
            list.AddRange(Unit.GetUnitsByType(UnitType.AbsolutePressure));
            list.Add(Pulse.Instance);
            list.Add(State.Instance);
            list.Add(PSIA.Instance);
            this.comboReferenceUnit.ItemsSource = list;
            // Edits go to this list, not to Preferences.EngineeringUnits, until one of the save
            // calls runs.
            this.lstEngineeringUnits.ItemsSource = (engineeringUnits = Preferences.EngineeringUnits.DeepCopy());
        }

        public EngineeringUnitsDialog() : this(false)
        {
        }

        public EngineeringUnitsDialog(ObservableCollection<VelleNix.Device> devices) : this(true)
        {
            // Runs after the private constructor, so engineeringUnits already holds the copied
            // preferences that the duplicate check below compares against.
            engineeringDevices = devices;

            //load any devices that have units with settings
            if (Properties.Settings.Default.AutoImportDeviceUnits)
            {
                // Each channel that has engineering units adds at most one entry. Example: if two
                // devices carry similar settings on channels of the same unit type, only the first
                // device's serial number becomes a name.
                foreach (var dev in engineeringDevices)
                {
                    //find any channel with a unit defined
                    foreach (var channel in dev.Channels.Where(a => a.HasEngineeringUnits))
                    {
                        // A unit is skipped when its settings are null, its Description is empty,
                        // or an existing entry is similar to it and has either no reference unit
                        // or one of the channel display unit's type.
                        EngineeringUnit unitSettings = channel.EngineeringUnit;
                        //only add to our engineering units list if it is not already there.
                        if (unitSettings != null && unitSettings.Description != string.Empty && !engineeringUnits.Any(a => (a.ReferenceUnit == null || a.ReferenceUnit.Type == channel.DisplayUnit.Type) && a.IsSimilar(unitSettings)))
                        {
                            // Built on the base of the channel's display unit. It copies
                            // description, label, gain and offset from the channel settings and
                            // takes its name from the device serial number.
                            engineeringUnits.Add(new EngineeringUnit(channel.DisplayUnit.Base)
                            {
                                Name = dev.SerialNumber,
                                Description = unitSettings.Description,
                                Label = unitSettings.Label,
                                Gain = unitSettings.Gain,
                                Offset = unitSettings.Offset
                            });
                        }
                    }
                }
                // Runs whenever auto-import is on, even when no unit was added.
                Preferences.UpdateAndSaveEngineeringUnits(engineeringUnits);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The wizard's outcome is read from wizard.wizard.Tag. A WizardEntryModel yields every
        /// unit it holds and a RateSettingModel yields one. Any other Tag adds nothing.
        /// </summary>
        private void btnWizard_Click(object sender, RoutedEventArgs e)
        {
            EngineeringUnitsWizard wizard;
            if (allowDeviceSelectionInWizard)
            {
                wizard = new EngineeringUnitsWizard(engineeringDevices);
            }
            else
            {
                wizard = new EngineeringUnitsWizard();
            }
            wizard.Owner = this;
            wizard.ShowDialog();
            // Nothing changes unless the wizard finished with a true result.
            if (wizard.DialogResult.Value)
            {
                IEnumerable<EngineeringUnit> units = null;
                if (wizard.wizard.Tag is WizardEntryModel)
                {
                    // Select is deferred, so GetEntries is enumerated only by the foreach below.
                    units = (wizard.wizard.Tag as WizardEntryModel).GetEntries().Select(a => a.Unit);
                }
                else if (wizard.wizard.Tag is RateSettingModel)
                {
                    units = new List<EngineeringUnit>(new[] { (wizard.wizard.Tag as RateSettingModel).Unit });
                }

                if (units != null)
                {
                    foreach (var unit in units)
                    {
                        // Unlike the auto-import check, this test uses IsSimilar alone, with no
                        // condition on the reference unit type.
                        if (!engineeringUnits.Any(a => a.IsSimilar(unit)))
                        {
                            engineeringUnits.Add(unit);
                        }
                    }
                    // Saves only when the Tag held one of the two recognised models.
                    Preferences.UpdateAndSaveEngineeringUnits(engineeringUnits);
                }
            }
        }

        private void SaveUnit_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Save is enabled only while the selected unit passes IsUnitValid; with no selection
            // it is disabled.
            e.CanExecute = IsUnitValid(this.lstEngineeringUnits.SelectedValue as EngineeringUnit);        
        }
        private bool IsUnitValid(EngineeringUnit unit)
        {
            // The reference scale must rise strictly, while the engineering scale only needs
            // distinct ends, so it may be inverted. Example: reference 0..10 with engineering
            // 100..0 passes, but reference 5..5 or a Gain of 0 fails.
            return (unit != null && unit.ReferenceUnitScale.High > unit.ReferenceUnitScale.Low && unit.EngineeringUnitScale.High != unit.EngineeringUnitScale.Low && unit.DisplayGain != 0 && unit.Gain != 0);
        }
        private void DisplayBadDataMessage(EngineeringUnit unit)
        {
            // The unit itself is the format argument, so its string form appears in the message.
            var result = System.Windows.MessageBox.Show(string.Format(Properties.Resources.UnableToSaveUnitMessageFormat, unit), Properties.Resources.UnableToSave);
        }

        private void AddUnit_Click(object sender, RoutedEventArgs e)
        {
            // A new unit starts on Volts with placeholder text. It stays unsaved until Save or the
            // prompt shown on closing.
            var unit = new EngineeringUnit(Volts.Instance, false)
            {
                Description = "New Unit",
                Label = "New Unit"
            };
            this.engineeringUnits.Add(unit);
            this.lstEngineeringUnits.SelectedValue = unit;

            //this is called so that it will update the destination unit combo to only display compatible units.
            RepopulateDestinationUnits();
        }

        /// <summary>
        /// When confirmed, the removal is saved at once. Selection then moves to the last remaining
        /// unit, or to null if the list is empty.
        /// </summary>
        private void DeleteUnit_Click(object sender, RoutedEventArgs e)
        {
            var result = System.Windows.MessageBox.Show(Properties.Resources.ConfirmDeleteSelectedUnitMessage,
                                                Properties.Resources.AreYouSure, MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                this.engineeringUnits.Remove(this.lstEngineeringUnits.SelectedValue as EngineeringUnit);
                Preferences.UpdateAndSaveEngineeringUnits(engineeringUnits);
                this.lstEngineeringUnits.SelectedValue = this.engineeringUnits.LastOrDefault();
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            Preferences.UpdateAndSaveEngineeringUnits(engineeringUnits);
            // Re-reads the items so the list text picks up edits made to the units.
            this.lstEngineeringUnits.Items.Refresh();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The prompt appears only when a unit is selected and it is not found in
            // Preferences.EngineeringUnits.
            EngineeringUnit current = this.lstEngineeringUnits.SelectedValue as EngineeringUnit;

            if (current != null && !Preferences.EngineeringUnits.Contains(current))
            {
                switch (System.Windows.MessageBox.Show(
                                      Properties.Resources.ConfirmSaveChangesUnitMessage,
                                      Properties.Resources.ConfirmSaveChangesTitle,
                                      MessageBoxButton.YesNoCancel))
                {
                    // Yes saves the whole list, but an invalid selected unit shows the message and
                    // keeps the window open instead. No closes without saving. Cancel keeps the
                    // window open.
                    case MessageBoxResult.Yes:
                        if (!IsUnitValid(current))
                        {
                            DisplayBadDataMessage(current);
                            e.Cancel = true;
                        }
                        else
                        {
                            Preferences.UpdateAndSaveEngineeringUnits(this.engineeringUnits);
                        }
                        break;
                    case MessageBoxResult.Cancel:
                        e.Cancel = true;
                        break;
                }
            }
        }

        private void comboReferenceUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns without rebuilding while comboDestUnit's DataContext is not the currently
            // selected unit.
            if (this.comboDestUnit.DataContext != this.lstEngineeringUnits.SelectedValue)
            {
                return;
            }
            
            RepopulateDestinationUnits();
        }

        private void lstEngineeringUnits_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RepopulateDestinationUnits();
        }

        /// <summary>
        /// Another unit cannot be picked while the selected one holds values it could not be saved
        /// with.
        /// </summary>
        private void lstEngineeringUnits_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            EngineeringUnit current = this.lstEngineeringUnits.SelectedValue as EngineeringUnit;
            // Finds the list item under the click. Clicks outside any item give null and pass
            // through.
            ListBoxItem item = ItemsControl.ContainerFromElement(this.lstEngineeringUnits, e.OriginalSource as DependencyObject) as ListBoxItem;

            // Clicking the already selected unit is allowed. Marking the event handled stops the
            // selection from changing.
            if (current != null && item != null && item.Content != current && !IsUnitValid(current))
            {
                DisplayBadDataMessage(current);
                e.Handled = true;
            }
        }

        private void RepopulateDestinationUnits()
        {
            // With no reference unit selected, the destination combo is left as it was.
            Unit ru = this.comboReferenceUnit.SelectedItem as Unit;
            if (ru == null)
                return;

            // The list holds objects because its first entry is the custom resource string, not a
            // Unit.
            List<object> units = new List<object>();
            //Custom is always the first item in the list
            units.Add(Properties.Resources.CustomParentheses);
            IEnumerable<Unit> compatibleUnits = EngineeringUnit.GetCompatibleUnits(ru.Type);
            units.AddRange(compatibleUnits.Cast<Unit>());
            // Read before ItemsSource is replaced, because the replacement drops the current
            // selection.
            bool customWasSelected = this.comboDestUnit.SelectedItem != null && this.comboDestUnit.SelectedItem.Equals(Properties.Resources.CustomParentheses);
            this.comboDestUnit.ItemsSource = units;

            if (this.comboDestUnit.DataContext != null)
            {
                //custom is a option so if custom was selected re-select it.
                EngineeringUnit currentDestUnit = this.lstEngineeringUnits.SelectedValue as EngineeringUnit;
                // Example: custom was chosen and the reference unit changed on the same unit, so
                // index 0 (custom) is selected again.
                if (this.comboDestUnit.DataContext == currentDestUnit && customWasSelected)
                {
                    this.comboDestUnit.SelectedIndex = 0;
                }
            }
        }

        private void Input_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Runs the low and high binding groups' validation without writing to the source, so
            // checks that involve both fields refresh after either one changes. The returned
            // results are not used.
            bool valid = this.txtRefUnitLow.BindingGroup.ValidateWithoutUpdate();
            this.txtRefUnitHigh.BindingGroup.ValidateWithoutUpdate();
        }
        private void UnitScaleInput_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Does the same as Input_SourceUpdated, for the engineering-scale low and high boxes.
            bool valid = this.txtEngUnitLow.BindingGroup.ValidateWithoutUpdate();
            this.txtEngUnitHigh.BindingGroup.ValidateWithoutUpdate();
        }

        #endregion
    }
}
