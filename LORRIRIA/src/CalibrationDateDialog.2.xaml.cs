/*
 * Code behind for a dialog that returns a calibration date. It sets DialogResult to true only when
 * a date is picked and lies within the accepted range.
 */
using ActiproSoftware.Windows.Controls.Docking;
using LORRIRIA.Properties;
using System;
using System.Windows;

namespace LORRIRIA
{
    public partial class CalibrationDateDialog : Window
    {
        /// <summary>
        /// Reads the picker's nullable value directly, so this throws while no date is selected.
        /// </summary>
        public DateTime SelectedDate
        {
            get { return dtpCalibrationDate.Value.Value; }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Must run before the range test, because SelectedDate throws on an empty picker.
            if (!dtpCalibrationDate.Value.HasValue)
            {
                MessageBox.Show(LORRIRIA.Properties.Resources.DateMustBeSelected, LORRIRIA.Properties.Resources.DateNotSelected);
                return;
            }

            // Accepts dates from VelleNix.Extensions.MTEPOCH up to today. A time later than
            // midnight today counts as after today and is rejected.
            if (DateTime.SpecifyKind(SelectedDate, DateTimeKind.Local) > DateTime.Today ||
                DateTime.SpecifyKind(SelectedDate, DateTimeKind.Utc) < VelleNix.Extensions.MTEPOCH)
            {
                MessageBox.Show(LORRIRIA.Properties.Resources.DateOutOfRangeDesc, LORRIRIA.Properties.Resources.DateOutOfRange);
                return;
            }

            // Setting DialogResult closes a dialog opened with ShowDialog.
            this.DialogResult = true;
        }
    }
}
