/*
 * Two-channel variant of HiTemp140X2 that replaces the base channel layout entirely, so no
 * thermocouple channel is added even when TCPresent is set.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions.Series1000
{
    class LCS140 : HiTemp140X2
    {
        internal LCS140(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// The channels are told apart by explicit names instead of numbering, and both use
        /// -60..260; ReadingByteLength is the sum of the two lengths.
        /// </summary>
        protected override void DefineChannels()
        {
            Channel ch = new RealTempRTDChannel(@"Channel 1");
            {
                ch.SetSensorRange(-60, 260);
                ReadingByteLength = ch.Length;
                MeasurementChannels.Add(ch);
            }

            ch = new RealTempRTDChannel(@"Channel 2-X2");
            {
                ch.SetSensorRange(-60, 260);
                ReadingByteLength += ch.Length;
                MeasurementChannels.Add(ch);
            }
        }

        protected override void InitializeName()
        {
            Name = @"LCS140 Liquid Cryo/Cryo";
            Description = @"HT140-X2";
            DefaultID = @"LCS140";
        }
    }
}
