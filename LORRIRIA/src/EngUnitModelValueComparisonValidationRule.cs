/*
 * Validates a WPF binding group that holds a RateSettingModel. The group fails when its unit's
 * reference scale Low is not strictly below High.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    public class EngUnitModelValueComparisonValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            BindingGroup bindingGroup = value as BindingGroup;
            // An empty group has nothing to compare, so it passes.
            if (bindingGroup.Items.Count == 0)
                return new ValidationResult(true, null);

            RateSettingModel engUnit = bindingGroup.Items.OfType<RateSettingModel>().FirstOrDefault();
            // Equal bounds also fail: Low 5, High 5 gives the error, while Low 0, High 10 passes.
            if (engUnit.Unit.ReferenceUnitScale.Low >= engUnit.Unit.ReferenceUnitScale.High)
            {
                return new ValidationResult(false, ExceptionsRes.HighMustBeGreaterThanLow);
            }

            return new ValidationResult(true, null);
        }
    }
}
