using VelleNix.Channels;
using VelleNix.Communications.MiWi;
using System.Linq;

namespace VelleNix.Definitions
{
    /// <summary>
    /// RFCO2RHTemp2000A with MiWi and SST Comm stack
    /// </summary>
    internal class WCO2RHTemp : BoardWMiWiDevice, ICO2
    {
        // The CO2 channel follows the minor revision (2 and above), so the logger's own
        // revision is the one supported.
        internal WCO2RHTemp(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor))
        {
        }

        #region Constants

        /// <summary>
        /// Device's default description.
        /// </summary>
        internal const string DESCRIPTION = "RFCO2RHTemp2000ADesc";

        #endregion

        #region Properties

        /// <summary>
        /// Initializes the Name and Description of the device with values from device definitions.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFCO2RHTemp2000A";
            Description = "RFCO2RHTemp2000ADesc";
        }

        /// <summary>
        /// Initializes Channels.
        /// </summary>
        protected override void DefineChannels()
        {
            MeasurementChannels.Add(new SSTTemperatureChannel());
            MeasurementChannels.Add(new SSTHumidityChannel());
            // The CO2 channel takes two values read from ModelInformation: a flag that is true
            // only when the minor revision is 2 or higher, and the subtype as an int.
            // ModelInformation must therefore be filled in before channels are defined.
            MeasurementChannels.Add(new SSTCO2Channel(ModelInformation.Revision.Minor > 1, (int)ModelInformation.Subtype));
            // Sum over every channel added above, so a channel added later must also be counted
            // here.
            ReadingByteLength = MeasurementChannels.Sum(b => b.Length);
        }

        #endregion

        # region Public Methods
        /// <summary>
        /// Sends the calibration command and waits for the device to finish it.
        /// </summary>
        public void TriggerFreshAirCalibration()
        {
            // Wrapped in a TxPacket and passed to CompleteCommand; the offline variant uses the
            // stream directly instead.
            CompleteCommand(new TxPacket(new Command.CommandStruct(COMCommand.FRESH_AIR_CALIBRATION)));
        }

        public void TriggerNitrogenCalibration()
        {
            CompleteCommand(new TxPacket(new Command.CommandStruct(COMCommand.NITROGEN_CALIBRATION)));
        }
        #endregion
    }
}
