using VelleNix.Channels;
using MTCommon.Extensions;
using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Handles RTD types that are configuration parameter on Eltie/MR 140 devices.
    /// </summary>
    internal class RTDTypeConfigParameter : ConfigurationParameter
    {
        /// <summary>
        /// Channels these parameters affect.
        /// </summary>
        private Channel[] _channels;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="loc">Location of RTD type.</param>
        /// <param name="length">Number of bytes of this parameter.</param>
        /// <param name="channels">Channnels this parameter affects.</param>
        internal RTDTypeConfigParameter(int loc, int length, Channel[] channels)
            : base(nameof(RTDTypeConfigParameter), loc, length)
        {
            _channels = channels;
            AssociatedCommand = COMCommand.WriteRTDType;
            _UpdateOn = UpdateOn.Configuration;
        }

        /// <summary>
        /// Translates the bytes for this parameter into the local value.
        /// </summary>
        /// <param name="bytes">The bytes to translate.</param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // Each byte sets the channel at the same index, so more bytes than channels throws
            // IndexOutOfRangeException.
            for (int i = 0; i < bytes.Length; i++)
            {
                RTDTypes type = RTDTypes.None;

                // Codes not defined in RTDTypes fall back to StandardEuropean, so a channel never
                // holds an undefined type.
                if (!Enum.IsDefined(typeof(RTDTypes), (int)bytes[i]))
                {
                    type = RTDTypes.StandardEuropean;
                }
                else
                {
                    type = (RTDTypes)bytes[i];
                }

                _channels[i].RTDType = type;
            }
        }

        /// <summary>
        /// Translates the current state of this parameter into it's specified byte form.
        /// </summary>
        protected override void TranslateToBytes()
        {
            // The byte count follows the number of channels, not Length.
            byte[] bytes = new byte[_channels.Length];
            byte typeByte = 0;

            for (int i = 0; i < _channels.Length; i++)
            {
                if (!Enum.IsDefined(typeof(RTDTypes), (int)_channels[i].RTDType))
                {
                    // set it to be the normal european type
                    typeByte = 2;
                }
                else
                {
                    typeByte = (byte)_channels[i].RTDType;
                }

                bytes[i] = typeByte;
            }

            ConfigBytes = bytes;
        }

        /// <summary>
        /// Clones this ConfigParameter.
        /// </summary>
        /// <returns>Cloned ConfigParameter</returns>
        internal override ConfigurationParameter Clone()
        {
            // The clone shares the same channel array, so updating its bytes changes the RTD types
            // of the original's channels too.
            RTDTypeConfigParameter clone = new RTDTypeConfigParameter(Location, Length, _channels);
            clone.Update(GetConfigClone());
            return clone;
        }

        /// <summary>
        /// Returns ToString of RTD Type.
        /// </summary>
        /// <returns>RTD Types of the device in a string.</returns>
        public override string ToString()
        {
            string rtdTypeString = Description + ": ";

            foreach (Channel chan in _channels)
            {
                // Channels without an RTD are left out. Each entry starts with a space after the
                // ": ", so the text has a double space.
                if (chan.HasRTD)
                    rtdTypeString += " " + chan.Name + ": " + chan.RTDType.GetDescription();
            }

            return rtdTypeString;
        }
    }
}
