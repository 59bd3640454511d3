using VelleNix.Configuration;
using MTCommon;

namespace VelleNix
{
    /// <summary> <para>A configuration parameter that translates bytes into calibration values.</para>
    /// <para>Enables addition or removal of parameters to the configuration library for calibration purposes.</para> </summary>
    internal abstract class CalibrationParameter : TranslatableParameter
    {
        /// <summary>
        /// The default is fixed at construction and is what Default() restores.
        /// </summary>
        private double defaultValue;
        private double value;

        protected Endianness Endian;
        internal CalibrationParameter(int location, int length, Endianness endian, double defaultValue) : base(location, length)
        {
            this.defaultValue = defaultValue;
            this.Endian = endian;
        }
        internal double Default
        {
            get { return this.defaultValue; }
        }

        /// <summary>
        /// Gets or sets the value of the calibration parameter.
        /// </summary>
        /// <value>The value.</value>
        internal double Value
        {
            get { return this.value; }
            // The public setter always writes bytes. AssignValue with its default false lets a
            // value be set without translating back.
            set { this.AssignValue(value, true); }
        }

        protected void AssignValue(double newValue, bool doTranslation = false)
        {
            this.value = newValue;
            if (doTranslation)
                this.TranslateToBytes();
        }
    }
}
