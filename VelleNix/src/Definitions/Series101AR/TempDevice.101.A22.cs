using VelleNix.Channels;

namespace VelleNix.Definitions.Series101AR
{
    /// <summary>
    /// Defines the 101AT model.
    /// </summary>
    internal class Temp101A22 : Device101A22Series
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379501445);
            Description = h.A(379500605);
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            VelleNix.Channels.Channel value = new TMP117TemperatureChannel();
            // Adds to ReadingByteLength so subclasses can append channels after calling the base.
            ReadingByteLength += value.Length;
            MeasurementChannels.Add(value);
        }
    }
}
