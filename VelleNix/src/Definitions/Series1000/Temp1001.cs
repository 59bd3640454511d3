using VelleNix.Channels;

namespace VelleNix.Definitions.Series1000
{
    /// <summary>
    /// Temp1001: the 1000 series board form of the temperature logger, one RealTemp RTD channel as on
    /// the other 1000 series boards (no source of its own in the tree; written from HT140,
    /// PRTemp140 and BoardPRTemp1001Generic). The IS, R2 and RH models below build on it.
    /// </summary>
    internal class Temp1001 : Device_1000R_HT
    {
        internal Temp1001(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "Temp1001";
            Description = "Temperature Data Logger";
        }

        /// <summary>
        /// One RTD channel limited to -40..80. ReadingByteLength is added to rather than set, so
        /// subclasses can append channels after calling this.
        /// </summary>
        protected override void DefineChannels()
        {
            Channel rtdChannel = new RealTempRTDChannel(RealTempRTDChannel.DefaultChannelName);
            rtdChannel.SetSensorRange(-40, 80);
            ReadingByteLength += rtdChannel.Length;
            MeasurementChannels.Add(rtdChannel);
        }
    }

    /// <summary>
    /// Differs from Temp1001 only in name and description.
    /// </summary>
    internal class Temp1001IS : Temp1001
    {
        internal Temp1001IS(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "Temp1001IS";
            Description = "Intrinsically Safe Temperature Data Logger";
        }
    }

    internal class RHTemp1001 : Temp1001
    {
        internal RHTemp1001(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "RHTemp1001";
            Description = "Humidity and Temperature Data Logger";
        }

        protected override void DefineChannels()
        {
            // Must run first so the RTD channel stays first in MeasurementChannels and its length
            // is counted before the humidity channel's.
            base.DefineChannels();

            Channel channel = new RHTemp2000SensirionHumidityChannel();
            channel.SetSensorRange(0.0, 100.0);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }

    internal class RHTemp1001IS : RHTemp1001
    {
        internal RHTemp1001IS(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "RHTemp1001IS";
            Description = "Intrinsically Safe Humidity and Temperature Data Logger";
        }
    }

    /// <summary>
    /// Temp1001R2: Temp1001 on the revision-2 memory map of Device1000SeriesR2.
    /// </summary>
    internal class Temp1001R2 : Device1000SeriesR2
    {
        internal Temp1001R2(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            // Name matches the non-R2 model; only Description tells the R2 boards apart. The same
            // holds for the R2 classes below.
            Name = "Temp1001";
            Description = "Temperature Data Logger R2";
        }

        protected override void DefineChannels()
        {
            Channel rtdChannel = new RealTempRTDChannel(RealTempRTDChannel.DefaultChannelName);
            rtdChannel.SetSensorRange(-40, 80);
            ReadingByteLength += rtdChannel.Length;
            MeasurementChannels.Add(rtdChannel);
        }
    }

    internal class Temp1001ISR2 : Temp1001R2
    {
        internal Temp1001ISR2(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "Temp1001IS";
            Description = "Intrinsically Safe Temperature Data Logger R2";
        }
    }

    internal class RHTemp1001R2 : Temp1001R2
    {
        internal RHTemp1001R2(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "RHTemp1001";
            Description = "Humidity and Temperature Data Logger R2";
        }

        protected override void DefineChannels()
        {
            base.DefineChannels();

            // Added after base.DefineChannels, so humidity follows the RTD channel just as in
            // RHTemp1001.
            Channel channel = new RHTemp2000SensirionHumidityChannel();
            channel.SetSensorRange(0.0, 100.0);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }

    internal class RHTemp1001ISR2 : RHTemp1001R2
    {
        internal RHTemp1001ISR2(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "RHTemp1001IS";
            Description = "Intrinsically Safe Humidity and Temperature Data Logger R2";
        }
    }
}
