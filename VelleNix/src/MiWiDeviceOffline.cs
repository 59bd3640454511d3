/*
 * Defines the shared setup for MiWi wireless loggers as an abstract base over Device_BoardR. The
 * constructor fixes the minimum packet size and turns off password support, and
 * LoadConfigParameters adds a MiWi wireless-status parameter and marks the device wireless. Start
 * stops the wireless-status reports of the device being replaced before the base start runs.
 * Compatible revisions are limited to supported ones with this logger's major revision.
 */
using VelleNix.Configuration;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix
{
    internal abstract class MiWiDeviceOffline : Device_BoardR
    {
        #region Constructors

        internal MiWiDeviceOffline(ModelInformation modelInformation, ModelInformation.SupportedRevisions supportedRevisions) : base(modelInformation, supportedRevisions, false, false)
        {
            MinPacketSize = 8064;
            Features.HasPassword = false;
        }

        #endregion Constructors

        #region Protected Properties

        protected override bool HasTriggerSettings => false;

        #endregion Protected Properties

        #region Protected Methods

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            // Runs after the base call so that this entry is the one left under WirelessStatus.
            ConfigParameters[ConfigTypes.WirelessStatus] = new MiWiWirelessStatusConfigParameter(120);
            Features.IsWireless = true;
        }

        #endregion Protected Methods

        #region Internal Properties

        internal override BootloaderBase Bootloader => new BootloaderMiWi(Stream);

        #endregion Internal Properties

        #region Public Methods

        public override void Start(bool startFromDevice, Device oldDevice)
        {
            // The as cast yields null when the old device's entry is some other parameter type,
            // and the check below then skips it.
            MiWiWirelessStatusConfigParameter wirelessStatus = oldDevice.ConfigParameters[ConfigTypes.WirelessStatus] as MiWiWirelessStatusConfigParameter;
            if (wirelessStatus != null)
            {
                wirelessStatus.ReportEnabled = false;
            }
            base.Start(startFromDevice, oldDevice);
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(2);
        }

        protected override void InitializeCompatibleRevisions(ModelInformation.SupportedRevisions supportedRevisions)
        {
            // For example, a logger at major revision 2 keeps only the supported entries whose
            // major is also 2.
            CompatibleRevisions.AddRange(supportedRevisions.Where(s => s.SupportedMajorRevision == ModelInformation.Revision.Major));
        }

        #endregion Protected Methods
    }
}
