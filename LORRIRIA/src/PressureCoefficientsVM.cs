/*
 * View model for a dialog that exposes eleven coefficient entries and an OK command that closes
 * the view with a true result.
 */
using System.Windows;
using ObdaLio.Helpers;

namespace LORRIRIA
{
	public class PressureCoefficientsVM : LORRIRIA.Helper_Classes.ViewModelViewServiceBase
	{
        private readonly RelayCommand _okCommand;
        private readonly CoefficientValueVM[] _coefficients = new CoefficientValueVM[11];
        public PressureCoefficientsVM(LORRIRIA.Helper_Classes.ViewService service) : base(service)
        {
            _okCommand = new RelayCommand(_ => ViewService.Close(true));
            // Each entry gets a one-based number, so the array holds entries numbered 1 through
            // 11.
            for (var i = 0; i < _coefficients.Length; i++)
                _coefficients[i] = new CoefficientValueVM(i + 1);
        }

        public CoefficientValueVM[] Coefficients => _coefficients;
        public RelayCommand OkCommand => _okCommand;
    }
}
