/*
 * A modal window where the user picks a supported device model and can also give a serial and an
 * ID. The choices are read back through the internal properties once the window closes with a true
 * result. The model list is loaded at construction and its first entry is preselected. OK refuses
 * to close without a model, or with a ticked serial option whose serial breaks the model's length
 * rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static VelleNix.Device;
using System.Text.RegularExpressions;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for DeviceSelectionDialog.xaml
    /// </summary>
    public partial class DeviceSelectionDialog : Window
    {
        private Dictionary<VelleNix.Device.DeviceModel, string> modelDict;
        public DeviceSelectionDialog()
        {
            InitializeComponent();
            modelDict = PrivateLabel.PrivateLabel.LabelingInformation.GetSupportedDevicesList();
            elModels.ItemsSource = modelDict;
            // First() throws if the supported-devices list is empty.
            elModels.SelectedValue = modelDict.First().Key;
        }

        internal DeviceModel Model
        {
            get { return (DeviceModel)elModels.SelectedValue; }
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

            // The serial must be 6 to N letters or digits. N is 10 for model values below 256 and
            // 12 otherwise, so model 300 accepts "AB12CD34EF56" but rejects "AB1". Model is read
            // only after the null check above, because its cast needs a selection.
            var regex = new Regex(String.Format(@"^[A-Za-z0-9]{{6,{0}}}$", ((int)this.Model < 256 ? 10 : 12)));
            
            if (UseSerial && !regex.IsMatch(Serial))
            {
                MessageBox.Show(Properties.Resources.SerialIncorrectFormat, Properties.Resources.InvalidSerialNumber);
                return;
            }

            DialogResult = true;
        }
    }
}
