/*
 * Defines a board-level logger on Device_1000R_HT with no channels and 2-byte readings. Alarms and
 * engineering units are off, and a 128-length bootloader replaces the inherited one.
 */
namespace VelleNix.Definitions.Series1000
{
    internal class BoardPRTemp1001Generic128 : Device_1000R_HT
    {
        internal BoardPRTemp1001Generic128(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Method Overrides
        /// <summary>
        /// Each read of this property creates a new bootloader over the current Stream.
        /// </summary>
        internal override BootloaderBase Bootloader => new Length128BootloaderPR1000(Stream);

        protected override void InitializeName()
        {
            Name = "PR1001-128EXT-D";
            Description = "Board Level Data Logger";
        }

        protected override void DefineChannels()
        {
            ReadingByteLength = 2;
        }

        protected override void InitializeAlarmFeatures(bool alarmsEnabled)
        {
            base.InitializeAlarmFeatures(false);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = false;
        }
        #endregion Method Overrides
    }
}
