/*
 * Walks through a list of calibration models on one wizard page, using the page again for each
 * model rather than moving to the next page. On selecting, the page reads the CalWizardInfo kept
 * in Wizard.Tag and binds the model at its shared CurrentIndex. On leaving with Next, it copies
 * the chosen unit and ambient temperature to the matching models and range-checks thermocouple
 * values. It then moves CurrentIndex up or down and cancels the page change until either end of
 * the list is reached. Validation events switch both navigation buttons on or off.
 */
using ActiproSoftware.Windows.Controls.Wizard;
using VelleNix;
using VelleNix.Units;
using MTCommon;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Wizards
{
    /// <summary>
    /// Page to enter slope/offset or low/high temperatures to calculate slope/offset.
    /// </summary>
    public partial class CalibrationInputPage : WizardPage
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CalibrationInputPage()
        {
            InitializeComponent();
            comboTempUnits.ItemsSource = Unit.GetUnitsByType(UnitType.Temperature);
            // The ambient temperature unit starts as Celsius on each construction of the page;
            // later changes persist only in the combo itself.
            comboTempUnits.SelectedItem = TemperatureC.Instance;
        }

        private void InitializePage()
        {
            CalWizardInfo wizardInfo = (CalWizardInfo)Wizard.Tag;
            CalibrationModel model = wizardInfo.CalibrationSettings[wizardInfo.CurrentIndex];
            // DataContext is cleared before the unit list is swapped, and the new model is bound
            // only after the caption is set, so bindings never pair the old model with the new
            // list.
            DataContext = null;

            // combo units
            comboUnit.ItemsSource = Helpers.IsNetworkInternal
                ? model.ReferenceChannel.SensorUnit.AllConversions
                : model.Setting.Unit.AllConversions;
            // Hidden rather than collapsed, so the layout does not shift when a channel offers
            // only one conversion.
            comboUnit.Visibility = comboUnit.Items.Count > 1 ? Visibility.Visible : Visibility.Hidden;

            // Falls back to the channel description when the name is null or whitespace.
            Caption = string.Format(Properties.WizardRes.DefineCalibrationForChannelFormat, model.ChannelNumber, string.IsNullOrWhiteSpace(model.ReferenceChannel.Name) ? model.ReferenceChannel.Description : model.ReferenceChannel.Name);
            DataContext = model;
        }

        /// <summary>
        /// Called when [selecting].
        /// </summary>
        /// <param name="e">The <see cref="WizardSelectedPageChangeEventArgs"/> instance containing the event data.</param>
        protected override void OnSelecting(WizardSelectedPageChangeEventArgs e)
        {
            base.OnSelecting(e);
            InitializePage();
        }

        void Input_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Both expected-value binding groups are checked again after any source update, so
            // their error state matches the latest input before the four boxes are inspected.
            txtExpectedLow.BindingGroup.ValidateWithoutUpdate();
            txtExpectedHigh.BindingGroup.ValidateWithoutUpdate();
            NextButtonEnabled = BackButtonEnabled = !Validation.GetHasError(txtExpectedLow) && !Validation.GetHasError(txtExpectedHigh) && !Validation.GetHasError(txtActualLow) && !Validation.GetHasError(txtActualHigh);
        }

        void Input_Error(object sender, ValidationErrorEventArgs e)
        {
            // Any validation error disables Next and Back together. They come back only on a later
            // source update in which none of the four boxes has an error.
            NextButtonEnabled = BackButtonEnabled = false;
        }

        /// <summary>
        /// Called when [unselecting].
        /// </summary>
        /// <param name="e">The <see cref="WizardSelectedPageChangeEventArgs"/> instance containing the event data.</param>
        protected override void OnUnselecting(WizardSelectedPageChangeEventArgs e)
        {
            base.OnUnselecting(e);

            // Skipped when the base class or another handler already handled the change.
            if (!e.Handled)
            {
                bool isNext = ((e.SelectionFlags & WizardSelectionFlags.Next) == WizardSelectionFlags.Next);
                bool isBack = ((e.SelectionFlags & WizardSelectionFlags.Back) == WizardSelectionFlags.Back);

                CalWizardInfo wizardInfo = (CalWizardInfo)Wizard.Tag;
                if (isNext)
                {
                    CalibrationModel cur = wizardInfo.CalibrationSettings[wizardInfo.CurrentIndex];
                    bool hasTC = cur.ReferenceChannel.HasThermocouple;

                    // The unit and ambient inputs are applied to every model with the same unit
                    // type and thermocouple flag. This happens before the range check below, so
                    // that check uses the new unit and ambient values.
                    if (cur.IsFirstOfUnitType)
                    {
                        // save the selected unit on all, has to be in loop because of up/down capability on first of each units
                        Unit unit = comboUnit.SelectedItem as Unit;
                        Temperature ambientTempUnit = comboTempUnits.SelectedItem as Temperature;
                        // An empty ambient box counts as 0.
                        double ambientTemp = txtAmbient.Value ?? 0;
                        foreach (CalibrationModel model in wizardInfo.CalibrationSettings.Where(a => a.Setting.Unit.Type == unit.Type && a.ReferenceChannel.HasThermocouple == hasTC))
                        {
                            model.Setting.Unit = unit;
                            model.Setting.AmbientTemperature = ambientTemp;
                            model.Setting.AmbientTemperatureUnit = ambientTempUnit;
                        }
                    }

                    // Range checking applies only to thermocouple channels that are not in
                    // gain/offset mode, and only when the device thermocouple type is a
                    // temperature.
                    if (hasTC && !cur.IsGainOffset && wizardInfo.Device.ThermocoupleType.IsTemperature())
                    {
                        // check ranges
                        var channel = cur.ReferenceChannel as VelleNix.Channels.ThermocoupleChannel;
                        if(!(IsInRange(channel, cur.Setting.ActualScale.High, cur.Setting.Unit, cur.Setting.AmbientTemperature, cur.Setting.AmbientTemperatureUnit) &&
                            IsInRange(channel, cur.Setting.ActualScale.Low, cur.Setting.Unit, cur.Setting.AmbientTemperature, cur.Setting.AmbientTemperatureUnit) &&
                            IsInRange(channel, cur.Setting.ExpectedScale.High, cur.Setting.Unit, cur.Setting.AmbientTemperature, cur.Setting.AmbientTemperatureUnit) &&
                            IsInRange(channel, cur.Setting.ExpectedScale.Low, cur.Setting.Unit, cur.Setting.AmbientTemperature, cur.Setting.AmbientTemperatureUnit)))
                        {
                            // Handled and Cancel together keep the wizard on this page. The return
                            // keeps CurrentIndex from moving past the invalid model.
                            e.Handled = e.Cancel = true;
                            MessageBox.Show(Properties.WizardRes.ValuesOutOfRangeLongDesc, Properties.Resources.ValuesOutOfRange, MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }
                    }
                }

                // up/down to next selection
                if ((isNext && wizardInfo.CurrentIndex < wizardInfo.CalibrationSettings.Count - 1) || (isBack && wizardInfo.CurrentIndex > 0))
                {
                    e.Handled = e.Cancel = true;
                    wizardInfo.CurrentIndex += isNext ? 1 : -1;
                    InitializePage();
                }
            }
        }

        /// <summary>
        /// Determines whether [is in range] [the specified channel].
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="value">The value.</param>
        /// <param name="valUnit">Unit of the value.</param>
        /// <param name="ambient">The ambient.</param>
        /// <param name="ambientUnit">Unit of the ambient.</param>
        /// <returns>
        ///   <c>true</c> if [is in range] [the specified channel]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsInRange(VelleNix.Channels.ThermocoupleChannel channel, double value, Unit valUnit, double ambient, Unit ambientUnit)
        {
            // The value is converted from valUnit into the channel's display unit through the
            // thermocouple voltage method, using the ambient temperature for compensation. It is
            // then compared inclusively against the channel's temperature range.
            var convertedValue = valUnit.Convert(value, channel.DisplayUnit, TemperatureConversionMethod.ThermocoupleVoltage, channel.ThermocoupleType, ambient, ambientUnit);
            return (convertedValue >= channel.TemperatureRange.Minimum && convertedValue <= channel.TemperatureRange.Maximum);
        }
    }
}
