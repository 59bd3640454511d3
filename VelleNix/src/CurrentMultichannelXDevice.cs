/*
 * Shared naming for the multichannel current loggers: it sets the base name and default ID, then
 * appends the channel count and a display suffix and picks the description.
 */
namespace VelleNix
{
    /// <summary>
    /// A class that represents a Multichannel Current device 
    /// </summary>
    abstract class CurrentMultichannelXDevice : QuadProcess2000
    {
        internal CurrentMultichannelXDevice(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = DefaultID = "Cur";
        }
        protected override void Complete2000Name()
        {
            // TotalChannels is set by each subclass right after it calls InitializeName. For
            // example, 8 channels with a display gives "Cur-8+D".
            Name = $"{Name}-{TotalChannels}";
            if (Features.HasDisplay)
            {
                Name += "+D";
                Description = "Current Data Logger with Display";
            }
            else
            {
                Description = "Current Data Logger";
            }
        }
    }
}
