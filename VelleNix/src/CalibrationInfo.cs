using VelleNix.Configuration;
using VelleNix.Devices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix
{
    /// <summary>
    /// A calibration info class for all channels. A collection of sets of constants used by the channel to translate raw sensor readings to SI readings.
    /// </summary>
    public class CalibrationInfo : MTCommon.NotifyPropertyChangedBase, IEnumerable<double>
    {
        /// <summary>
        /// Index 0 holds the offset and index 1 holds the gain, the order CalCalcTwoPoint reads
        /// them in.
        /// </summary>
        internal const int GAINPARAMETER = 1;
        internal const int OFFSETPARAMETER = 0;
        private int location;
        private ConfigParameterCollection configuration;
        /// <summary>
        /// The order of AddParameter calls defines each constant's index.
        /// </summary>
        private List<CalibrationParameter> CalParams;
        internal CalibrationInfo(int location, ConfigParameterCollection config)
        {
            configuration = config;
            this.location = location;
            CalParams = new List<CalibrationParameter>();
        }
        internal int Location
        {
            get { return this.location; }
        }
        internal int ByteLength
        {
            // An empty set has a byte length of zero.
            get { return this.CalParams.Sum(calParam => calParam.Length); }
        }

        /// <summary>
        /// Returns the value of a calibration constant at a specified index.
        /// </summary>
        /// <param name="index">The location of the constant in the list to return.</param>
        /// <returns>The value of the calibration constant at <paramref name="index"/>.</returns>
        public double this[int index]
        {
            // Reads are rounded to 8 decimal places, but the setter stores the unrounded value, so
            // a read can differ slightly from what was assigned.
            get { return Math.Round(this.CalParams[index].Value, 8); }
            set
            {
                this.CalParams[index].Value = value;
                // The same "Value" notification is raised whichever index changes.
                base.OnPropertyChanged("Value");
            }
        }
        /// <summary>
        /// Gets the number of calibration constants. The list of constants is zero-indexed. The Count is always one greater than largest index.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get { return this.CalParams.Count; }
        }
        internal void AddParameter(CalibrationParameter param)
        {
            // New parameters are bound to the collection given at construction. Update rebinds all
            // existing ones to another collection.
            param.Parent = this.configuration;
            this.CalParams.Add(param);
        }
        internal void Update(ConfigParameterCollection config)
        {
            foreach (CalibrationParameter param in this.CalParams)
            {
                param.Parent = config;
            }
        }
        /// <summary>
        /// Returns the value equality by comparing the two lists.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            CalibrationInfo other = obj as CalibrationInfo;
            if (other == null)
                return false;

            // The comparison depends on order and uses rounded values, so differences below 1e-8
            // count as equal.
            if (this.Count != other.Count)
                return false;

            for (int i = 0; i < this.Count; i++)
            {
                if (this[i] != other[i])
                    return false;
            }

            return true;
        }
        /// <summary>
        /// The hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public void Default()
        {
            foreach (CalibrationParameter param in this.CalParams)
            {
                // Assignment goes through the Value setter, so each default is also written to
                // bytes.
                param.Value = param.Default;
            }
        }
        public bool IsDefault
        {
            get
            {
                // This compares unrounded values exactly. An empty set counts as default.
                return this.CalParams.All(param => param.Value == param.Default);
            }
        }
        public IEnumerator<double> GetEnumerator()
        {
            foreach (CalibrationParameter param in this.CalParams)
            {
                // Yields unrounded values, unlike the indexer.
                yield return param.Value;
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
