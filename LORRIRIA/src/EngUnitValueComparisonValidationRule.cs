/*
 * WPF binding-group validation rule that requires the reference scale's High to be strictly
 * greater than its Low, returning the HighMustBeGreaterThanLow message otherwise, and accepts a
 * group with no items.
 */
using LORRIRIA.Properties;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA
{
    public class EngUnitValueComparisonValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            BindingGroup bindingGroup = value as BindingGroup;

            if (bindingGroup.Items.Count == 0)
            {
                return new ValidationResult(true, null);
            }

            VelleNix.Units.EngineeringUnit engUnit = bindingGroup.Items.OfType<VelleNix.Units.EngineeringUnit>().FirstOrDefault();
            // Equal or reversed bounds both fail, so Low 10 with High 10 or High 0 is rejected
            // while Low 0 with High 10 passes. Only the first EngineeringUnit item is examined.
            if (engUnit.ReferenceUnitScale.Low >= engUnit.ReferenceUnitScale.High)
            {
                return new ValidationResult(false, Properties.ExceptionsRes.HighMustBeGreaterThanLow);
            }
            else
            {
                return new ValidationResult(true, null);
            }
        }
    }
}
