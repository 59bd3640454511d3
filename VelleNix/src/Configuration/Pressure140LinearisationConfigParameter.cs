using System;
using System.Collections.Generic;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Contains linearisation coefficients for the MR140 calculation.
    /// Each coefficient has the structure of:
    /// coefficient * psi + offset (PSIA)
    /// coefficient * psi + offset (PSIG)
    /// </summary>
    internal class Pressure140LinearisationConfigParameter : ConfigurationParameter
    {
        private LinearisationCoefficients _linearisationCoefficients;

        /// <summary>
        /// Indicates that the write is from the parameter, not the coefficients class.
        /// </summary>
        private bool _parameterWrite;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="location">Configuration parameter location.</param>
        public Pressure140LinearisationConfigParameter(int location)
            : base(nameof(Pressure140LinearisationConfigParameter), location, 44)
        {
            // Length is 44 bytes and each coefficient is stored as a 4-byte float, so 44 / 4 gives
            // 11 coefficients.
            _linearisationCoefficients = new LinearisationCoefficients(Length / 4);
            _linearisationCoefficients.ValuesUpdated += _coefficients_ValuesUpdated;
            AssociatedCommand = COMCommand.ToggleBatteryTimer;
            _UpdateOn = UpdateOn.Never;
        }

        /// <summary>
        /// Calculation coefficients.
        /// </summary>
        internal LinearisationCoefficients Coefficients => _linearisationCoefficients;

        /// <summary>
        /// Coefficients have been updated.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Arguments for the event.</param>
        private void _coefficients_ValuesUpdated(object sender, EventArgs e)
        {
            // Skips rebuilding the bytes while TranslateToParameter fills the coefficients.
            // Otherwise each of the 11 index writes would rebuild ConfigBytes from a half-updated
            // set.
            if (!_parameterWrite)
                TranslateToBytes();
        }

        /// <summary>
        /// Translates the bytes for this parameter into the local value.
        /// </summary>
        /// <param name="bytes">The bytes to translate.</param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            try
            {
                // The flag must be set before the loop writes any coefficient. The finally block
                // clears it even if BitConverter throws on a short array, so later edits to the
                // coefficients still reach the bytes.
                _parameterWrite = true;
                // Each coefficent is a float, or 4 bytes.
                for (int i = 0; i < Length; i += 4)
                {
                    // Byte offset i maps to coefficient i / 4, for example offset 8 to coefficient
                    // 2. BitConverter reads in the machine's byte order.
                    _linearisationCoefficients[i / 4] = BitConverter.ToSingle(bytes, i);
                }
            }
            finally
            {
                _parameterWrite = false;
            }
        }

        /// <summary>
        /// Translates the current state of this parameter into it's specified byte form.
        /// </summary>
        protected override void TranslateToBytes()
        {
            List<byte> tmpBytes = new List<byte>();

            // We need to translate the coefficients to singles and down using BitConverter
            foreach (double coeff in _linearisationCoefficients)
            {
                // Narrowing to float keeps only single precision, so a coefficient set as a double
                // may read back slightly different. 11 floats give 44 bytes, matching Length.
                tmpBytes.AddRange(BitConverter.GetBytes((float)coeff));
            }

            ConfigBytes = tmpBytes.ToArray();
        }

        /// <summary>
        /// Clones this ConfigParameter.
        /// </summary>
        /// <returns>Cloned ConfigParameter</returns>
        internal override ConfigurationParameter Clone()
        {
            // The clone builds its own coefficient object and receives the values through the
            // copied bytes, so the two never share coefficients.
            Pressure140LinearisationConfigParameter clone = new Pressure140LinearisationConfigParameter(Location);
            clone.Update(GetConfigClone());
            return clone;
        }

        /// <summary>
        /// Gets a nice string representation of this config parameter.
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            string val = "liniearisation coefficients:";

            foreach (double coeff in _linearisationCoefficients)
            {
                // Uses current-culture number formatting and leaves a trailing comma after the
                // last coefficient.
                val += " " + coeff.ToString() + ",";
            }

            return val;
        }

        /// <summary>
        /// Defines a set of 11 double point floats used in the pressure 140 linearisation calulations.
        /// </summary>
        internal class LinearisationCoefficients : IEnumerable<double>
        {
            internal event EventHandler ValuesUpdated;

            /// <summary>
            /// Holds the coefficients.
            /// </summary>
            private double[] _values;

            /// <summary>
            /// Ctor
            /// </summary>
            public LinearisationCoefficients(int count)
            {
                // The count is fixed here; any index outside 0 to count - 1 throws
                // IndexOutOfRangeException.
                _values = new double[count];
            }

            /// <summary>
            /// Gets and sets the double at the index <paramref name="i"/>.
            /// </summary>
            public double this[int i]
            {
                get
                {
                    return _values[i];
                }
                set
                {
                    _values[i] = value;
                    // Every single assignment raises the event, so a listener rebuilds its state
                    // once per changed coefficient.
                    OnValueUpdate();
                }
            }

            /// <summary>
            /// Called to raise the ValueUpdated event.
            /// </summary>
            private void OnValueUpdate()
            {
                ValuesUpdated?.Invoke(this, new EventArgs());
            }

            /// <summary>
            /// IEnumerable impelentation
            /// </summary>
            /// <returns></returns>
            public IEnumerator<double> GetEnumerator()
            {
                foreach (double val in _values)
                {
                    yield return val;
                }
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Gets the number of coefficients.
            /// </summary>
            public int Count => _values.Length;
        }
    }
}
