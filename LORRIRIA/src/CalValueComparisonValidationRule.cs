/*
 * Validates a binding group as a whole. It takes the first CalibrationModel among the group's
 * items and rejects the group when the expected scale's low bound is not below its high bound. Any
 * other case passes, including a group with no items.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using LORRIRIA.Wizards;
using LORRIRIA.Properties;
using System.Globalization;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace LORRIRIA
{
    public class CalValueComparisonValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            BindingGroup bindings = value as BindingGroup;

            // this validation rule needs to pull from the combined view model which contains two concrete calibration binding sources.
            if(bindings.Items.Count > 0)
            {
                CalibrationModel mdl = bindings.Items.OfType<CalibrationModel>().FirstOrDefault();
                // Equal bounds fail as well: Low 5 with High 5 is rejected, and so is Low 10 with
                // High 5. Only Low below High, such as Low 0 with High 100, reaches the passing
                // result.
                if(mdl.Setting.ExpectedScale.Low >= mdl.Setting.ExpectedScale.High)
                {
                    return new ValidationResult(false, ExceptionsRes.HighMustBeGreaterThanLow);
                }
            }
            return new ValidationResult(true, null);
        }
    }
}
