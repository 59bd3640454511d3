using System.Linq;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Offline MiWi wireless device object
    /// </summary>
    internal abstract class MiWiDeviceOffline : Device_BoardR
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal MiWiDeviceOffline(ModelInformation modelInformation, ModelInformation.SupportedRevisions compatibleRevisions)
            : base(modelInformation, compatibleRevisions, false, false)
        {
            // Fixed minimum packet size for every MiWi offline model, and the password feature is
            // turned off for all of them.
            MinPacketSize = 8064;
            Features.HasPassword = false;
        }

        #endregion
        #region Protected Properties
        protected override bool HasTriggerSettings
        {
            get 
            { 
                return false;
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Create the configuration parameters the device will possess. Calls base method to add any remaining params
        /// </summary>
        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            // This runs after the base load, so it replaces any WirelessStatus entry the base
            // added rather than being overwritten by it.
            ConfigParameters[ConfigTypes.WirelessStatus] = new MiWiWirelessStatusConfigParameter(120);
            Features.IsWireless = true;
        }

        #endregion
        internal override Bootloader Bootloader
        {
            get { return new BootloaderMiWi(Stream); }
        }
        #region Public Methods

        /// <summary>
        /// Start the device logging, turning off wireless status reporting first.
        /// </summary>
        /// <param name="realTime">true if the device is being started for realTime readings</param>
        /// <param name="device">Device</param>
        public override void Start(bool realTime, Device device)
        {
            // The setting is read from the device passed in, not from this object. If that device
            // has no MiWi wireless status parameter, the cast gives null and logging starts
            // without changing anything.
            var wirelessConfig = device.ConfigParameters[ConfigTypes.WirelessStatus] as MiWiWirelessStatusConfigParameter;
            if (wirelessConfig != null)
                wirelessConfig.ReportEnabled = false;
            // Reporting is switched off before the base start runs, so the start is performed with
            // status reporting already disabled.
            base.Start(realTime, device);
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Load available reading rates for device
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(2);
        }

        protected override void InitializeCompatibleRevisions(ModelInformation.SupportedRevisions compatibleRevisions)
        {
            // Keeps only the revisions whose supported major revision equals this model's major
            // revision. If none match, nothing is added.
            CompatibleRevisions.AddRange(compatibleRevisions.Where(c => c.SupportedMajorRevision == ModelInformation.Revision.Major));
        }
        #endregion
    }
}
