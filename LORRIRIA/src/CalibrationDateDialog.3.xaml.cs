/*
 * Dialog that lets the user pick a calibration date and accepts it only once a date is chosen that
 * lies between the VelleNix.Extensions epoch and today. Callers read SelectedDate after the dialog
 * returns true.
 */
using System;
using System.Windows;
using VelleNix;
using VelleNix.Units;
using ObdaLio;
using MTCommon;
using LORRIRIA.Properties;
using ActiproSoftware.Windows;

namespace LORRIRIA
{
    public partial class CalibrationDateDialog : Window
    {
        public CalibrationDateDialog()
        {
            InitializeComponent();

            // The picker's floor matches the lower bound that btnOK_Click checks, so the control
            // and the click handler agree on the earliest allowed date.
            dtpCalibrationDate.Minimum = VelleNix.Extensions.MTEPOCH;
        }

        public DateTime SelectedDate
        {
            get
            {
                // Value is a nullable date here, so reading this while nothing is picked throws;
                // btnOK_Click checks HasValue before using it.
                return dtpCalibrationDate.Value.Value;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!dtpCalibrationDate.Value.HasValue)
            {
                MessageBox.Show(Properties.Resources.DateMustBeSelected, Properties.Resources.DateNotSelected);
                return;
            }
            else if (DateTime.SpecifyKind(SelectedDate, DateTimeKind.Local) > DateTime.Today || DateTime.SpecifyKind(SelectedDate, DateTimeKind.Utc) < VelleNix.Extensions.MTEPOCH)
            {
                MessageBox.Show(Properties.Resources.DateOutOfRangeDesc, Properties.Resources.DateOutOfRange);
                return;
            }

            // Setting DialogResult closes the dialog and makes ShowDialog return true; the early
            // returns above leave it open.
            this.DialogResult = true;
        }
    }
}
