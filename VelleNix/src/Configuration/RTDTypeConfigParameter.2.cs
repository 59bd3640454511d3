using VelleNix.Channels;
using MTCommon.Extensions;
using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// The RTD Types configuration
    /// </summary>
    internal class RTDTypeConfigParameter : ConfigurationParameter
    {
        /// <summary>
        /// The Channels of the Type
        /// </summary>
        private Channel[] _channels;

        /// <summary>
        /// Creates a rtd with the specified location, length and channel.
        /// </summary>
        internal RTDTypeConfigParameter(int location, int length, Channel[] channels)
            : base("RTDType", location, length)
        {
            _channels = channels;
            AssociatedCommand = COMCommand.WriteRTDType;
            _UpdateOn = UpdateOn.Configuration;
        }

        /// <summary>
        /// Updates the ConfigurationParameter to the settings of byteArray
        /// </summary>
        protected override void TranslateToParameter(byte[] byteArray)
        {
            // One byte per channel, indexed by byte position. The channel array must be at least
            // as long as the byte array.
            for (int index = 0; index < byteArray.Length; index++)
            {
                RTDTypes rtdType = RTDTypes.None;
                // Codes that are not defined in RTDTypes decode as StandardEuropean.
                if (!Enum.IsDefined(typeof(RTDTypes), (int)byteArray[index]))
                {
                    rtdType = RTDTypes.StandardEuropean;
                }
                else
                {
                    rtdType = (RTDTypes)byteArray[index];
                }

                _channels[index].RTDType = rtdType;
            }
        }

        /// <summary>
        /// Updates the byteArray to the settings in the ConfigurationParameter
        /// </summary>
        protected override void TranslateToBytes()
        {
            // The output is sized by channel count, not by Length.
            byte[] bytes = new byte[_channels.Length];

            byte code = 0;
            for (int index = 0; index < _channels.Length; index++)
            {
                if (!Enum.IsDefined(typeof(RTDTypes), (int)_channels[index].RTDType))
                {
                    // Undefined types are written as code 2.
                    code = 2;
                }
                else
                {
                    code = (byte)_channels[index].RTDType;
                }

                bytes[index] = code;
            }

            ConfigBytes = bytes;
        }

        /// <summary>
        /// Makes a copy of the RTD Types configuration parameter
        /// </summary>
        internal override ConfigurationParameter Clone()
        {
            int locationClone = this.Location;
            int lengthClone = this.Length;

            // The clone shares the same Channel array, so decoding into the clone sets RTDType on
            // the original channel objects.
            RTDTypeConfigParameter clone = new RTDTypeConfigParameter(locationClone, lengthClone, this._channels);
            clone.Update(this.GetConfigClone());
            return clone;
        }

        /// <summary>
        /// Output the string value of the RTD config to each channel.
        /// </summary>
        public override string ToString()
        {
            string result = Description + ":\n";
            foreach (Channel channel in _channels)
            {
                // Only channels with an RTD are listed.
                if (channel.HasRTD)
                    result += "\tChannel " + channel.Name + ":\t" + channel.RTDType.GetDescription();
            }

            return result;
        }
    }
}
