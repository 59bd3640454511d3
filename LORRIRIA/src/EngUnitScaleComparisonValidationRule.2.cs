/*
 * Validates a WPF binding group that holds an EngineeringUnit, failing only when its engineering
 * scale Low equals High.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using VelleNix.Units;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    public class EngUnitScaleComparisonValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            BindingGroup bindingGroup = value as BindingGroup;
            if (bindingGroup.Items.Count == 0)
                return new ValidationResult(true, null);

            EngineeringUnit engUnit = bindingGroup.Items.OfType<EngineeringUnit>().FirstOrDefault();
            // An inverted scale is accepted here: Low 10, High 0 passes, and only Low 10, High 10
            // fails.
            if (engUnit.EngineeringUnitScale.Low == engUnit.EngineeringUnitScale.High)
                return new ValidationResult(false, Resources.ScaleHighLowCannotBeEqual);

            return new ValidationResult(true, null);
        }
    }
}
