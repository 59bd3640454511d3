using ActiproSoftware.Windows.Controls.Wizard;
using VelleNix;
using VelleNix.Units;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Wizards
{
    /// <summary>
    /// Interaction logic for EngineeringUnitsWizard.xaml
    /// </summary>
    public partial class EngineeringUnitsWizard : Window
    {
        #region Constructors

        /// <summary>
        /// Builds a single unit, referenced to volts like a unit added in the dialog. The wizard's
        /// Tag holds it as a <see cref="RateSettingModel"/>.
        /// </summary>
        public EngineeringUnitsWizard()
        {
            this.InitializeComponent();

            this.wizard.Tag = new RateSettingModel() { Unit = new EngineeringUnit(Volts.Instance, false) };

            // Without devices there is nothing to select, so the selection page is skipped and
            // Back is disabled to keep it unreachable.
            this.wizard.SelectedPage = this.inputMethodPage;
            this.inputMethodPage.BackButtonEnabled = false;
        }

        /// <summary>
        /// Offers the devices that have a channel able to take an engineering unit. Leaving the
        /// selection page puts one unit per such channel in a <see cref="WizardEntryModel"/>.
        /// Without such a device it is the parameterless wizard.
        /// </summary>
        public EngineeringUnitsWizard(ObservableCollection<Device> devices) : this()
        {
            List<Device> engineeringDevices = devices.Where(d => d.Channels.Any(c => c.HasEngineeringUnits)).ToList();
            if (engineeringDevices.Count == 0)
                return;

            this.wizard.Tag = new WizardEntryModel();
            this.lstDevices.ItemsSource = engineeringDevices;
            this.wizard.SelectedPage = this.deviceSelectionPage;
            this.inputMethodPage.BackButtonEnabled = true;
        }

        #endregion Constructors

        #region Methods

        private void lstDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.deviceSelectionPage.NextButtonEnabled = this.lstDevices.SelectedItems.Count > 0;
        }

        private void deviceSelectionPage_Unselecting(object sender, WizardSelectedPageChangeEventArgs e)
        {
            // Skipping the page in single mode also unselects it, and then there is nothing to
            // build.
            WizardEntryModel helper = this.wizard.Tag as WizardEntryModel;
            if (helper == null)
                return;

            List<RateSettingModel> entries = new List<RateSettingModel>();

            // The entries are rebuilt each time the page is left, so values entered for an earlier
            // selection are discarded.
            foreach (Device device in this.lstDevices.SelectedItems)
            {
                for (int i = 0; i < device.Channels.Count; i++)
                {
                    if (!device.Channels[i].HasEngineeringUnits)
                        continue;

                    // Like an imported unit, it is based on the channel's display unit and takes the
                    // device serial number as its name.
                    entries.Add(new RateSettingModel()
                    {
                        ChannelNumber = i + 1,
                        ReferenceChannel = device.Channels[i],
                        Unit = new EngineeringUnit(device.Channels[i].DisplayUnit, false) { Name = device.SerialNumber }
                    });
                }
            }

            helper.SetEntries(entries);
            helper.CurrentIndex = 0;
        }

        private void HighLow_Click(object sender, RoutedEventArgs e)
        {
            SetGainOffset(false);
        }

        private void GainOffset_Click(object sender, RoutedEventArgs e)
        {
            SetGainOffset(true);
        }

        private void SetGainOffset(bool isGainOffset)
        {
            if (this.wizard.Tag is WizardEntryModel)
            {
                foreach (RateSettingModel entry in ((WizardEntryModel)this.wizard.Tag).GetEntries())
                {
                    entry.IsGainOffset = isGainOffset;
                }
            }
            else if (this.wizard.Tag is RateSettingModel)
            {
                ((RateSettingModel)this.wizard.Tag).IsGainOffset = isGainOffset;
            }
        }

        private void wizard_Finish(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        #endregion Methods
    }
}
