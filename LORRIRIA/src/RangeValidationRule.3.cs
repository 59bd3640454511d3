/*
 * Checks user input against a numeric range: the text is parsed with the supplied culture's number
 * format and rejected if it is not a number or lies outside the inclusive Minimum–Maximum bounds.
 */
using System.Windows.Controls;
using System.Globalization;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    public class RangeValidationRule : ValidationRule
    {
        #region Fields

        double _minimum;
        double _maximum;

        #endregion

        #region Props

        public double Minimum
        {
            get => _minimum;
            set => _minimum = value;
        }

        public double Maximum
        {
            get => _maximum;
            set => _maximum = value;
        }

        #endregion

        #region Methods

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Check value validation.
            var numberFormat = cultureInfo.NumberFormat;
            // The bounds in the message are formatted with the same culture used for parsing.
            var message = string.Format(numberFormat, ExceptionsRes.ValueMustBeBetweenFormat, Minimum, Maximum);

            // NumberStyles.Number accepts sign, thousands separators and decimals but not
            // exponents, so "1e3" is reported as not a number.
            if (!double.TryParse(value.ToString(), NumberStyles.Number, numberFormat, out double convertedValue))
                return new ValidationResult(false, ExceptionsRes.ValueIsNotANumber);

            // Check range of value.
            if (convertedValue < Minimum || convertedValue > Maximum)
                return new ValidationResult(false, message);

            // Both bounds are inclusive: with Minimum 0 and Maximum 10, "10" passes and "10.5"
            // fails.
            return ValidationResult.ValidResult;
        }

        #endregion
    }
}
