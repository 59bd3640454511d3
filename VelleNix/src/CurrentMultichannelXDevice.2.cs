/*
 * Sets the base name and default ID for multichannel current devices, then appends the channel
 * count and, for units with a display, a suffix, with a description chosen by that feature.
 */
using VelleNix.Channels;
namespace VelleNix
{
    internal abstract class CurrentMultichannelXDevice : QuadProcess2000
    {
        /// <summary>
        /// Initializes the name of the device.
        /// </summary>
        protected override void InitializeName()
        {
            Name = DefaultID = "VoltCurrent";
        }

        protected override void Complete2000Name()
        {
            // For example, a Name of "VoltCurrent" with TotalChannels 8 becomes "VoltCurrentx8",
            // or "VoltCurrentx8_D" with a display.
            Name += "x" + TotalChannels;

            if (Features.HasDisplay)
            {
                Name += "_D";
                Description = "Two-Way Logging Current/Voltage Process Device with Display";
            }
            else
                Description = "Two-Way Logging Current Process Device";
        }
}   }
