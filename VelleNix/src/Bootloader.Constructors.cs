using System.Collections.Generic;
using VelleNix.Communications;

namespace VelleNix
{
    internal partial class Bootloader2000Series
    {
        /// <summary>
        /// All three models pass the same sizes and no reserved locations.
        /// </summary>
        internal Bootloader2000Series(CommStream stream)
            : base(stream, 135168, 3072, 224, new Bootloader.ReservedLocation[0])
        {
        }
    }

    internal partial class BootloaderBTemp
    {
        internal BootloaderBTemp(CommStream stream)
            : base(stream, 135168, 3072, 224, new Bootloader.ReservedLocation[0])
        {
        }
    }

    internal partial class BootloaderBTempLcd
    {
        internal BootloaderBTempLcd(CommStream stream)
            : base(stream, 135168, 3072, 224, new Bootloader.ReservedLocation[0])
        {
        }
    }

    internal abstract partial class Bootloader
    {
        internal partial class ReservedLocations
        {
            /// <summary>
            /// A null sequence becomes an empty list, so IsReserved returns false for every index.
            /// </summary>
            internal ReservedLocations(IEnumerable<ReservedLocation> locations)
                : base(locations ?? new ReservedLocation[0])
            {
            }
        }
    }
}
