/*
 * Stop date decoded through the shared system-time logic with CommId.StopDate. It is written with
 * WriteStopDate and applied on Start.
 */
namespace VelleNix.Configuration
{
    internal class StopDateConfigParameter : SystemTimeConfigParameter
    {
        #region Constructors

        internal StopDateConfigParameter(int location, int length, int timeDivisor) : base(CommId.StopDate, location, length, timeDivisor) 
        {
            AssociatedCommand = COMCommand.WriteStopDate;
            _UpdateOn = UpdateOn.Start;
        }

        #endregion Constructors

        #region Override Methods

        internal override ConfigurationParameter Clone()
        {
            // Reuses location, length and time divisor so the clone interprets its copied bytes
            // identically.
            var clone = new StopDateConfigParameter(Location, Length, TimeDivisor);
            clone.Update(this.GetConfigClone());
            return clone;
        }

        #endregion Override Methods
    }
}
