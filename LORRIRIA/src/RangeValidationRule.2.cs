/*
 * WPF validation rule that accepts input only if it parses as a number in the supplied culture and
 * lies in an inclusive range, 1 to 1000 unless Minimum and Maximum are set.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows;

namespace LORRIRIA
{
    public class RangeValidationRule : ValidationRule
    {
        private double minimum=1;    //Min Value of Range
        private double maximum=1000; //Max Value of Range

        public double Minimum
        {
            get { return minimum; }
            set { this.minimum = value; }
        }

        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double doubleValue = 0;
            
            // The range message is built before parsing, so it shows the current bounds in the
            // culture's number format.
            string rangeError = string.Format(cultureInfo.NumberFormat, LORRIRIA.Properties.ExceptionsRes.ValueMustBeBetweenFormat,this.Minimum,this.Maximum);
            // NumberStyles.Number accepts group separators, so in en-US "1,500" parses to 1500 and
            // then fails the range check.
            if (!Double.TryParse(value.ToString(), NumberStyles.Number, cultureInfo.NumberFormat, out doubleValue))
            {
                return new ValidationResult(false, LORRIRIA.Properties.ExceptionsRes.ValueIsNotANumber);
            }
            // Both bounds are inclusive: 1 and 1000 pass, while 1000.5 fails.
            if (doubleValue < this.Minimum || doubleValue > this.Maximum)            
            {                
                return new ValidationResult(false, rangeError);            
            }            
            return ValidationResult.ValidResult;        
        }
    }    
}
