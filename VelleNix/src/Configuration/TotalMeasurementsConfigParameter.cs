/*
 * Holds a four-byte, read-only count from the device configuration and exposes it as a uint with
 * change notification. TranslateToParameter decodes incoming bytes, while TranslateToBytes leaves
 * the byte form untouched because the value is never written back.
 */
using System;

namespace VelleNix.Configuration
{
    internal partial class TotalMeasurementsConfigParameter
        : ConfigurationParameter
    {
        internal TotalMeasurementsConfigParameter(int location)
            : base("Total Measurements", location, 4)
        {
        }

        private uint _totalMeasurements;

        internal override ConfigurationParameter Clone()
        {
            var configParam = new TotalMeasurementsConfigParameter(Location);
            configParam.Update(GetConfigClone());
            return configParam;
        }

        public uint TotalMeasurements
        {
            get { return _totalMeasurements; }
            set
            {
                if (value != _totalMeasurements)
                {
                    _totalMeasurements = value;
                    OnPropertyChanged("TotalMeasurements");
                }
            }
        }

        protected override void TranslateToParameter(byte[] b)
        {
            // Reads the first four bytes in the machine's byte order, and BitConverter throws if
            // the buffer holds fewer than four.
            TotalMeasurements = BitConverter.ToUInt32(b, 0);
        }

        protected override void TranslateToBytes()
        {
            //This information is read from the device and cannot be written back to it.
        }
    }
}
