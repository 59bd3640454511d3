/*
 * Describes the revision-2 single-RTD HiTemp140 temperature device. The display name comes from
 * the model revision, and the channel set comes from subtype bits. DefineChannels adds channels in
 * reading order and sets ReadingByteLength to the sum of their lengths.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Definitions.Series1000;
using VelleNix.Properties;
using MTCommon.Extensions;

namespace VelleNix.Definitions.Series1000
{
    ///<inheritdoc/>
    internal class HiTemp140R2 : Device1000SeriesR2
    {
        ///<inheritdoc/>
        protected override void InitializeName()
        {
            // Even major revisions are named HiTemp140R2 and odd ones HiTemp140 Mini; for example,
            // revision 3 gives 3 % 2 == 1, so it takes the Mini name.
            if (ModelInformation.Revision.Major % 2 == 0)
            {
                Name = "HiTemp140R2";
            }
            else
            {
                Name = "HiTemp140 Mini";

            }
            Description = "Accurate temperature sensor";
        }
        ///<inheritdoc/>
        protected override void InitializeIcon()
        {
            Icon = Resources.HiTemp140_icon;
        }
        ///<inheritdoc/>
        protected override void DefineChannels()
        {
            Channel rt1 = new RealTempRTDChannel("Process1");
            // Subtype bit 6 lowers the RTD channel's upper limit from 350.0 to 260.0; the lower
            // limit stays at -200.0 either way.
            var channelRange = ModelInformation.Subtype.BitTest(6) ? 260.0 : 350.0;
            rt1.SetSensorRange(-200.0, channelRange);
            // Plain assignment restarts the reading length at the first channel, so a repeated
            // call does not accumulate.
            ReadingByteLength = rt1.Length;
            MeasurementChannels.Add(rt1);

            // Subtype bit 7 appends an internal temperature channel after the RTD channel and adds
            // its length to the reading length.
            if (ModelInformation.Subtype.BitTest(7))
            {
                Channel internalChannel = new LTC2484InternalVPTATTemperatureChannel("Process1");
                internalChannel.SetSensorRange(-40.0, 200.0);
                ReadingByteLength += internalChannel.Length;
                MeasurementChannels.Add(internalChannel);
            }
        }
    }
}
