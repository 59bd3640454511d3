/*
 * Validates that an input parses as a number in the given culture and is strictly greater than, or
 * strictly less than, ComparisonValue, depending on MustBeGreater. MustBeGreater is false by
 * default.
 */
using LORRIRIA.Properties;
using System.Windows.Controls;
using System.Globalization;

namespace LORRIRIA
{
    public class ComparisonValidationRule : System.Windows.Controls.ValidationRule
    {
        private double _ComparisonValue;
        public double ComparisonValue
        {
            get { return _ComparisonValue; }
            set { _ComparisonValue = value; }
        }

        private bool _MustBeGreater = false;
        public bool MustBeGreater
        {
            get { return _MustBeGreater; }
            set { _MustBeGreater = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double val;
             string sMessage;

            // The error message is built first and formatted with the culture's number format, so
            // the shown limit uses that culture's decimal separator.
            if (MustBeGreater)
                sMessage = string.Format(cultureInfo.NumberFormat, LORRIRIA.Properties.Resources.ValueMustBeGreaterThanFormat, ComparisonValue);
            else
                sMessage = string.Format(cultureInfo.NumberFormat, LORRIRIA.Properties.Resources.ValueMustBeLessThanFormat, ComparisonValue);

            // NumberStyles.Number accepts signs, thousands separators and decimals but not
            // exponents, so "1e3" fails. A null value throws when ToString is called.
            if (!double.TryParse(value.ToString(), NumberStyles.Number, cultureInfo.NumberFormat, out val))
                return new ValidationResult(false, LORRIRIA.Properties.ExceptionsRes.ValueIsNotANumber);
            else if ((MustBeGreater && val <= ComparisonValue) || (!MustBeGreater && val >= ComparisonValue))
                return new ValidationResult(false, sMessage);

            return System.Windows.Controls.ValidationResult.ValidResult;            
        }
    }
}
