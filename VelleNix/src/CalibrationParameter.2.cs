/*
 * Base for a calibration value stored as translatable bytes at a location. It keeps a default, a
 * current value and an endianness. Setting Value stores the number and rewrites the bytes.
 * AssignValue without update lets subclasses store a value without rewriting bytes.
 */
using VelleNix.Configuration;

namespace VelleNix
{
    internal abstract class CalibrationParameter : TranslatableParameter
    {
        double defaultValue;
        double value;

        protected Endianness Endian;

        internal CalibrationParameter(int location, int length, Endianness endian, double defaultValue) : base(location, length)
        {
            this.defaultValue = defaultValue;
            this.Endian = endian;
        }

        internal double Default
        {
            get { return defaultValue; }
        }

        internal double Value
        {
            get { return value; }
            set { AssignValue(value, true); }
        }

        protected void AssignValue(double value, bool update = false)
        {
            this.value = value;

            if (update)
            {
                TranslateToBytes();
            }
        }
    }
}
