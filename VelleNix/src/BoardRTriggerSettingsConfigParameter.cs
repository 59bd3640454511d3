/*
 * Converts a single-channel trigger configuration block between raw bytes and the base class's
 * Settings object. Base status helpers handle the bytes before offset 2, and four 4-byte slots
 * follow from offset 2. On read, Setpoint and StartSetpoint both take the first two slots,
 * StopSetpoint takes the last two, and Samples takes the third slot as an integer. On write, the
 * layout depends on the trigger mode: TwoPoint writes the start and stop setpoints, and any other
 * mode writes the setpoint pair and the sample count and skips the fourth slot. Every conversion
 * uses Channels[0].
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon.Extensions;
using System;
using System.Text;

namespace VelleNix
{
    internal abstract class BoardRTriggerSettingsConfigParameter : TriggerSettingsConfigParameter
    {
        /// <summary>
        /// Every setting conversion below uses Channels[0], so the array must hold at least one
        /// channel.
        /// </summary>
        internal BoardRTriggerSettingsConfigParameter(int location, int length, Channel[] channels)
            : base(location, length, true, true, true, true, channels)
        {
        }

        #region Methods
        protected override void TranslateToParameter(byte[] b)
        {
            TranslateStatusToParameter(b);
            // Settings start at offset 2, after the status bytes. TranslateToBytes uses the same
            // starting offset, so both directions agree.
            TranslateSettingsToParameters(2, b);
        }

        protected override int TranslateSettingsToParameters(int position, byte[] value)
        {
            SetpointLimits setpointLimit = new SetpointLimits();
            SetpointLimits startLimit = new SetpointLimits();
            SetpointLimits stopLimit = new SetpointLimits();

            // Setpoint and StartSetpoint receive the same low and high values; with a start of 2
            // they come from offsets 2 and 6.
            setpointLimit.Low = startLimit.Low = TranslateSettingToParameter(position, Channels[0], value);
            position += sizeof(Single);
            setpointLimit.High = startLimit.High = TranslateSettingToParameter(position, Channels[0], value);
            position += sizeof(Single);

            // The third slot (offset 10 for a start of 2) is read twice: once converted as the
            // stop low value and once taken raw as the sample count. Position advances only once.
            stopLimit.Low = TranslateSettingToParameter(position, Channels[0], value);
            Settings.Samples = TranslateSampleCountToParameter(position, value);
            position += sizeof(Single);
            stopLimit.High = TranslateSettingToParameter(position, Channels[0], value);
            position += sizeof(Single);

            //set the limits
            Settings.Setpoint = setpointLimit;
            Settings.StartSetpoint = startLimit;
            Settings.StopSetpoint = stopLimit;

            // Returns the offset just past the fourth slot, e.g. 2 + 4 × 4 = 18.
            return position;
        }

        /// <summary>
        /// Translates sample count to parameter.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="Bytes">The bytes.</param>
        /// <returns>System.Int32.</returns>
        protected override int TranslateSampleCountToParameter(int position, byte[] Bytes)
        {
            byte[] byteSamples = new byte[sizeof(Single)];
            byte[] source;
            source = byteSamples;
            // Copies four bytes starting at position into a scratch array. Array.Copy throws if
            // the input is shorter than position + 4.
            Array.Copy(Bytes, position, source, 0, sizeof(Single));

            // The slot width is written as sizeof(Single), but the four bytes are interpreted as
            // an integer; both types are 4 bytes wide.
            return source.ToInt32();
        }

        protected override void TranslateToBytes()
        {
            TranslateStatusToBytes();
            int position = TranslateSettingsToBytes(2);
        }

        protected override int TranslateSettingsToBytes(int position)
        {
            double loSetpoint = Settings.Setpoint.Low;
            double hiSetpoint = Settings.Setpoint.High;
            double loStartSetpoint = Settings.StartSetpoint.Low;
            double hiStartSetpoint = Settings.StartSetpoint.High;
            double loStopSetpoint = Settings.StopSetpoint.Low;
            double hiStopSetpoint = Settings.StopSetpoint.High;

            // In TwoPoint mode all four slots carry the start and stop limits, and the plain
            // Setpoint is not written at all.
            if (Settings.Status.TriggerMode == TriggerMode.TwoPoint)
            {
                TranslateSettingToBytes(position, loStartSetpoint, Channels[0]); position += sizeof(Single);
                TranslateSettingToBytes(position, hiStartSetpoint, Channels[0]); position += sizeof(Single);
                TranslateSettingToBytes(position, loStopSetpoint, Channels[0]); position += sizeof(Single);
                TranslateSettingToBytes(position, hiStopSetpoint, Channels[0]); position += sizeof(Single);
            }
            else
            {
                TranslateSettingToBytes(position, loSetpoint, Channels[0]); position += sizeof(Single);
                TranslateSettingToBytes(position, hiSetpoint, Channels[0]); position += sizeof(Single);
                // The sample count goes into the third slot, the same slot
                // TranslateSettingsToParameters also reads as the stop low value.
                TranslateSampleCountToBytes(position); position += sizeof(Single);
                // The fourth slot is skipped rather than written, so it keeps whatever ConfigBytes
                // already held there.
                position += sizeof(Single); //STOP SETPOINT                
            }



            return position;
        }

        /// <summary>
        /// Translates sample count to bytes.
        /// </summary>
        /// <param name="position">The position.</param>
        protected override void TranslateSampleCountToBytes(int position)
        {
            // BitConverter uses the machine's byte order. Only the first four bytes of the result
            // are copied in place into ConfigBytes at position.
            byte[] bytesSamples = BitConverter.GetBytes(Settings.Samples);
            byte[] destination;
            destination = ConfigBytes;
            Array.Copy(bytesSamples, 0, destination, position, sizeof(Single));
            ConfigBytes = destination;
        }
        #endregion
    }
}
