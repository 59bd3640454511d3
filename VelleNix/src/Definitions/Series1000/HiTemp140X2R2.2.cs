/*
 * Revision-2 counterpart of HiTemp140X2, built on Device1000SeriesR2 and without the
 * trigger-settings override. The channel order, description, default ID and icon match the
 * HT140-based version.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Definitions.Series1000;
using VelleNix.Default;
using VelleNix.Properties;
using MTCommon.Extensions;

namespace VelleNix.Definitions.Series1000
{
    internal abstract class HiTemp140X2R2 : Device1000SeriesR2
    {
        protected override void DefineChannels()
        {
            Channel rt1 = new RealTempRTDChannel("Process1")
            {
                IsNumbered = true,
                Number = 1
            };
            // Plain assignment starts the reading length at RTD 1; each later channel adds to it.
            ReadingByteLength = rt1.Length;
            MeasurementChannels.Add(rt1);

            // When subtype bit 7 is set, the internal channel sits at index 1 and RTD 2 moves to
            // index 2. Derived classes that adjust channels by index depend on this order.
            if (ModelInformation.Subtype.BitTest(7))
            {
                Channel internalChannel = new LTC2484InternalVPTATTemperatureChannel("Process1");
                internalChannel.SetSensorRange(-40.0, 200.0);
                ReadingByteLength += internalChannel.Length;
                MeasurementChannels.Add(internalChannel);
            }

            Channel rt2 = new RealTempRTDChannel("Process1")
            {
                IsNumbered = true,
                Number = 2
            };
            ReadingByteLength += rt2.Length;
            MeasurementChannels.Add(rt2);
        }
        ///<inheritdoc/>
        protected override void InitializeName()
        {
            // Name is not set here; it is left to derived classes.
            Description = "Dual pt100";
            DefaultID = "65000345";
        }
        ///<inheritdoc/>
        protected override void InitializeIcon()
        {
            Icon = Resources.HiTemp140X2;
        }
    }
}
