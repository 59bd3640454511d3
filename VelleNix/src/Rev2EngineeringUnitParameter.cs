using VelleNix.Units;
using System;
using System.Text;

namespace VelleNix
{
    /// <summary>
    /// Channel EngineeringUnitParameter
    /// </summary>
    internal class Rev2EngineeringUnitParameter : EngineeringUnitParameter
    {
        /// <summary>
        /// Translates the configuration bytes to this parameter
        /// </summary>
        /// <param name="configBytes"></param>
        protected override void TranslateToParameter(Byte[] configBytes)
        {
            // Unit is replaced on every decode. If the Int16 check fails, the base display unit is
            // kept with no gain, offset or strings applied.
            Unit = new EngineeringUnit(ChannelDisplayUnit.Base);

            // Layout: byte 0 is kept, bytes 1-2 hold an Int16, 3-6 the gain float, 7-10 the offset
            // float, 11-20 the label and 21-31 the description. Scaling is read only when the
            // Int16 is zero or negative, and encoding always writes zero.
            if (BitConverter.ToInt16(configBytes, 1) <= 0)
            {
                double gain = BitConverter.ToSingle(configBytes, 3).ToDoubleExact();

                // If CI has wide scaling, it will try to calculate anyway and get NaN and +/-Inf
                // That will make calculating from RAW impossible because any calculation with those
                // values always gives a result of 0, so change back to scale offset defaults,
                // values the DataLogger would overwrite with on erase
                if (gain == 0)
                    gain = 1;

                Unit.Gain = gain;
                Unit.Offset = BitConverter.ToSingle(configBytes, 7).ToDoubleExact();
                Unit.Label = GetStringFromBytes(configBytes, 11, 10);
                Unit.Description = GetStringFromBytes(configBytes, 21, 11);

                // Always take precedence
                if (!string.IsNullOrWhiteSpace(Unit.Description))
                    Unit.Name = Unit.Description;
            }
        }

        /// <summary>
        /// Translates this parameter to bytes
        /// </summary>
        protected override void TranslateToBytes()
        {
            // Writes reach offset 31, so Length must be at least 32.
            Byte[] configBytes = new byte[Length];

            string meas = string.Empty;
            string engUnit = string.Empty;
            double gain = 1;
            double offset = 0;
            int zero = 0;

            // Without a Unit, the encoded values are gain 1, offset 0 and empty strings.
            if (Unit != null)
            {
                meas = Unit.Description;
                engUnit = Unit.Label;
                gain = Unit.Gain;
                offset = Unit.Offset;
            }

            //Make sure string lengths are correct
            if (meas.Length > 11)
                meas = meas.Substring(0, 11);

            if (engUnit.Length > 10)
                engUnit = engUnit.Substring(0, 10);

            //Converts param to bytes
            configBytes[0] = ConfigBytes[0];
            BitConverter.GetBytes((Int16)zero).CopyTo(configBytes, 1);
            // Narrowed to float, so the stored gain can differ slightly from the double.
            BitConverter.GetBytes((float)gain).CopyTo(configBytes, 3);
            BitConverter.GetBytes((float)offset).CopyTo(configBytes, 7);
            engUnit.ToParameterBytes(10, false).CopyTo(configBytes, 11);
            meas.ToParameterBytes(11, false).CopyTo(configBytes, 21);
            ConfigBytes = configBytes;
        }

        private string GetStringFromBytes(byte[] bytes, int start, int length)
        {
            byte[] nameB = new byte[length];

            // Throws if bytes is shorter than start + length.
            Array.Copy(bytes, start, nameB, 0, length);
            return nameB.GetParameterString();
        }
    }
}
