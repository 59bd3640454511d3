/*
 * Backs the description and label page for a wizard whose Tag is either one EngineeringUnit or a
 * helper holding a list of units and a CurrentIndex. With the helper, each selection binds the
 * unit at CurrentIndex and points Back at EngineeringUnitCreation for index 0 and at
 * EngineeringUnitCreationPulse otherwise. Going back lowers the index by one. Typed and pasted
 * text is capped so that the two boxes together stay within 10 characters, counted after trimming.
 */
using ActiproSoftware.Windows.Controls.Wizard;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace LORRIRIA.Wizards
{
    /// <summary>
    /// Interaction logic for EngineeringUnitDescLabelPage.xaml
    /// </summary>
    public partial class EngineeringUnitDescLabelPage : WizardPage
    {
        public EngineeringUnitDescLabelPage()
        {
            InitializeComponent();
            // Pasting does not raise PreviewTextInput, so both boxes need this separate check
            // against the shared limit.
            System.Windows.DataObject.AddPastingHandler(txtDesc, ValidatePaste);
            System.Windows.DataObject.AddPastingHandler(txtLabel, ValidatePaste);
        }

        private void InitializePage()
        {
            if (this.Wizard.Tag is MTEngineeringUnitMultipleHelper)
            {
                MTEngineeringUnitMultipleHelper helper = (MTEngineeringUnitMultipleHelper)this.Wizard.Tag;
                if (helper.CurrentIndex == 0)
                {
                    this.PreviousPage = this.Wizard.FindName(CONSTANT.WizardPage.EngineeringUnitCreation) as WizardPage;
                }
                else
                {
                    this.PreviousPage = this.Wizard.FindName(CONSTANT.WizardPage.EngineeringUnitCreationPulse) as WizardPage;
                }
                EngineeringUnit eu = helper.EngineeringUnits[helper.CurrentIndex];
                this.DataContext = eu;
            }
            else if (this.Wizard.Tag is EngineeringUnit)
            {
                this.DataContext = (EngineeringUnit)this.Wizard.Tag;
            }
        }

        protected override void OnSelecting(WizardSelectedPageChangeEventArgs e)
        {
            base.OnSelecting(e);
            this.InitializePage();
        }

        protected override void OnUnselecting(WizardSelectedPageChangeEventArgs e)
        {
            base.OnUnselecting(e);

            if (!e.Handled)
            {
                if (this.Wizard.Tag is MTEngineeringUnitMultipleHelper)
                {
                    bool bGoingBack = (e.SelectionFlags & WizardSelectionFlags.GoToPrevious) == WizardSelectionFlags.GoToPrevious;
                    MTEngineeringUnitMultipleHelper helper = (MTEngineeringUnitMultipleHelper)this.Wizard.Tag;
                    if (bGoingBack)
                    {
                        // Index 0 is kept as it is, so this never takes the index below zero.
                        if (helper.CurrentIndex > 0)
                        {
                            int i = helper.CurrentIndex;
                            helper.CurrentIndex = i - 1;
                        }
                    }
                }
            }
        }

        private void EngUnitDescLabel_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The cap is shared: a 6-character description plus a 4-character label makes 10 and
            // refuses any further typed character, while a total of 9 still allows one.
            if (txtDesc.Text.Trim().Length + txtLabel.Text.Trim().Length >= 10)
            {
                e.Handled = true;
            }
        }

        private void ValidatePaste(object sender, System.Windows.DataObjectPastingEventArgs e)
        {
            var text = e.DataObject.GetData(System.Windows.DataFormats.Text).ToString();

            // The pasted text is counted untrimmed: with 7 characters already present, a
            // 3-character paste (total 10) is accepted and a 4-character paste is cancelled.
            if (txtDesc.Text.Trim().Length + txtLabel.Text.Trim().Length + text.Length > 10)
            {
                e.CancelCommand();
                e.Handled = true;
            }
        }
    }
}
