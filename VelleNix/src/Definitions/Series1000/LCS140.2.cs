/*
 * Defines the LCS140 device. It inherits the HiTemp140X2 icon and trigger settings, but replaces
 * the channel layout and the naming entirely.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series1000
{
    ///<inheritdoc/>
    internal class LCS140 : HiTemp140X2
    {
        /// <summary>
        /// The base is not called, so the channels are unnumbered and no internal channel is added
        /// even when subtype bit 7 is set. Both channels span -60.0..260.0.
        /// </summary>
        protected override void DefineChannels()
        {
            Channel rt1 = new RealTempRTDChannel("LeftTC");
            rt1.SetSensorRange(-60.0, 260.0);
            ReadingByteLength = rt1.Length;
            MeasurementChannels.Add(rt1);

            // The rt1 variable is reused for the second channel; the first channel is already held
            // by MeasurementChannels.
            rt1 = new RealTempRTDChannel("RightTC");
            rt1.SetSensorRange(-60.0, 260.0);
            ReadingByteLength += rt1.Length;
            MeasurementChannels.Add(rt1);
        }
        ///<inheritdoc/>
        protected override void InitializeName()
        {
            Name = "LCS140";
            Description = "Dual pt100";
            DefaultID = "65000611";
        }
    }
}
