/*
 * Declares three BootloaderPR1000 subclasses that add nothing except a ToString override, so each
 * one shows its own text wherever it is converted to a string.
 */
using VelleNix.Cbor;
using VelleNix.Channels;
using VelleNix.Definitions;

namespace VelleNix
{
    internal class Length128BootloaderPR1000 : BootloaderPR1000
    {
        public override string ToString()
        { 
            return f.A(-1943397637);
        }
    }

    internal class Length256BootloaderPR1000 : BootloaderPR1000
    {
        public override string ToString()
        {
            return f.A(-1943397613);
        }
    }

    internal class Length512BootloaderPR1000 : BootloaderPR1000
    {
        public override string ToString()
        {
            return f.A(-1943397589);
        }
    }
}
