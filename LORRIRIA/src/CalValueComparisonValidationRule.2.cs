/*
 * Validation rule for a binding group that fails when a CalibrationModel's expected scale low
 * value is not below its high value.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using LORRIRIA.Wizards;

namespace LORRIRIA
{
    public class CalValueComparisonValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            BindingGroup group = value as BindingGroup;

            // A group with no items passes.
            if (group.Items.Count == 0)
                return new ValidationResult(true, null);

            CalibrationModel calModel = group.Items.OfType<CalibrationModel>().FirstOrDefault();

            // Equal values fail too: low 10 with high 10 is rejected.
            if (calModel.Setting.ExpectedScale.Low >= calModel.Setting.ExpectedScale.High)
                return new ValidationResult(false, LORRIRIA.Properties.ExceptionsRes.HighMustBeGreaterThanLow);

            return new ValidationResult(true, null);
        }
    }
}
