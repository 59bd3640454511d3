/*
 * Validates that input parses as a number in the given culture and falls within an inclusive
 * range.
 */
namespace LORRIRIA
{
    using System.Globalization;
    using System.Windows.Controls;

    public class RangeValidationRule : ValidationRule
    {
        private double minimum;
        private double maximum;

        public double Minimum {
			get => this.minimum;
			set => this.minimum = value; }
        public double Maximum {
			get => this.maximum;
			set => this.maximum = value; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double num;
            string str = string.Format(cultureInfo.NumberFormat, LORRIRIA.Properties.ExceptionsRes.ValueMustBeBetweenFormat, Minimum, Maximum);
            // NumberStyles.Number allows a sign, a decimal point and group separators but no
            // exponent, so "1e3" fails here.
            if (!double.TryParse(value.ToString(), NumberStyles.Number, cultureInfo.NumberFormat, out num))
            {
                return new ValidationResult(false, Properties.ExceptionsRes.ValueIsNotANumber);
            }
            // Bounds are inclusive: with Minimum 0 and Maximum 10, input 10 passes and 10.5 fails.
            if (num < Minimum || num > Maximum)
            {
                return new ValidationResult(false, str);
            }
            return ValidationResult.ValidResult;
        }
    }
}
