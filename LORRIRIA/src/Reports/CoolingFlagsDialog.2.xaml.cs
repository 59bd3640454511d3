/*
 * Hosts a window for editing a cooling-flag collection. Its view model wraps the caller's
 * collection directly, so edits apply to that object as they are made. OK closes with a true
 * result only after the view model accepts the flags, and a separate button can store a copy of
 * them as the default.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using ObdaLio;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Interaction logic for CoolingFlagsDialog.xaml
    /// </summary>
    public partial class CoolingFlagsDialog : IconlessWindow
    {
        public static readonly System.Windows.DependencyProperty FlagsVMProperty =
         System.Windows.DependencyProperty.Register("FlagsVM", typeof(CoolingFlagsViewModel), typeof(IconlessWindow),
         new System.Windows.UIPropertyMetadata((System.Windows.PropertyChangedCallback)null));

        private bool _editingDefault = false;

        public bool EditingDefault
        {
            get { return _editingDefault; }
            set { _editingDefault = value; }
        }

        public CoolingFlagsDialog(CoolingFlagCollection flags)
        {
            InitializeComponent();
            FlagsVM = new CoolingFlagsViewModel(flags);
            // The unit list offers only temperature units.
            comboUnit.ItemsSource = VelleNix.Units.Unit.GetUnitsByType(VelleNix.Units.UnitType.Temperature);
        }

        public CoolingFlagsViewModel FlagsVM
        {
            get { return (CoolingFlagsViewModel)GetValue(FlagsVMProperty); }
            set { SetValue(FlagsVMProperty, value); }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // When validation fails, the view model has already shown a message and the window
            // stays open.
            if (FlagsVM.ValidateFlags())
                this.DialogResult = true;
        }

        private void btnSetDefault_Click(object sender, RoutedEventArgs e)
        {
            // After a Yes answer a deep copy is stored, so further edits in this dialog do not
            // change the saved default.
            if (MessageBox.Show(LORRIRIA.Properties.CoolingFlagsRes.ConfirmChangeDefaultCoolingFlags, LORRIRIA.Properties.CoolingFlagsRes.ChangeDefaultCoolingFlagsTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                Preferences.CoolingFlags = FlagsVM.FlagCollection.DeepCopy();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Text is selected only when focus arrives without the left button held, such as by
            // keyboard; a mouse click keeps its own caret placement.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                if (sender is TextBox)
                    (sender as TextBox).SelectAll();
            }
        }
    }
}
