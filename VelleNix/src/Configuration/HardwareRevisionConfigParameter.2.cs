using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Configuration parameter for the hardware revision of the device.
    /// </summary>
    internal class HardwareRevisionConfigParameter : ConfigurationParameter
    {
        #region Private Fields

        private byte major, minor;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the major portion of the hardware revision.
        /// </summary>
        public byte Major
        {
            get { return major; }
            private set
            {
                // Notify only on a real change, so that reloading the same revision raises no
                // PropertyChanged event.
                if (value == major)
                    return;

                major = value;
                OnPropertyChanged(Resources.HardwareMajorRevision);
            }
        }

        /// <summary>
        /// Gets the minor portion of the hardware revision.
        /// </summary>
        public byte Minor
        {
            get { return minor; }
            private set
            {
                if (value == minor)
                    return;

                minor = value;
                OnPropertyChanged(Resources.HardwareMinorRevision);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Parameterized <see cref="HardwareRevisionConfigParameter"/> constructor.
        /// </summary>
        /// <param name="beginLocation">The starting location on a device's configuration page.</param>
        internal HardwareRevisionConfigParameter(int beginLocation) : base(Resources.HardwareRevisionParameter,
            beginLocation, 2)
        {
            // The hardware revision is fixed, so it is never sent to the device.
            _UpdateOn = UpdateOn.Never;
        }

        #endregion

        #region Inherited Methods

        /// <summary>
        /// Clones this <see cref="ConfigurationParameter"/>.
        /// </summary>
        internal override ConfigurationParameter Clone()
        {
            HardwareRevisionConfigParameter clone = new HardwareRevisionConfigParameter(Location);
            // The clone is built from the same location and then given a copy of this parameter's
            // configuration bytes.
            clone.Update(GetConfigClone());

            return clone;
        }

        protected override void TranslateToParameter(byte[] data)
        {
            // The minor byte comes first in the configuration data and the major byte second.
            Minor = data[0];
            Major = data[1];
        }

        /// <summary>
        /// This is left empty because the revision is read-only (UpdateOn.Never) and is never
        /// written back to the device.
        /// </summary>
        protected override void TranslateToBytes() { }

        public override string ToString()
        {
            // Resources.Version receives Major as argument 0 and Minor as argument 1.
            return string.Format(Resources.Version, Major, Minor);
        }
        #endregion
    }
}
