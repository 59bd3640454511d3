/*
 * Rejects a binding group whose first EngineeringUnit item has a reference scale Low that is not
 * strictly below its High, and returns a message from the resources in that case; a group with no
 * items passes.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using VelleNix.Units;
using ch = LORRIRIA.Properties.ExceptionsRes;

namespace LORRIRIA
{
    public class EngUnitValueComparisonValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            var bindingGroup = value as BindingGroup;
            if (bindingGroup.Items.Count == 0)
                return new ValidationResult(true, null);

            var unit = bindingGroup.Items.OfType<EngineeringUnit>().FirstOrDefault();
            // Equal bounds fail as well: Low 5 and High 5 give 5 >= 5, so the group is invalid.
            if (unit.ReferenceUnitScale.Low >= unit.ReferenceUnitScale.High)
            {
                return new ValidationResult(false, ch.HighMustBeGreaterThanLow);
            }

            return new ValidationResult(true, null);
        }
    }
}
