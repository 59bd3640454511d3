using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// A shock device that records in a selectable <see cref="Configuration.ShockRecordingMode"/>.
    /// </summary>
    public interface IShockRecordingModeDevice
    {
        /// <summary>
        /// Gets or sets the shock recording mode.
        /// </summary>
        ShockRecordingMode ShockRecordingMode { get; set; }

        /// <summary>
        /// Gets the peak reading rate used in the peak recording mode.
        /// </summary>
        Device.ReadingRateInfo PeakSampleRate { get; }
    }
}
