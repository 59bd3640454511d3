/*
 * Keeps the save button enabled only while the dialog's bound inputs report no validation errors,
 * by counting the Added and Removed validation events that WPF raises.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
    public partial class PressureCoefficientsDialog : ObdaLio.IconlessWindow
    {
        public PressureCoefficientsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Net count of validation errors currently reported. It starts at zero, so the button's
        /// state comes from the XAML until the first event arrives.
        /// </summary>
        private int errorCount;
        private void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            switch (e.Action)
            {
                case ValidationErrorEventAction.Added:
                    ++errorCount;
                    break;
                case ValidationErrorEventAction.Removed:
                    --errorCount;
                    break;
            }

            // Recomputed after every event, so the button turns back on as soon as the last
            // reported error is removed.
            this.btnSave.IsEnabled = (this.errorCount == 0);
        }
    }
}
