using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace VelleNix.Configuration
{
    /// <summary>
    /// This class abstracts the Miwi Board Wireless Status Configuration Parameter Functionality for HT302 Firmware verions greater than or equal to 5.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MiWiBoardWWirelessStatusConfigParameter : MiWiWirelessStatusConfigParameter
    {
        private ReadOnlyCollection<byte> _availableChannels;
        private byte _channel;

        /// <summary>
        /// Default constructor
        /// </summary>        
        /// <param name="Location">firmware location in memory</param>
        public MiWiBoardWWirelessStatusConfigParameter(Int32 Location)
            : base(Location)
        {
            // Channels 11 to 25 are stored on the device as an offset from 11, so each fits in the
            // four-bit field in byte 4.
            AvailableChannels = new ReadOnlyCollection<byte>(new List<byte>() { 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25 });
        }

        /// <summary>
        /// Indicates the available channels for radio
        /// </summary>
        public ReadOnlyCollection<byte> AvailableChannels
        {
            get { return _availableChannels; }
            protected set { _availableChannels = value; }
        }

        /// <summary>
        /// Returns the radio channel of the board.
        /// </summary>
        public byte Channel
        {
            get { return _channel; }
            set
            {
                if (value == _channel)
                    return;

                _channel = value;
                TranslateToBytes();

                OnPropertyChanged("Channel");
            }
        }

        #region Base Overrides

        /// <summary>
        /// This function translates from specific parameter properties to the raw byte array parameter bytes  
        /// </summary>
        protected override void TranslateToBytes()
        {
            // The base runs first so bytes 0, 1, 5 and bit 0 of byte 4 are written before the
            // channel nibble is merged in.
            base.TranslateToBytes();

            var newBytes = ConfigBytes;
            // Channel goes in the high nibble of byte 4 as Channel - 11, and the low nibble, which
            // holds the report-enabled bit, is kept. Channel 15 with byte 0x01 gives 0x41.
            newBytes[4] = (Byte)(((Channel - 11) << 4) | (newBytes[4] & 0x0F));

            ConfigBytes = newBytes;
        }

        /// <summary>
        /// This function translates from the specific parameter's bytes 
        /// to parameter properties
        /// </summary>        
        protected override void TranslateToParameter(Byte[] configBytes)
        {
            base.TranslateToParameter(configBytes);

            // This reverses the encoding, so a high nibble of 0x4 gives channel 15. Assigning
            // through the setter re-encodes ConfigBytes.
            Channel = (byte)((configBytes[4] >> 4) + 11);
        }

        /// <summary>
        /// Gets a deep copy of the parameter
        /// </summary>
        /// <returns></returns>
        internal override ConfigurationParameter Clone()
        {
            //clone
            MiWiBoardWWirelessStatusConfigParameter clone = new MiWiBoardWWirelessStatusConfigParameter(Location);
            clone.Update(GetConfigClone());

            return clone;
        }

        /// <summary>
        /// Equals operator override
        /// </summary>
        public override Boolean Equals(TranslatableParameter other)
        {
            MiWiBoardWWirelessStatusConfigParameter miwiBoardWWirelessStatusParam = other as MiWiBoardWWirelessStatusConfigParameter;;
            if (miwiBoardWWirelessStatusParam == null)
                return false;

            // The base comparison covers only the interval and enabled state, so the channel is
            // checked here as well.
            return Channel == miwiBoardWWirelessStatusParam.Channel && base.Equals(other); ;
        }

        #endregion
    }
}
