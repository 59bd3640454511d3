/*
 * Lets the user pick a calibration date no earlier than VelleNix.Extensions.MTEPOCH and no later
 * than today. The OK handler checks the picker and sets DialogResult only when the date is valid,
 * so callers should read SelectedDate only after a true result.
 */
namespace LORRIRIA
{
    using System;
    using System.Windows;

    /// <summary>
    /// Interaction logic for CalibrationDateDialog.xaml
    /// </summary>
    public partial class CalibrationDateDialog : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CalibrationDateDialog()
        {
            InitializeComponent();
            // The picker cannot go below this lower bound, but the OK handler checks it again.
            this.dtpCalibrationDate.Minimum = VelleNix.Extensions.MTEPOCH;
        }

        /// <summary>
        /// The date selected
        /// </summary>
        public DateTime SelectedDate
        {
            // Reading this while the picker is empty throws, because Value is then a null
            // Nullable.
            get { return dtpCalibrationDate.Value.Value; }

        }

        /// <summary>
        /// OK button click handler
        /// </summary>
        /// <param name="sender">Object that fired the event</param>
        /// <param name="e">Event arguments</param>
        private void btnOK_Click( object sender, RoutedEventArgs e )
        {
            if( !this.dtpCalibrationDate.Value.HasValue )
            {
                MessageBox.Show( LORRIRIA.Properties.Resources.DateMustBeSelected,
                    LORRIRIA.Properties.Resources.DateNotSelected );
                return;
            }

            // Today itself is accepted, and so is a date equal to the bound.
            if( DateTime.SpecifyKind( this.SelectedDate, System.DateTimeKind.Local ) > DateTime.Today ||
                DateTime.SpecifyKind( this.SelectedDate, System.DateTimeKind.Utc ) < VelleNix.Extensions.MTEPOCH )
            {
                MessageBox.Show( LORRIRIA.Properties.Resources.DateOutOfRangeDesc,
                    LORRIRIA.Properties.Resources.DateOutOfRange );
                return;
            }

            // In a modal dialog this closes the window and makes ShowDialog return true.
            this.DialogResult = true;

        }
    }
}
