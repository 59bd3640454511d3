namespace VelleNix
{
    /// <summary>
    /// This class represents a RHTemp1000-1-WP data logger.
    /// </summary>
    internal class RHTemp1000_1 : HT140
    {
        internal RHTemp1000_1(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Protected Methods

        /// <summary>
        /// Init the Name/Description for this device.
        /// </summary>
        protected override void InitializeName()
        {
            // Name and description are stored as encrypted strings, as produced by
            // ToEncryptedString.
            Name = "RHTemp1000-1-WP (HT140)".ToEncryptedString();
            Description = "Temperature/Relative Humidity Data Logger".ToEncryptedString();
        }

        /// <summary>
        /// Init the Icon for this device.
        /// </summary>
        protected override void InitializeIcon()
        {
            // This device has no icon of its own; null replaces whatever icon the base model would
            // set.
            Icon = null;
        }

        /// <summary>
        /// Define the channels supported by this device.
        /// </summary>
        protected override void DefineChannels()
        {
            // The base channels are defined first so the humidity channel is appended after them,
            // keeping the base model's channel order and byte layout unchanged.
            base.DefineChannels();

            VelleNix.Channels.HoneywellDigitalHumidity humidityCh = new VelleNix.Channels.HoneywellDigitalHumidity();
            // Each reading grows by the humidity channel's length, so the total reading size must
            // match the channel list; adding a channel without this would misalign the parsing of
            // every reading.
            ReadingByteLength += humidityCh.Length;
            this.MeasurementChannels.Add(humidityCh);
        }
       
        #endregion
    }

    /// <summary>
    /// Reading rates supported by the SVR device.
    /// </summary>
    internal enum enumReadingRatesSVR101
    {
        /// <summary>None was selected.</summary>
        rNone = -2,
        /// <summary>Unknown reading rate.</summary>
        rUnknown = -1,
        /// <summary>2 second reading rate.</summary>
        r2s = 0,
        /// <summary>10 second reading rate.</summary>
        r10s,
        /// <summary>20 second reading rate.</summary>
        r20s,
        /// <summary>30 second reading rate.</summary>
        r30s,
        /// <summary>1 minute reading rate.</summary>
        r1m,
        /// <summary>2 minute reading rate.</summary>
        r2m,
        /// <summary>3 minute reading rate.</summary>
        r3m,
        /// <summary>4 minute reading rate.</summary>
        r4m,
        /// <summary>5 minute reading rate.</summary>
        r5m,
        /// <summary>10 minute reading rate.</summary>
        r10m,
        /// <summary>15 minute reading rate.</summary>
        r15m,
        /// <summary>30 minute reading rate.</summary>
        r30m,
        /// <summary>1 hour reading rate.</summary>
        r1h,
        /// <summary>2 hour reading rate.</summary>
        r2h,
        /// <summary>3 hour reading rate.</summary>
        r3h,
        /// <summary>4 hour reading rate.</summary>
        r4h
    }   
}
