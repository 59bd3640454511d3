/*
 * Declares a logger variant of HiTemp140R2 that sets its own name and description, loads its
 * reading-rate table with 0.25, and keeps the base channels while narrowing the first channel's
 * sensor range.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions.Series1000
{
    internal class HiTemp140FRR2 : HiTemp140R2
    {
        internal HiTemp140FRR2(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Method Overrides
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(.25);
        }

        protected override void InitializeName()
        {
            Name = "HiTemp140F";
            Description = "High Pressure/High Temperature Bluetooth Logger, F type";
        }

        /// <summary>
        /// Base channels are defined first; the first one is then narrowed to -200..260.
        /// </summary>
        protected override void DefineChannels()
        {
            // Must stay before the next line, because Channels[0] exists only once the base has
            // added its channels.
            base.DefineChannels();
            Channels[0].SetSensorRange(-200, 260);
        }
        #endregion
    }
}
