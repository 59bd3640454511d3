/*
 * Supplies the backlight mode values Off, On and Auto, in that order, through the enum data
 * provider interface.
 */
using System.Collections.Generic;
using VelleNix.Configuration;

namespace LORRIRIA
{
    public class BacklightModeEnumDataProvider : IEnumDataProvider<BacklightMode>
    {
        public IEnumerable<BacklightMode> GetValues()
        {
            return new BacklightMode[] { BacklightMode.Off, BacklightMode.On, BacklightMode.Auto };
        }
    }
}
