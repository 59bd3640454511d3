/*
 * WPF binding-group validation rule that rejects an engineering scale whose Low equals High,
 * returning the ScaleHighLowCannotBeEqual resource message, and accepts a group with no items.
 */
using LORRIRIA.Properties;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA
{
    public class EngUnitScaleComparisonValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            BindingGroup bindingGroup = value as BindingGroup;

            if (bindingGroup.Items.Count == 0)
            {
                return new ValidationResult(true, null);
            }

            // Only the first EngineeringUnit in the group is checked, and items of other types are
            // ignored. With Low 5 and High 5 validation fails, while Low 10 and High 0 passes.
            VelleNix.Units.EngineeringUnit engUnit = bindingGroup.Items.OfType<VelleNix.Units.EngineeringUnit>().FirstOrDefault();

            if (engUnit.EngineeringUnitScale.Low == engUnit.EngineeringUnitScale.High)
            {
                return new ValidationResult(false, Properties.Resources.ScaleHighLowCannotBeEqual);
            }
            else
            {
                return new ValidationResult(true, null);
            }
        }
    }
}
