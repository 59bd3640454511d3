using VelleNix.Channels;
using System;
using MTCommon.Extensions;

namespace VelleNix
{
    /// <summary>
    /// A class for all current consumption testers.
    /// </summary>
    internal class CurrentConsumptionTester : Process101A
    {
        #region Private Fields

        /// <summary>
        /// Contains the state of the green LED.
        /// </summary>
        private bool _greenLEDState = false;

        /// <summary>
        /// Contains the state of the red LED.
        /// </summary>
        private bool _redLEDState = false;

        #endregion

        #region Protected Methods
        
        /// <summary>
        /// Initializes the name of the device.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "100A";
            Description = "Current Consumption Tester, 0 to 1000 mA";
        }

        /// <summary>
        /// Generates the full name of the device.
        /// </summary>
        /// <returns>String value of the full name for the deivce.</returns>
        protected override string GenerateFullName()
        {
            return Name;
        }

        /// <summary>
        /// Defines the channels for this device.
        /// </summary>
        protected override void DefineChannels()
        {
            // The model subtype picks the channel variant, and the engineering unit flag is copied
            // from the device features.
            var channel = new EnhancedProcessChannel((int)ModelInformation.Subtype);
            channel.HasEngineeringUnits = this.Features.HasEngineeringUnits;

            // The reading length follows the single channel, so a different channel type changes
            // how many bytes make one reading.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Initializes the supported reading rates.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            // Reading rates are loaded from a quarter-second step.
            LoadReadingRates(0.25);
        }
        #endregion

        /// <summary>
        /// Both LEDs are always sent together, so the stored state of the other LED is kept and
        /// resent.
        /// </summary>
        internal void EnableGreenLED(bool state)
        {
            _greenLEDState = state;
            SetLEDs(_greenLEDState, _redLEDState);
        }

        internal void EnableRedLED(bool state)
        {
            _redLEDState = state;
            SetLEDs(_greenLEDState, _redLEDState);
        }

        /// <summary>
        /// Bit one carries the green LED and bit zero the red; both on gives 0x03, green alone
        /// 0x02.
        /// </summary>
        internal void SetLEDs(bool greenState, bool redState)
        {
            byte ledState = (byte)((byte)0x00).BitSet(1, greenState).BitSet(0, redState);
            byte[] byteResponse;
            var bytes = new byte[] { 0x31, ledState };
            Command.CommandStruct cmd = new Command.CommandStruct(bytes, 1, 0, 50, 3);
            // The response is collected but not checked, so a failed send raises no error here.
            Stream.SendCommandCollectResponse(cmd, out byteResponse);
        }
}   }
