/*
 * Start date handled by the shared system-time decoding, fixed to CommId.StartDate. It is written
 * with WriteStartDate and applied on Start.
 */
namespace VelleNix.Configuration
{
    /// <summary>
    /// Start date configuration parameter.
    /// Specifies the time the device should start recording.
    /// </summary>
    public class StartDateConfigParameter : SystemTimeConfigParameter
    {
        #region Constructors

        internal StartDateConfigParameter(int location, int length, int timeDivisor) : base(CommId.StartDate, location, length, timeDivisor)
        {
            this.AssociatedCommand = COMCommand.WriteStartDate;
            this._UpdateOn = UpdateOn.Start;
        }

        #endregion Constructors

        #region Override Methods

        internal override ConfigurationParameter Clone()
        {
            // Location, length and time divisor are passed through so the copy decodes its bytes
            // the same way as the original.
            var clone = new StartDateConfigParameter(this.Location, this.Length, this.TimeDivisor);
            // Copies the current config bytes into the clone.
            clone.Update(this.GetConfigClone());
            return clone;
        }

        #endregion Override Methods
    }
}
