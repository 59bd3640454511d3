/*
 * Defines four device models: a temperature-only model and a variant that adds humidity, each in
 * an offline form built on MiWiDeviceOffline and a form built on MiWiDevice, all declaring
 * supported revision 3, 0, 0. Each form sets its name and icon and builds its channels so that
 * ReadingByteLength ends up as the sum of its channel lengths. The RH variants call the base
 * DefineChannels first and then append a humidity channel, so temperature stays at channel index
 * 0. The offline forms require a reset before writing settings unless the stream is USB or USB
 * HID, where the base rule decides, while the other forms always require one.
 */
using VelleNix.Channels;
using VelleNix.Communications;
using VelleNix.Communications.USB;

namespace VelleNix
{
    internal class ThermALertOffline : MiWiDeviceOffline
    {
        internal ThermALertOffline(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
        }

        protected override void InitializeName()
        {
            Name = "Therm" + z + "." + _ + "Lert";
            Description = "Therm" + zz + "Alert" + u + "T" + y + "Temperature Sensor W/Temperature and Relative Humidity dual sensor";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.Therm_icon;
        }

        protected override void DefineChannels()
        {
            var channel = new RealTempRTDChannel("Temperature");
            // The sensor range is -20 to 80.
            channel.SetSensorRange(-20, 80);
            // The length is assigned rather than added because this is the first channel; the RH
            // subclass adds its own length after calling this method.
            this.ReadingByteLength = channel.Length;
            this.MeasurementChannels.Add(channel);
        }

        internal override bool RequiresResetBeforeWriteSettings(Device device)
        {
            // Only USB and USB HID streams defer to the base rule; any other stream type, or a
            // null Stream (for which "is" yields false), returns true.
            if (Stream is USBStream || Stream is USBHIDStream)
            {
                return base.RequiresResetBeforeWriteSettings(device);
            }

            return true;
        }
    }

    internal class ThermALertRHOffline : ThermALertOffline
    {
        internal ThermALertRHOffline(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "Therm" + z + "." + _ + "LertRH";
            Description = "Therm" + zz + "Alert" + u + "T" + y + "RH Temperature and Relative Humidity Sensor W/Temperature and Humidity";
        }

        protected override void DefineChannels()
        {
            // This call must come first: it sets ReadingByteLength to the temperature length,
            // which the += below extends, and it places temperature at channel index 0.
            base.DefineChannels();

            var channel = new RHTemp2000SensirionHumidityChannel();
            channel.SetSensorRange(0, 95);
            // For example, temperature length L1 plus humidity length L2 gives a reading of L1 +
            // L2 bytes, read in channel order.
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        internal override bool RequiresResetBeforeWriteSettings(Device device)
        {
            if (Stream is USBStream || Stream is USBHIDStream)
            {
                return base.RequiresResetBeforeWriteSettings(device);
            }

            return true;
        }
    }

    internal class Therm_A_Lert : MiWiDevice
    {
        internal Therm_A_Lert(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
        }

        protected override void InitializeName()
        {
            Name = "Therm" + z + "." + _ + "Lert";
            Description = "Therm" + zz + "Alert" + u + "T" + y + "Temperature Sensor W/Temperature and Relative Humidity dual sensor";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.Therm_icon;
        }

        protected override void DefineChannels()
        {
            var channel = new RealTempRTDChannel("Temperature");
            channel.SetSensorRange(-20, 80);
            this.ReadingByteLength = channel.Length;
            this.MeasurementChannels.Add(channel);
        }

        internal override bool RequiresResetBeforeWriteSettings(Device device)
        {
            // Unlike the offline form, this ignores the stream and the device and always requests
            // a reset.
            return true;
        }
    }

    internal class Therm_A_LertRH : Therm_A_Lert
    {
        internal Therm_A_LertRH(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "Therm" + z + "." + _ + "LertRH";
            Description = "Therm" + zz + "Alert" + u + "T" + y + "RH Temperature and Relative Humidity Sensor W/Temperature and Humidity";
        }

        protected override void DefineChannels()
        {
            // Calling the base first keeps temperature at index 0 and sets ReadingByteLength
            // before the humidity length is added to it.
            base.DefineChannels();

            var channel = new RHTemp2000SensirionHumidityChannel();
            channel.SetSensorRange(0, 95);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        internal override bool RequiresResetBeforeWriteSettings(Device device)
        {
            return true;
        }
    }
}
