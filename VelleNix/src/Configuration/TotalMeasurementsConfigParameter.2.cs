/*
 * Decodes a total measurement count as an unsigned 32-bit value from the first four config bytes.
 * It exposes the count through a property that raises a change notification. Clone builds a new
 * instance at the same location and copies the config bytes into it.
 */
using System;

namespace VelleNix.Configuration
{
    internal partial class TotalMeasurementsConfigParameter : ConfigurationParameter
    {
        #region Fields
        private uint _totalMeasurements;
        #endregion

        #region Properties

        public uint TotalMeasurements
        {
            get { return this._totalMeasurements; }
            set
            {
                // A notification is raised only when the value actually changes, so rewriting the
                // same count stays silent.
                if (value != this._totalMeasurements)
                {
                    this._totalMeasurements = value;
                    this.OnPropertyChanged(nameof(TotalMeasurements));
                }
            }
        }

        #endregion Properties

        #region Override Methods

        internal override ConfigurationParameter Clone()
        {
            var totalMeasure = new TotalMeasurementsConfigParameter(Location);

            // Update with the cloned bytes drives TranslateToParameter, which fills
            // TotalMeasurements in the copy.
            totalMeasure.Update(GetConfigClone());

            return totalMeasure;
        }

        protected override void TranslateToParameter(byte[] configBytes)
        {
            // Requires at least four bytes and uses platform byte order; fewer bytes make
            // BitConverter throw.
            this.TotalMeasurements = BitConverter.ToUInt32(configBytes, 0);
        }

        protected override void TranslateToBytes()
        {
        }

        #endregion
    }
}
