/*
 * Holds the ordered calibration values, such as offsets and gains, for one location of a
 * configurable device. Each value lives in a CalibrationParameter tied to a parent configuration
 * collection. The indexer reads rounded values and writes through to the parameter, raising a
 * change notification. The enumerator yields the unrounded values. Equality compares the rounded
 * values position by position.
 */
using MTCommon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using VelleNix.Configuration;
using VelleNix.Helpers;

namespace VelleNix
{
    /// <summary>
    /// This object holds the offsets and gains for all channels of a type on a Calibratable and
    /// Configurable device.
    /// </summary>
    public class CalibrationInfo : NotifyPropertyChangedBase, IEnumerable<double>
    {
        /// <summary>
        /// Index positions in the parameter list, so offset and gain must be added in this order.
        /// </summary>
        internal const int OFFSETPARAMETER = 0;
        internal const int GAINPARAMETER = 1;

        int location;

        List<CalibrationParameter> parameters;
        ConfigParameterCollection parent;

        internal CalibrationInfo(int location, ConfigParameterCollection parent)
        {
            this.parent = parent;
            this.location = location;

            parameters = new List<CalibrationParameter>();
        }

        internal int Location
        {
            get { return location; }
        }

        internal int ByteLength
        {
            get
            {
                // Total byte span of all parameters; zero when none have been added.
                return parameters.Sum(p => p.Length);
            }
        }

        /// <summary>
        /// Indexer to get and set Calibration values
        /// </summary>
        /// <param name="index">Index of calibration value to get or set</param>
        public double this[int index]
        {
            // Rounded to 8 decimals, so 0.123456789 reads as 0.12345679.
            get { return Math.Round(parameters[index].Value, 8); }
            set
            {
                parameters[index].Value = value;
                OnPropertyChanged(h.A(379490722));
            }
        }

        /// <summary>
        /// Calibration value count
        /// </summary>
        public int Count
        {
            get { return parameters.Count; }
        }

        internal void AddParameter(CalibrationParameter parameter)
        {
            // New parameters take the collection given to the constructor.
            parameter.Parent = parent;
            parameters.Add(parameter);
        }

        /// <summary>
        /// Re-points existing parameters at another collection. The stored parent field is left
        /// unchanged, so later additions still use the constructor's collection.
        /// </summary>
        internal void Update(ConfigParameterCollection parent)
        {
            foreach (var parameter in parameters)
            {
                parameter.Parent = parent;
            }
        }

        public override bool Equals(object obj)
        {
            CalibrationInfo info;

            if ((info = obj as CalibrationInfo) == null)
            {
                return false;
            }

            // Location is not compared. Values that differ only beyond 8 decimals count as equal.
            if (Count != info.Count)
            {
                return false;
            }

            for (int i = 0; i < Count; i++)
            {
                if (this[i] != info[i])
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region Default
        /// <summary>
        /// All values set to factory default.
        /// </summary>
        public void Default()
        {
            foreach (var parameter in parameters)
            {
                // Each assignment goes through the Value setter, which also rewrites that
                // parameter's bytes.
                parameter.Value = parameter.Default;
            }
        }

        /// <summary>
        /// Returns true if current calibration is the default calibration.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                // Compares the unrounded values exactly. This is true when there are no
                // parameters.
                return parameters.All(p => p.Value == p.Default);
            }
        }

        #endregion
        #region IEnumerable

        public IEnumerator<double> GetEnumerator()
        {
            for (int i = 0; i < parameters.Count; i++)
            {
                yield return parameters[i].Value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
