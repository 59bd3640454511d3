/*
 * Wizard page that binds a rate setting whose combined description and label text is capped at ten
 * characters. Each time the page is selected, the rate setting is taken from the wizard's Tag,
 * either directly or as the current entry of a WizardEntryModel, which also sets where Back leads.
 * When the page is left with Finish, the entry index steps back by one. Typing and pasting into
 * either box are refused once the total would pass ten.
 */
using ActiproSoftware.Windows.Controls.Wizard;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LORRIRIA.Wizards
{
    /// <summary>
    /// Interaction logic for EngineeringUnitDescLabelPage.xaml
    /// </summary>
    public partial class EngineeringUnitDescLabelPage : WizardPage
    {
        #region Constructor
        public EngineeringUnitDescLabelPage()
        {
            this.InitializeComponent();
            // Pastes do not raise PreviewTextInput, so both boxes route them through
            // ValidatePaste, which applies the same cap.
            DataObject.AddPastingHandler(txtDesc, ValidatePaste);
            DataObject.AddPastingHandler(txtLabel, ValidatePaste);
        }
        #endregion

        #region Methods

        #region Private
        private void InitializePage()
        {
            if (Wizard.Tag is WizardEntryModel)
            {
                WizardEntryModel wizard = (WizardEntryModel)Wizard.Tag;

                // Index 0 is the first entry, so Back returns to the opening page; later entries
                // go back to the custom unit page.
                if (wizard.CurrentIndex == 0)
                {
                    PreviousPage = Wizard.FindName("Page_BeginWizard");
                }
                else
                {
                    PreviousPage = Wizard.FindName("Page_CustomUnitWizard");
                }

                // CurrentIndex must be a valid index into GetEntries().
                RateSettingModel map = wizard.GetEntries()[wizard.CurrentIndex];
                this.DataContext = map;
            }
            else if (Wizard.Tag is RateSettingModel)
            {
                // If Tag is neither type, DataContext keeps its previous value.
                this.DataContext = (RateSettingModel)Wizard.Tag;
            }
        }
        #endregion

        #region Protected
        protected override void OnSelecting(WizardSelectedPageChangeEventArgs e)
        {
            base.OnSelecting(e);
            // Runs on every selection, so the binding follows whatever entry CurrentIndex names at
            // that moment.
            this.InitializePage();
        }

        protected override void OnUnselecting(WizardSelectedPageChangeEventArgs e)
        {
            base.OnUnselecting(e);

            if (!e.Handled)
            {
                if (Wizard.Tag is WizardEntryModel)
                {
                    bool finishing = (e.SelectionFlags & WizardSelectionFlags.Finish) == WizardSelectionFlags.Finish;
                    WizardEntryModel wizard = (WizardEntryModel)Wizard.Tag;
                    // With CurrentIndex 2, finishing leaves it at 1; index 0 is never decremented.
                    if (finishing && wizard.CurrentIndex > 0)
                    {
                        wizard.CurrentIndex = wizard.CurrentIndex - 1;
                    }
                }
            }
        }
        #endregion

        #region Events
        private void EngUnitDescLabel_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Runs before the character is added, so with 6 + 4 trimmed characters nothing more
            // can be typed.
            if (txtDesc.Text.Trim().Length + txtLabel.Text.Trim().Length >= 10)
            {
                e.Handled = true;
            }
        }

        private void ValidatePaste(object sender, DataObjectPastingEventArgs e)
        {
            int len = txtDesc.Text.Trim().Length + txtLabel.Text.Trim().Length;
            string data = e.DataObject.GetData(DataFormats.Text).ToString();
            // The pasted text is not trimmed: with 4 + 3 existing characters, a 4-character paste
            // totals 11 and is refused, while a 3-character paste is allowed.
            if (len + data.Length > 10)
            {
                e.CancelCommand();
                e.Handled = true;
            }
        }
        #endregion

        #endregion
    }
}
