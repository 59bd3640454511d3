#pragma warning disable 1591
using MTCommon;

namespace VelleNix
{
    //This child class will tell us what features the RTD 2000 and Channel RTD will recieve since they are able to have a Display
    internal abstract class RTDMultichannelXDevice : QuadRTD2000
    {
        protected override void InitializeName()
        {
            Name = "RTDTemp";
            DefaultID = "RTDTemp";
        }

        /// <summary>
        /// The name is built in two parts: InitializeName sets the base and subclasses set
        /// TotalChannels, so this must run after both for the count to appear.
        /// </summary>
        protected override void Complete2000Name()
        {
            Name = Name + "(X" + TotalChannels;
            // Only the display variant closes the bracket, so a model without a display keeps a
            // name like "RTDTemp(X4" with no ")".
            if (Features.HasDisplay)
            {
                this.Name += " - Display)";
                this.Description = "The (X) product of the RTD logger is directly controlled through a USB cable powered by the instrument and cannot be used in wireless (USR-W) mode. It does not have a hardware alarm or wraparound configuration option.";
            }
            else
            {
                this.Description = "The (X) product of the RTD logger is directly controlled through a USB cable powered by the instrument and cannot be used in wireless (USR-W) mode. It does not have a hardware alarm or wraparound configuration option.";
            }

        }
    }
}
