/*
 * Revision-2 LCS140 on the HiTemp140X2R2 base. It has the same two channels, name, description and
 * default ID as LCS140, and keeps the base icon.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using VelleNix.Definitions.Series1000;

namespace VelleNix.Definitions.Series1000
{
    ///<inheritdoc/>
    internal class LCS140R2 : HiTemp140X2R2
    {
        ///<inheritdoc/>
        protected override void DefineChannels()
        {
            Channel rt1 = new RealTempRTDChannel("LeftTC");
            rt1.SetSensorRange(-60.0, 260.0);
            ReadingByteLength = rt1.Length;
            MeasurementChannels.Add(rt1);

            // The rt1 variable is reused for the second channel; the first is already stored in
            // MeasurementChannels.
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
