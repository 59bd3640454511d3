using System;
using LORRIRIA.Properties;
using System.ComponentModel;
using System.Windows;
using MTCommon;
using VelleNix;
using static VelleNix.Device;
using VelleNix.Communications;
using System.Threading;
using System.IO;
using System.Windows.Input;
using Microsoft.Win32;
using LORRIRIA.PrivateLabel;
using LORRIRIA.Helper_Classes;
using ObdaLio;
using ObdaLio.Helpers;

namespace LORRIRIA.PreferenceUI
{
    /// <summary>
    /// Adds the gateway's address, revision and a firmware upgrade command to the provider view.
    /// </summary>
    public class MiWiManagerVM : DeviceProviderVM
    {
        private MiWiManager _manager;
        internal MiWiManagerVM(MiWiManager manager)
            : base(manager)
        {
            _manager = manager;
            FirmwareUpdateCommand = new RelayCommand(DoFirmwareUpgrade);
        }

        #region Properties
        public string MACAddress
        {
            get { return _manager.MyAddress.ToLongString(); }
        }
        
        public ICommand FirmwareUpdateCommand
        {
            get; private set;
        }

        public ModelRevision Revision
        {
            get { return _manager.MyRevision; }
        }
        #endregion

        private void DoFirmwareUpgrade(object a)
        {
            // Choosing Cancel returns before any file is chosen, so nothing on the device changes.
            if(MessageBox.Show(Resources.FirmwareUpgradeMessage, Resources.FirmwareUpgrade, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Cancel) { return; }
            var ofd = new OpenFileDialog()
            {
                Title = Resources.ChooseAFirmwareUpgradeFile,
                DereferenceLinks = true,
                Filter = Resources.FirmwareFilesFileFilter + "|*.mtfw"
            };

            // Give the option to load Firmware HEX files.
            if(Helpers.IsAdvancedModeEnabled)
            {
                ofd.Filter += "|" + Resources.HEXFilesFileFilter + "|*.hex";
            }

            if (ofd.ShowDialog() == true)
            {
                try
                {
                    // The filter lists HEX files only in advanced mode, but a typed file name can
                    // get past it, so the extension is checked again here.
                    if(!Helpers.IsAdvancedModeEnabled && ofd.FileName.EndsWith(".hex", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new FileFormatException(ExceptionsRes.UnsupportedFileFormatHEX);
                    }
                    FirmwareUpgrade(_manager, ofd.FileName);
                }
                catch (Exception ex)
                {
                    // Errors from loading or checking the image are shown here. Those steps run
                    // before the manager is disabled, so the connection stays as it was.
                    MessageBox.Show(string.Format(Resources.FirmwareErrorFormat, ex.Message), Resources.FirmwareUpgradeFailed, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void FirmwareUpgrade(MiWiManager m, String fileName)
        {
            // Get the stream for this device.
            var s = m.Stream;

            // Bootload the device.
            var bootLoader = new BootloaderRFC1000(s);

            // The file is loaded and checked before any port is touched, so a bad image fails
            // without dropping connections.
            bootLoader.LoadFirmware(fileName);

            // -1 has every bit set, so every bit of the protocols value is set.
            bootLoader.CheckImageCompatibility(DeviceModel.MiWi, unchecked((ModelInformation.DeviceProtocols)(-1)), m.MyRevision, false);

            // Ensure the MiWiManager cannot get its hands on the stream.
            m.Enabled = false;

            // Stop searching, and disable ports.  This is done to free up resources for the MiWiManager,
            // as well as to free up any connections to any other devices.
            CommManager.StopCOMSearch(); // Stop looking for new devices.

            // The stream was taken before this reset and before CommManager.Reset, and the worker
            // keeps using it after both.
            m.ResetRFC101A();

            // Drops all connections on all Device Providers, this should detatch and delete the MiWiManager.
            CommManager.Reset();

            // setup a progress dialog.
            var p = new ProgressDialog(Resources.UpdatingFirmwareEllipsis, true);

            // Worker errors come back in p.Error instead of being thrown, so the COM search below
            // restarts after both success and failure.
            p.RunWorkerThreadShowDialog(bkwrk_DoWork, new object[] { bootLoader, s });
            if(p.Error == null)
            {
                // After a successful bootload, the app needs to stay open long enough for the user to see the success message.
                // Otherwise they'll have no idea if the bootload worked.
                var interfaceLabel = PrivateLabel.PrivateLabel.LabelingInformation.GetInterfaceLabel(StringResolver.GetString(1311442839));
                // A null SupportedModel means no revision can be named, so a plain success message
                // is shown instead.
                if(bootLoader.SupportedModel != null)
                {
                    MessageBox.Show(string.Format(Resources.FirmwareUpgradeSuccessDetailFormat, interfaceLabel, bootLoader.SupportedModel.Revision), Resources.FirmwareUpgradeSuccessTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show(Resources.FirmwareUpgradeSuccess, Resources.FirmwareUpgradeSuccessTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else
            {
                MessageBox.Show(string.Format(Resources.FirmwareErrorFormat, p.Error.Message), Resources.FirmwareUpgradeFailed, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            CommManager.StartCOMSearch(); // This will allow the device to be re-added.
        }

        private BackgroundWorker currentWorker;
        private void bkwrk_DoWork(object sender, DoWorkEventArgs e)
        {
            // The worker is saved so b_ProgressChanged can report through it.
            currentWorker = sender as BackgroundWorker;

            var bootLoader = ((object[])e.Argument)[0] as Bootloader;
            var s = ((object[])e.Argument)[1] as RFC1000Stream;

            try
            {
                // Subscribe to the stream.
                bootLoader.ProgressChanged += new Bootloader.BootloaderProgressChangedEventHandler(b_ProgressChanged);

                // Open the stream, and block MiWi packets.
                s.Open();
                s.BlockMiWiSending = true;

                Thread.Sleep(250); // Wait for the device to finish reset messages.
                bootLoader.SendFirmwareToDevice();
                
                // Hand the bootloader back out.
                e.Result = bootLoader;
            }
            finally
            {
                // Runs even when SendHEX throws, so the stream is closed and the handler removed
                // on every path.
                if(s != null)
                {
                    s.Close();
                    s.Dispose();
                }
                // Clearing the worker makes any later progress event a no-op.
                currentWorker = null;
                bootLoader.ProgressChanged -= new Bootloader.BootloaderProgressChangedEventHandler(b_ProgressChanged);
            }
        }

        /// <summary>
        /// Example: min 0, max 200, progress 50 gives 25 percent.
        /// </summary>
        void b_ProgressChanged(int min, int max, int progress)
        {
            var worker = currentWorker;
            if(worker != null)
            {
                var total = max - min;
                var percent = (progress / (double)total) * 100d;
                worker.ReportProgress((int)percent);
            }
        }
    }
}
