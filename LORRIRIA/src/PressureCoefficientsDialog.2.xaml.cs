/*
 * Dialog window whose Save button is enabled only while its inputs report no validation errors.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
	// Interaction logic for PressureCoefficientsDialog.xaml
	public partial class PressureCoefficientsDialog : ObdaLio.IconlessWindow
	{
		public PressureCoefficientsDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Live error count: Added raises it and Removed lowers it, so zero means every field is
		/// valid.
		/// </summary>
		private int errorCount = 0;

		private void OnValidationError(object sender, ValidationErrorEventArgs e)
		{
			switch (e.Action)
			{
				case ValidationErrorEventAction.Added:
					errorCount++;
					break;
				case ValidationErrorEventAction.Removed:
					errorCount--;
					break;
			}

			btnSave.IsEnabled = errorCount == 0;
		}
	}
}
