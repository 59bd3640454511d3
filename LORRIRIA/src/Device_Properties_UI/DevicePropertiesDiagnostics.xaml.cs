using System.Windows;
using System.Windows.Controls;
using VelleNix.Configuration;
using VelleNix.Configuration.PowerStatus;
using LORRIRIA.Properties;

namespace LORRIRIA.Device_Properties_UI
{
    /// <summary>
    /// Display for all debug info for Device Model, Device Data and Linearisation Coefficients.
    /// <para>Displays Copy Button for Debug Header.</para>
    /// </summary>
    public partial class DevicePropertiesDiagnostics : UserControl
    {
        /// <summary>
        /// Default empty constructor
        /// </summary>
        public DevicePropertiesDiagnostics()
        {
            InitializeComponent();
        }

        #region Private Methods

        /// <summary>
        /// Event Listener for when the Copy Debug Header button is pressed.
        /// <para>Copies the model info and the config info text to the clipboard.</para>
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event args that contain relavent data</param>
        private void btnCopyDebug_Click(object sender, RoutedEventArgs e)
        {
            // The two text blocks are joined by a blank line; SetText throws if the clipboard is
            // held by another process.
            Clipboard.SetText(txtModelInfo.Text + "\n\n" + txtConfigInfo.Text);
        }

        #endregion
    }
}
