/*
 * Specializes Temp1000S with its own reading-rate set, name and icon.
 */
using VelleNix.Cbor;
using VelleNix.Channels;
using VelleNix.Common.Extensions;

namespace VelleNix
{
    internal class HiTemp150 : Temp1000S
    {
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0);
        }
        protected override void InitializeName()
        {
            // Runs the base naming first, so the Name assigned next overrides the inherited one.
            base.InitializeName();
            Name = f.A(-1943397653);
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.HiTemp150;
        }

    } 
}
