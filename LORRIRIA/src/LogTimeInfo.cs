/*
 * Wraps a Device for display, reading its full name and major model revision live from the device
 * on each access, and holds a settable log time that raises a property-change notification only
 * when the new value differs.
 */
namespace LORRIRIA
{
    using VelleNix;
    using MTCommon;

    public class LogTimeInfo : NotifyPropertyChangedBase
    {
        private readonly Device _device;
        private System.TimeSpan _logTime;
        /// <summary>
        /// The device is stored without a null check, so a null device only fails later, when Name
        /// or Revision is read.
        /// </summary>
        public LogTimeInfo(Device device)
        {
            this._device = device;
        }
        public string Name
        {
            get
            {
                return this.Device.FullName;
            }
        }
        public int Revision
        {
            get
            {
                return this.Device.ModelInformation.Revision.Major;
            }
        }

        public System.TimeSpan LogTime
        {
            get
            {
                return this._logTime;
            }
            set
            {
                if (this._logTime == value)
                {
                    return;
                }
                this._logTime = value;
                base.OnPropertyChanged(global::StringResolver.GetString(1311444343));
            }
        }

        internal Device Device
        {
            get
            {
                return this._device;
            }
        }
    }
}
