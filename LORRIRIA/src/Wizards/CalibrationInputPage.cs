/*
 * Drives one wizard page that is reused to edit the calibration of every channel in turn. Shared
 * state lives in the CalWizardInfo held in the wizard's Tag: the list of calibration models and
 * CurrentIndex, which picks the one shown. Going Next or Back moves CurrentIndex and rebinds the
 * page in place, while more models remain in that direction. Only past the last or before the
 * first model does the wizard actually change page. Before moving forward, unit and ambient
 * choices are copied to related models, and thermocouple values are range-checked.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using VelleNix;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Units;

using ActiproSoftware.Windows.Controls.Wizard;

namespace LORRIRIA.Wizards
{
    /// <summary>
    /// Interaction logic for CalibrationInputPage.xaml
    /// </summary>
    public partial class CalibrationInputPage : WizardPage
    {
        public CalibrationInputPage() : base()
        {
            InitializeComponent();

            // The temperature unit list is filled once here and defaults to Celsius, so it keeps
            // its choice as the page moves between models.
            comboTempUnits.ItemsSource = Unit.GetUnitsByType(UnitType.Temperature);
            comboTempUnits.SelectedItem = TemperatureC.Instance;
        }

        private void InitializePage()
        {
            // Called on page entry and after every in-page move, so the model is always looked up
            // fresh from CurrentIndex.
            var wizardInfo = this.Wizard.Tag as CalWizardInfo;
            var model = wizardInfo.CalibrationSettings[wizardInfo.CurrentIndex];

            // Clearing the context first means no binding points at the previous model while the
            // unit list below is replaced.
            DataContext = null;

            // With the flag set, the choices come from the setting's own unit; otherwise they come
            // from the reference channel's sensor unit.
            comboUnit.ItemsSource = Helpers.IsNetworkInternal ? model.Setting.Unit.AllConversions : model.ReferenceChannel.SensorUnit.AllConversions;
            // A single conversion leaves nothing to choose, so the box is hidden; Hidden still
            // keeps its layout space.
            comboUnit.Visibility = comboUnit.Items.Count > 1 ? Visibility.Visible : Visibility.Hidden;

            // The channel is captioned by its Name, or by its Description when the Name is blank.
            base.Caption = string.Format(Properties.WizardRes.DefineCalibrationForChannelFormat, model.ChannelNumber, (string.IsNullOrWhiteSpace(model.ReferenceChannel.Name) ? model.ReferenceChannel.Description : model.ReferenceChannel.Name));
            DataContext = model;
        }

        protected override void OnSelecting(WizardSelectedPageChangeEventArgs e)
        {
            base.OnSelecting(e);

            InitializePage();
        }

        protected override void OnUnselecting(WizardSelectedPageChangeEventArgs e)
        {
            base.OnUnselecting(e);

            // Leaves the page to whatever already handled the change in the base class.
            if (e.Handled) return;

            bool next = (e.SelectionFlags & WizardSelectionFlags.Next) == WizardSelectionFlags.Next;
            bool back = (e.SelectionFlags & WizardSelectionFlags.Back) == WizardSelectionFlags.Back;

            var wizardInfo = (CalWizardInfo)this.Wizard.Tag;
            if (next)
            {
                bool hasTC = wizardInfo.CalibrationSettings[wizardInfo.CurrentIndex].ReferenceChannel.HasThermocouple;

                var model = wizardInfo.CalibrationSettings[wizardInfo.CurrentIndex];
                // Unit and ambient temperature are entered once, on the first model of a unit
                // type. They are then copied to every model whose unit has the same type and whose
                // thermocouple flag matches. A blank ambient field is stored as 0.
                if (model.IsFirstOfUnitType)
                {
                    var unit = comboUnit.SelectedItem as Unit;

                    var ambientTemperatureUnit = comboTempUnits.SelectedItem as Temperature;
                    var ambientTemperature = txtAmbient.Value ?? 0;

                    foreach (var setting in wizardInfo.CalibrationSettings.Where(a => a.Setting.Unit.Type == unit.Type && a.ReferenceChannel.HasThermocouple == hasTC))
                    {
                        setting.Setting.Unit = unit;
                        setting.Setting.AmbientTemperature = ambientTemperature;
                        setting.Setting.AmbientTemperatureUnit = ambientTemperatureUnit;
                    }
                }

                // Only thermocouple channels with a temperature thermocouple type, and not in
                // gain/offset mode, are checked. All four scale values must lie in the channel's
                // temperature range, or the move is cancelled and the user stays on this model.
                if (hasTC && !model.IsGainOffset && wizardInfo.Device.ThermocoupleType.IsTemperature())
                {
                    ThermocoupleChannel tcChannel = model.ReferenceChannel as ThermocoupleChannel;
                    if (!IsInRange(tcChannel, model.Setting.ActualScale.High, model.Setting.Unit, model.Setting.AmbientTemperature, model.Setting.AmbientTemperatureUnit) ||
                        !IsInRange(tcChannel, model.Setting.ActualScale.Low, model.Setting.Unit, model.Setting.AmbientTemperature, model.Setting.AmbientTemperatureUnit) ||
                        !IsInRange(tcChannel, model.Setting.ExpectedScale.High, model.Setting.Unit, model.Setting.AmbientTemperature, model.Setting.AmbientTemperatureUnit) ||
                        !IsInRange(tcChannel, model.Setting.ExpectedScale.Low, model.Setting.Unit, model.Setting.AmbientTemperature, model.Setting.AmbientTemperatureUnit))
                    {
                        e.Handled = e.Cancel = true;
                        MessageBox.Show(Properties.WizardRes.ValuesOutOfRangeLongDesc, Properties.Resources.ValuesOutOfRange, MessageBoxButton.OK, MessageBoxImage.Stop);
                        return;
                    }
                }
            }

            // Example with 3 models: Next at index 0 or 1 cancels the page change, advances the
            // index and rebinds. Next at index 2 falls through, so the wizard leaves the page.
            if ((next && wizardInfo.CurrentIndex < wizardInfo.CalibrationSettings.Count - 1) || (back && wizardInfo.CurrentIndex > 0))
            {
                e.Handled = e.Cancel = true;
                wizardInfo.CurrentIndex += next ? 1 : -1;

                InitializePage();
            }
        }

        /// <summary>
        /// Converts the value into the channel's display unit, using the thermocouple type and the
        /// ambient temperature. It then tests it against the channel's temperature range, with both
        /// bounds inclusive.
        /// </summary>
        private bool IsInRange(ThermocoupleChannel channel, double value, Unit valUnit, double ambient, Unit ambientUnit)
        {
            // convert to channel units for comparison
            Double newValue = valUnit.Convert(value, channel.DisplayUnit, TemperatureConversionMethod.ThermocoupleType, channel.ThermocoupleType, ambient, ambientUnit);
            return (newValue >= channel.TemperatureRange.Minimum && newValue <= channel.TemperatureRange.Maximum);
        }

        private void Input_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Revalidates the expected bounds without pushing values to the source, so an error
            // tied to one bound can clear after the other changes. Navigation is re-enabled only
            // when none of the four inputs has an error.
            txtExpectedLow.BindingGroup.ValidateWithoutUpdate();
            txtExpectedHigh.BindingGroup.ValidateWithoutUpdate();

            NextButtonEnabled = BackButtonEnabled = !Validation.GetHasError(txtExpectedLow) && !Validation.GetHasError(txtExpectedHigh) &&
                                                    !Validation.GetHasError(txtActualLow) && !Validation.GetHasError(txtActualHigh);
        }

        private void Input_Error(object sender, ValidationErrorEventArgs e)
        {
            // Disables both buttons at once on a validation error; they come back only through the
            // check in Input_SourceUpdated.
            NextButtonEnabled = BackButtonEnabled = false;
        }
    }
}
