/*
 * Abstract base for dual-RTD HiTemp140 devices on the HT140 base, with trigger settings enabled.
 * DefineChannels builds numbered RTD channels 1 and 2 and keeps ReadingByteLength equal to the
 * total of their lengths. Derived classes call these methods first, then set Name or adjust sensor
 * ranges by channel index.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Definitions.Series1000;
using VelleNix.Properties;
using MTCommon.Extensions;
using VelleNix.Default;

namespace VelleNix.Definitions.Series1000
{
    ///<inheritdoc/>
    internal abstract class HiTemp140X2 : HT140
    {
        ///<inheritdoc/>
        protected override bool HasTriggerSettings => true;
        ///<inheritdoc/>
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

            // When subtype bit 7 is set, the internal channel sits between the two RTDs.
            // MeasurementChannels[1] is then the internal channel, and RTD 2 moves to index 2.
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
