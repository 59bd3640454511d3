/*
 * Validates a WPF binding group that holds an EngineeringUnit, requiring its reference scale Low
 * to be strictly below High. It is the same check as the RateSettingModel rule, applied to the
 * unit directly.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using VelleNix.Units;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    public class EngUnitValueComparisonValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            BindingGroup bindingGroup = value as BindingGroup;
            if (bindingGroup.Items.Count == 0)
                return new ValidationResult(true, null);

            // Only the first EngineeringUnit among the group's items is checked.
            EngineeringUnit engUnit = bindingGroup.Items.OfType<EngineeringUnit>().FirstOrDefault();
            // Low 3, High 3 fails, and so does Low 4, High 2.
            if (engUnit.ReferenceUnitScale.Low >= engUnit.ReferenceUnitScale.High)
            {
                return new ValidationResult(false, ExceptionsRes.HighMustBeGreaterThanLow);
            }

            return new ValidationResult(true, null);
        }
    }
}
