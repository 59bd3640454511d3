/*
 * Defines the single RTD channel of a temperature board on Device_BoardR. A subtype bit picks the
 * sensor variant. When the subtype selects the other variant, the -40 to 80 °C range is converted
 * into ohms. The firmware minor revision picks between two channel classes. UpdateRTDBugfix later
 * turns the older class's correction on or off from a calibration value.
 */
using VelleNix.Configuration;
using MTCommon.Extensions;
using System;
#region NameSpaces

using VelleNix.Channels;
using VelleNix.Units;

#endregion

namespace VelleNix
{
    #region Public Classes

    internal class Temp101A : Device_BoardR
    {
        #region Protected Methods

        protected override void InitializeName()
        {
            Name = "Temp101A";
            Description = "Temp101 Temperature Board (T-Type)";
        }

        #region Override Initialize

        protected override void DefineChannels()
        {
            // rtd2K is true when BitTest(1) on the subtype byte is false.
            bool rtd2K = !((byte)ModelInformation.Subtype).BitTest(1);
            double high = 80.0, low = -40.0;

            // When rtd2K is false, the sensor range is expressed in ohms, so both limits are
            // converted from °C before SetSensorRange.
            if (!rtd2K)
            {
                low = TemperatureC.Instance.Convert(low, TempOhms.Instance);
                high = TemperatureC.Instance.Convert(high, TempOhms.Instance);
            }

            Channel ch = null;

            // Only Revision.Minor is compared. Minor 2 or above selects RTDCompactFixedChannel;
            // anything lower selects the bugfix channel.
            if (ModelInformation.Revision.Minor >= 2)
                ch = new RTDCompactFixedChannel(rtd2K);
            else
                ch = new RTDCompactTemp101ABugfixChannel(rtd2K);

            ch.SetSensorRange(low, high);
            // Unlike Temp101, this adds the channel length to any reading length already present.
            ReadingByteLength += ch.Length;
            MeasurementChannels.Add(ch);
        }

        #endregion Override Initialize
        #endregion
        #region Functions

        // FirmVer < v1.2
        internal void UpdateRTDBugfix()
        {
            // This only acts when channel 0 is the bugfix channel class. ApplyFix becomes true
            // only when calibration value 1 is exactly 1.0, and false for every other value.
            if (Channels[0] is RTDCompactTemp101ABugfixChannel)
            {
                if (Channels[0].Calibration[1] == 1.0)
                    (Channels[0] as RTDCompactTemp101ABugfixChannel).ApplyFix = true;
                else
                    (Channels[0] as RTDCompactTemp101ABugfixChannel).ApplyFix = false;
            }
        }
        #endregion
    }

    #endregion Public Classes
}
