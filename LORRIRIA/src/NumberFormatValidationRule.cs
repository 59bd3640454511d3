using System;
using System.Windows.Controls;
using System.Globalization;

namespace LORRIRIA
{
    /// <summary>
    /// This class is to provide dynamic validation rules based on whether decimals are allowed
    /// </summary>
    public class NumberFormatValidationRule : ValidationRule
    {
        #region Properties

        private bool _allowDecimals;
        /// <summary>
        /// Gets or sets if the ValidationRule allows decimals
        /// </summary>
        public bool AllowDecimals
        {
            get { return _allowDecimals; }
            set { _allowDecimals = value; }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Determines if entered string is a double
        /// </summary>
        /// <param name="value">input string</param>
        /// <param name="cultureInfo">The country specific culture information</param>
        /// <returns>A ValidationResult or whether or not the string is valid based upon being either an Integer or Double</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            bool isValid = true;
            double throwAwayResult;

            // NumberStyles.Number accepts a decimal point and group separators, while Integer
            // accepts only a sign and digits. With en-US, "1,234.5" passes only the first and "12"
            // passes both.
            if (AllowDecimals)
            {
                // The input is parsed with the culture WPF passes in, so the decimal separator
                // follows that culture.
                isValid = double.TryParse(value.ToString(), NumberStyles.Number, cultureInfo.NumberFormat, out throwAwayResult);
            }
            else
            {
                // The value is still parsed as a double, so integers too large for Int32 or Int64
                // pass as long as they are whole numbers.
                isValid = double.TryParse(value.ToString(), NumberStyles.Integer, cultureInfo.NumberFormat, out throwAwayResult);
            }

            if (!isValid)
            {
                return new ValidationResult(false, Properties.ExceptionsRes.ValueIsNotAValidNumber);
            }

            return ValidationResult.ValidResult;
        }

        #endregion
    }
}
