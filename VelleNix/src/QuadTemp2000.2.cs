/*
 * Describes a four-input thermocouple logger whose eight channels come in pairs. Each pair is an
 * internal temperature channel followed by a thermocouple built on it. TotalChannels counts both
 * channels of a pair, while GetChannelCount halves the base count. Complete2000Name picks the
 * display suffix and description from Features.HasDisplay.
 */
using VelleNix.Channels;

namespace VelleNix
{
    internal class QuadTemp2000 : MultichannelR4Device
    {
        #region Protected Methods

        protected override int GetChannelCount()
        {
            // Undoes the pairing, so 8 channels report as 4.
            return base.GetChannelCount() / 2;
        }

        protected override void InitializeName()
        {
            // The default ID and the name share the same constant.
            DefaultID = Name = Constant.Device.MHR_4THERM;
            TotalChannels = 8;
        }

        protected override void Complete2000Name()
        {
            if (Features.HasDisplay)
            {
                Name += " (Display)";
                Description = Constant.Device.MHR_4THERM_DES;
            }
            else
            {
                Description = Constant.Device.MHR_4THERM_DES_OEM;
            }
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.Oct_Quad_With_Display;
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
        }

        protected override void DefineChannels()
        {
            ReadingByteLength = 0;
            NameableChannels = 0;
            Channel temp;

            // i takes the values 0, 2, 4 and 6, which gives pair numbers 1 to 4.
            for (int i = 0; i < TotalChannels; i += 2)
            {
                int temperatureLevelID = (i / 2) + 1;

                //Define Temperature
                temp = new LTC2484InternalVPTATTemperatureChannel("Temperature");
                temp.IsNumbered = true;
                temp.Number = temperatureLevelID;
                // The internal temperature channel is limited to -20 to 60.
                temp.SetSensorRange(-20, 60);
                temp.CanBeDisabled = true;
                ReadingByteLength += temp.Length;
                // The temperature channel goes in first, and the following thermocouple receives
                // it. This keeps each pair adjacent in MeasurementChannels.
                MeasurementChannels.Add(temp);

                //Define Thermocouple
                temp = new Type4ThermocoupleChannel(temp, "Thermocouple");
                temp.IsNumbered = true;
                temp.Number = temperatureLevelID;
                // Only thermocouples are nameable, so NameableChannels ends at 4.
                temp.Nameable = true;
                NameableChannels++;
                temp.CanBeDisabled = true;
                temp.FCalculation = true;
                ReadingByteLength += temp.Length;
                MeasurementChannels.Add(temp);
            }
        }
        #endregion Protected Methods
    }
}
