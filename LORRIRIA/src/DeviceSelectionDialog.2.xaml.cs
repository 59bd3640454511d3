/*
 * Modal dialog that asks for a device model and, optionally, a serial number and an ID. After it
 * closes with a true result, the caller reads Model, UseSerial, Serial, UseID and ID. The model
 * list comes from the private-label supported-devices dictionary, and OK checks the model and the
 * serial format before accepting.
 */
using VelleNix;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using LORRIRIA.PrivateLabel;
using System.Text.RegularExpressions;
using System.Windows.Controls.Primitives;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for DeviceSelectionDialog.xaml
    /// </summary>
    public partial class DeviceSelectionDialog : Window
    {
        private Dictionary<Device.DeviceModel, string> modelDict;

        public DeviceSelectionDialog()
        {
            InitializeComponent();

            // First throws if the supported-devices dictionary is empty; otherwise its first key
            // is preselected.
            modelDict = LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.GetSupportedDevicesList();
            elModels.ItemsSource = modelDict;
            Model = modelDict.First().Key;
        }

		internal Device.DeviceModel Model
		{
            // Relies on the selected value being a DeviceModel key, and OK_Click checks for no
            // selection before this is read.
            get { return (Device.DeviceModel)elModels.SelectedValue; }
            set { elModels.SelectedValue = value; }
        }

        internal bool UseSerial
        {
            get { return cbUseSerial.IsChecked.GetValueOrDefault(); }
        }

        internal string Serial
        {
            get { return txtSerial.Text; }
        }

        internal bool UseID
        {
            get { return cbUseID.IsChecked.GetValueOrDefault(); }
        }

        internal string ID
        {
            get { return txtID.Text; }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (elModels.SelectedValue == null)
            {
                MessageBox.Show(Properties.Resources.DeviceModelMustBeSelected, Properties.Resources.SelectModel);
                return;
            }

            // 16 bit serial number always starts with '16'
            // 20 bit serial number always starts with '20'
            Regex regexSerial = new Regex(string.Format(@"^-?[{0}]\d{{1,7}}$", (int)Model < 256 ? "16;21" : "20"));

            // The serial pattern depends on whether the model's numeric value is below 256 and
            // allows an optional leading minus followed by one to seven digits; it is enforced
            // only when the serial box is checked.
            if (UseSerial && !regexSerial.IsMatch(Serial))
            {
                MessageBox.Show(Properties.Resources.SerialIncorrectFormat, Properties.Resources.InvalidSerialNumber);
                return;
            }

            // Setting DialogResult to true closes the dialog; the ID field is not checked here.
            DialogResult = true;
        }
    }
}
