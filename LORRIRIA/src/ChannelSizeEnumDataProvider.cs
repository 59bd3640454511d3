/*
 * Supplies a fixed set of ChannelSize choices through IEnumDataProvider, so a consumer gets
 * exactly three options.
 */
using System.Collections.Generic;
using VelleNix.Configuration;

namespace LORRIRIA
{
    public class ChannelSizeEnumDataProvider : IEnumDataProvider<ChannelSize>
    {
        #region IEnumDataProvider<ChannelSize> Members

        public IEnumerable<ChannelSize> GetValues()
        {
            // A new array is built on each call, in this order: one, three, then six hours.
            return new[]
            {
                ChannelSize.OneHour,
                ChannelSize.ThreeHours,
                ChannelSize.SixHours
            };
        }

        #endregion
    }
}
