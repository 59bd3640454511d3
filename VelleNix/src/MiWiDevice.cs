using System;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Base for online MiWi wireless devices, reached through the MiWi network.
    /// </summary>
    internal abstract partial class MiWiDevice : Device_BoardR
    {
        #region Constructors

        internal MiWiDevice(ModelInformation modelInformation, ModelInformation.SupportedRevisions supportedRevisions) : base(modelInformation, supportedRevisions, false, false)
        {
        }

        #endregion Constructors

        /// <summary>
        /// As the offline class: the wireless status (update interval, reporting) that the
        /// announce and the real time read and write.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            ConfigParameters[ConfigTypes.WirelessStatus] = new MiWiWirelessStatusConfigParameter(120);
            Features.IsWireless = true;
        }

        /// <summary>
        /// Seconds between wireless updates for the update rate setting (0 - 100 %): 0 % is the
        /// fastest, 10 s, and 100 % the slowest, 60 s (the limits the start dialog scales to).
        /// </summary>
        internal static ushort ConvertUpdatePercentageToSeconds(int updatePercentage)
        {
            double seconds = 10d + (60d - 10d) * updatePercentage / 100d;
            if (seconds < 10d)
                seconds = 10d;
            if (seconds > 60d)
                seconds = 60d;
            return (ushort)Math.Round(seconds);
        }
    }
}
