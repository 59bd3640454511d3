/*
 * Abstract base for two-RTD variants built on HT140. It lays out RTD 1, an optional thermocouple
 * channel, then RTD 2, and enables trigger settings. It sets the description and default ID but
 * leaves Name to derived classes.
 */
using VelleNix.Channels;
using MTCommon.Extensions;

namespace VelleNix.Definitions.Series1000
{
    abstract class HiTemp140X2 : HT140
    {
		internal HiTemp140X2(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		internal HiTemp140X2(ModelInformation modelInformation, ModelInformation.SupportedRevisions supportedRevisions)
			: base(modelInformation, supportedRevisions)
		{
		}

		protected override bool HasTriggerSettings => true;

		/// <summary>
		/// With the TCPresent subtype bit set, the order is RTD 1, TC, RTD 2, so RTD 2 sits at
		/// index 2; without that bit it sits at index 1. ReadingByteLength is reset by the first
		/// channel and grows with each later one. The RTD channels get no sensor range here.
		/// </summary>
		protected override void DefineChannels()
        {
            Channel ch = new RealTempRTDChannel(RealTempRTDChannel.DefaultChannelName);
            {
                ch.IsNumbered = true;
                ch.Number = 1;
                ReadingByteLength = ch.Length;
                MeasurementChannels.Add(ch);
            }

            if (ModelInformation.Subtype.BitTest((byte)HidCommunication.Subtype.TCPresent))
            {
                Channel tc = new LTC2484InternalVPTATTemperatureChannel(LTC2484InternalVPTATTemperatureChannel.DefaultChannelName);
                tc.SetSensorRange(-40, 200);
                ReadingByteLength += tc.Length;
                MeasurementChannels.Add(tc);
            }

            ch = new RealTempRTDChannel(RealTempRTDChannel.DefaultChannelName);
            {
                ch.IsNumbered = true;
                ch.Number = 2;
                ReadingByteLength += ch.Length;
                MeasurementChannels.Add(ch);
            }
        }

        /// <summary>
        /// Name is not set here; derived classes call this first and then assign Name.
        /// </summary>
        protected override void InitializeName()
        {
            Description = "HT140-X2";
            DefaultID = "HiTemp140-X2";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.HiTemp140X2;
        }
    }
}
