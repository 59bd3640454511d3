/*
 * Device uptime, read as four bytes and exposed as a TimeSpan with change notification. Data only
 * flows from the device bytes to the property, since TranslateToBytes leaves the byte form
 * untouched.
 */
#pragma warning disable 1591

using System;

namespace VelleNix.Configuration
{
    internal partial class UpTimeConfigParameter
        : ConfigurationParameter
    {
        internal UpTimeConfigParameter(int location)
            : base("Up Time", location, 4)
        {
        }

        private TimeSpan _upTime;

        internal override ConfigurationParameter Clone()
        {
            var configParam = new UpTimeConfigParameter(Location);
            configParam.Update(GetConfigClone());
            return configParam;
        }

        public TimeSpan UpTime
        {
            get { return _upTime; }
            set
            {
                if (value != _upTime)
                {
                    _upTime = value;
                    OnPropertyChanged("UpTime");
                }
            }
        }

        protected override void TranslateToParameter(byte[] b)
        {
            // The bytes hold whole seconds as an unsigned count, so a decoded 3600 becomes one
            // hour, and the largest value, 4294967295, is about 136 years.
            UpTime = TimeSpan.FromSeconds(BitConverter.ToUInt32(b, 0));
        }

        protected override void TranslateToBytes()
        {
            //This information is read from the device and cannot be written back to it.
        }
    }
}
