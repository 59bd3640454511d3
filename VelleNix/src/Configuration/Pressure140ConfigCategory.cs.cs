/*
 * Holds a 44-byte block of linearisation coefficients as 11 four-byte floats and exposes them as
 * doubles through a nested collection. Each write to a coefficient raises an event, and the
 * parameter then re-encodes every coefficient into ConfigBytes. Decoding from bytes sets a flag
 * that turns that re-encoding off until the decode ends. Clone builds a fresh parameter at the
 * same location and gives it a copy of the config bytes, so the two never share a coefficient
 * object.
 */
using VelleNix.Channels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix.Configuration
{
    internal class Pressure140LinearisationConfigParameter : ConfigurationParameter
    {
        private LinearisationCoefficients _coefficients;

        public Pressure140LinearisationConfigParameter(int location) : base("LinearisationCoefficients", location, 44)
        {
            // One coefficient per four bytes: 44 / 4 gives 11 slots.
            _coefficients = new LinearisationCoefficients(Length/4);
            _coefficients.ValuesUpdated += _coefficients_ValuesUpdated;
            AssociatedCommand = COMCommand.ToggleBatteryTimer;
            _UpdateOn = UpdateOn.Never;
        }

        internal LinearisationCoefficients Coefficients { get { return _coefficients; } }

        /// <summary>
        /// True only during TranslateToParameter, so the per-index writes there do not rebuild
        /// ConfigBytes from a half-filled array.
        /// </summary>
        private bool _configMode = false;
        private void _coefficients_ValuesUpdated(object sender, EventArgs e)
        {
            // Each single index write outside decoding re-encodes the whole array.
            if (!_configMode)
            {
                TranslateToBytes();
            }
        }

        protected override void TranslateToParameter(byte[] ArrayConfig)
        {
            try
            {
                // The finally block clears the flag even when BitConverter throws, for example on
                // an array shorter than Length.
                _configMode = true;
                byte[] array = ArrayConfig;
                for (int i = 0; i < Length; i += 4)
                {
                    // Offsets 0, 4, … 40 map to indices 0 … 10, and the bytes are read in the
                    // host's byte order.
                    _coefficients[i / 4] = BitConverter.ToSingle(array, i);
                }
            }
            finally
            {
                _configMode = false;
            }
        }

        protected override void TranslateToBytes()
        {
            List<byte> bytes = new List<byte>();
            foreach (double value in _coefficients)
            {
                // Narrowing to float means a value such as 0.1 is stored as the nearest
                // single-precision number.
                bytes.AddRange(BitConverter.GetBytes((float)value));
            }

            this.ConfigBytes = bytes.ToArray();
        }

        internal override ConfigurationParameter Clone()
        {
            Pressure140LinearisationConfigParameter clone = new Pressure140LinearisationConfigParameter(this.Location);
            clone.Update(this.GetConfigClone());

            return clone;
        }

        public override string ToString()
        {
            string value = "";
            foreach (double coefficient in _coefficients)
            {
                value += "\t-\t" + coefficient.ToString() + Environment.NewLine;
            }

            return value;
        }

        /// <summary>
        /// The size is fixed at construction, and the collection has no add or remove.
        /// </summary>
        internal class LinearisationCoefficients : IEnumerable<double>
        {
            internal event EventHandler ValuesUpdated;

            public LinearisationCoefficients(int length)
            {
                _values = new double[length];
            }

            private double[] _values;
            public double this[int index]
            {
                get
                {
                    return _values[index];
                }
                set
                {
                    _values[index] = value;
                    // Raised after every set, even when the stored value does not change.
                    OnValueUpdate();
                }
            }

            private void OnValueUpdate()
            {
                // Copying the handler first keeps it from turning null between the check and the
                // call.
                EventHandler handler = ValuesUpdated;
                if (handler != null)
                    handler(this, new EventArgs());
            }

            public IEnumerator<double> GetEnumerator()
            {
                foreach(double value in _values)
                    yield return value;
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public int Count
            {
                get { return _values.Length; }
            }
        }
    }
}
