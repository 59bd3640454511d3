/*
 * Describes a four-input thermocouple block in which each input is a pair of channels: an internal
 * reference temperature channel followed by a thermocouple channel built on it. TotalChannels
 * counts both halves of each pair, giving 8. DefineChannels walks it in steps of two, and
 * GetChannelCount halves the base count to report inputs. Complete2000Name adds the display suffix
 * and the description to the name that InitializeName set.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix
{
    internal class QuadTemp2000 : MultichannelR4Device
    {
        internal QuadTemp2000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Protected Methods

        protected override int GetChannelCount()
        {
            return base.GetChannelCount() / 2;
        }

        protected override void InitializeName()
        {
            this.Name = this.DefaultID = "Quad TC Tee";
            this.TotalChannels = 8;
        }

        protected override void Complete2000Name()
        {
            if (this.Features.HasDisplay)
            {
                this.Name += " LCD";
                this.Description = "Isothermal reference block for 4 thermocouple sensors and logs temperature";
            }
            else
            {
                this.Description = "Isothermal reference block for 4 thermocouple sensors";
            }
        }

        protected override void InitializeIcon()
        {
            this.Icon = Resources.Oct_Quad_With_Display;
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
        }

        protected override void DefineChannels()
        {
            this.ReadingByteLength = 0;
            this.NameableChannels = 0;
            // i runs 0, 2, 4, 6, so number runs 1 to 4, and both channels of a pair share the same
            // number.
            for (int i = 0; i < this.TotalChannels; i = i + 2)
            {
                int number = (i / 2) + 1;
                Channel channel = new LTC2484InternalVPTATTemperatureChannel("°C");
                channel.IsNumbered = true;
                channel.Number = number;
                channel.SetSensorRange(-20, 60);
                channel.CanBeDisabled = true;
                this.ReadingByteLength += channel.Length;
                this.MeasurementChannels.Add(channel);

                // The thermocouple channel takes the reference channel just added, so each pair
                // stays adjacent in MeasurementChannels. Only this half of the pair is nameable,
                // which leaves NameableChannels at 4.
                channel = new Type4ThermocoupleChannel(channel, "°C");
                channel.IsNumbered = true;
                channel.Number = number;
                channel.Nameable = true;
                ++this.NameableChannels;
                channel.CanBeDisabled = true;
                channel.FCalculation = true;
                this.ReadingByteLength += channel.Length;
                this.MeasurementChannels.Add(channel);
            }
        }

        #endregion // Protected Methods
    }
}
