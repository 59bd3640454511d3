/*
 * Edits the scaling of one rate setting: either the single model in the wizard's Tag, or the entry
 * at CurrentIndex of a multi-entry model. Each time the page is selected it rebinds to that entry,
 * shows the gain/offset panel or the high/low panel according to IsGainOffset, and fills the
 * reference-unit list. When the page is left it writes the chosen reference unit back and
 * validates the visible panel on a forward move. In multi-entry mode a backward move lowers
 * CurrentIndex, so the naming page it reaches shows the earlier entry.
 */
using ActiproSoftware.Windows.Controls.Wizard;
using VelleNix.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Wizards
{
    /// <summary>
    /// Interaction logic for EngineeringUnitCreationPage.xaml
    /// </summary>
    public partial class EngineeringUnitCreationPage : WizardPage
    {
        public EngineeringUnitCreationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reruns on every selection because the current entry and the page links follow
        /// CurrentIndex; a Tag of any other type returns early, leaving the bindings and panels as
        /// they were.
        /// </summary>
        private void InitializePage()
        {
            RateSettingModel eu = null;

            // Multiple Eng Units
            if (this.Wizard.Tag is WizardEntryModel)
            {
                WizardEntryModel helper = (WizardEntryModel)this.Wizard.Tag;
                // In multi-entry mode Next always leads to the pulse naming page, whose own Next
                // returns here for the following entry.
                this.NextPage = this.Wizard.FindName(CONSTANT.WizardPage.EngineeringUnitDescLabelPulse) as WizardPage;
                // Back from a later unit returns to the previous unit's naming page.
                this.PreviousPage = helper.CurrentIndex > 0 ? this.NextPage : null;
                // Throws if CurrentIndex is outside the list; the paging code shown only moves it
                // within 0 to Count - 1.
                eu = helper.GetEntries()[helper.CurrentIndex];
            }
            // Single Eng Unit
            else if (this.Wizard.Tag is RateSettingModel)
            {
                eu = (RateSettingModel)this.Wizard.Tag;
                this.NextPage = this.Wizard.FindName(CONSTANT.WizardPage.EngineeringUnitDescLabel) as WizardPage;
            }

            if (eu == null)
                return;

            this.DataContext = eu;

            // Show UI
            if (eu.IsGainOffset)
            {
                pnlHighLow.Visibility = System.Windows.Visibility.Collapsed;
                pnlGainOffset.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                pnlGainOffset.Visibility = System.Windows.Visibility.Collapsed;
                pnlHighLow.Visibility = System.Windows.Visibility.Visible;
            }

            // Comboboxes
            Unit refUnit = eu.Unit.ReferenceUnit;
            // Clearing the source first drops the earlier visit's items and selection before the
            // new list is bound.
            comboRefUnit.ItemsSource = null;
            // Only units of the reference unit's own type are offered, so the picker can change
            // the unit but not its type.
            IEnumerable<Unit> units = Unit.GetUnitsByType(refUnit.Type);
            comboRefUnit.ItemsSource = units;

            // For a reference without a type of its own (none, or a custom unit) the picker is
            // hidden but the first item is still selected, so leaving the page writes a Unit back
            // as the reference.
            if (refUnit.Type == UnitType.None)
            {
                comboRefUnit.SelectedIndex = 0;
                pnlReferenceUnit.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                pnlReferenceUnit.Visibility = System.Windows.Visibility.Visible;
                // Matches on Base; if no listed unit shares it, nothing is selected and leaving
                // the page writes no reference unit back.
                comboRefUnit.SelectedItem = units.Where(a => a.Base == refUnit.Base).FirstOrDefault(); ;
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
                // True only when the GoToNext bit is set; a back move or any other jump counts as
                // not going next.
                bool bGoingToNext = (e.SelectionFlags & WizardSelectionFlags.GoToNext) == WizardSelectionFlags.GoToNext;

                if (this.Wizard.Tag is WizardEntryModel)
                {
                    WizardEntryModel helper = (WizardEntryModel)this.Wizard.Tag;
                    // In multi-entry mode the reference unit is stored before validation and in
                    // either direction, so it stays even when validation then cancels the move.
                    if (comboRefUnit.SelectedItem is Unit refUnit)
                    {
                        helper.GetEntries()[helper.CurrentIndex].Unit.ReferenceUnit = refUnit;
                    }

                    if (bGoingToNext)
                    {
                        // Validate Entry
                        if (!ValidateInput())
                        {
                            e.Handled = true;
                            e.Cancel = true;
                            return;
                        }
                    }
                    // The naming page moves on to the next unit; going back, the index moves to
                    // the previous unit before its naming page initialises.
                    else if (helper.CurrentIndex > 0)
                    {
                        helper.CurrentIndex--;
                    }
                }
                else if (this.Wizard.Tag is RateSettingModel)
                {
                    RateSettingModel eu = this.Wizard.Tag as RateSettingModel;

                    // Single mode validates first and stores the reference unit only on a valid
                    // forward move, then calls ApplyRateConversion; a backward move leaves the
                    // model unchanged.
                    if (bGoingToNext && !ValidateInput())
                    {
                        e.Handled = true;
                        e.Cancel = true;
                        return;
                    }

                    if (bGoingToNext && comboRefUnit.SelectedItem is Unit refUnit)
                    {
                        eu.Unit.ReferenceUnit = refUnit;
                        eu.ApplyRateConversion();
                    }
                }
            }
        }

        /// <summary>
        /// Checks only the panel that InitializePage made visible; high/low errors and a zero gain
        /// show a message, while gain or offset binding errors return false silently.
        /// </summary>
        private bool ValidateInput()
        {
            if (pnlHighLow.Visibility == System.Windows.Visibility.Visible)
            {
                if (Validation.GetHasError(txtRefUnitLow)
                    || Validation.GetHasError(txtRefUnitHigh)
                    || Validation.GetHasError(txtEngUnitLow)
                    || Validation.GetHasError(txtEngUnitHigh))
                {
                    MessageBox.Show(LORRIRIA.Properties.WizardRes.OneOrMoreValuesAreInvalid);
                    return false;
                }

                // Reads each nullable Value directly, so every box must hold a number once binding
                // validation passes; equal ends are then refused, e.g. engineering low 0 and high
                // 0.
                double validRefUnitLow = txtRefUnitLow.Value.Value;
                double validRefUnitHigh = txtRefUnitHigh.Value.Value;
                double validEngUnitLow = txtEngUnitLow.Value.Value;
                double validEngUnitHigh = txtEngUnitHigh.Value.Value;

                if ((validEngUnitHigh == validEngUnitLow) ||
                    (validRefUnitHigh == validRefUnitLow))
                {
                    MessageBox.Show(LORRIRIA.Properties.WizardRes.HighLowCannotBeTheSame);
                    return false;
                }
            }
            else
            {
                if (Validation.GetHasError(txtGain)
                    || Validation.GetHasError(txtOffset))
                {
                    return false;
                }

                // Only exactly 0 is refused; negative gains pass.
                if (txtGain.Value.Value == 0)
                {
                    MessageBox.Show(LORRIRIA.Properties.Resources.GainCannotBeZero);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Revalidates the two reference boxes and then recomputes Next from the four high/low
        /// boxes only; the gain and offset boxes play no part in re-enabling it.
        /// </summary>
        private void Input_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Manual validation needed here, since new units don't go through a full source update
            // and return valid bindings.
            txtRefUnitLow.BindingGroup.ValidateWithoutUpdate();
            txtRefUnitHigh.BindingGroup.ValidateWithoutUpdate();

            NextButtonEnabled = !(Validation.GetHasError(txtRefUnitLow)
                                 || Validation.GetHasError(txtRefUnitHigh)
                                 || Validation.GetHasError(txtEngUnitLow)
                                 || Validation.GetHasError(txtEngUnitHigh));
        }

        /// <summary>
        /// Any reported error disables Next; on this page only Input_SourceUpdated turns it back
        /// on.
        /// </summary>
        private void Input_Error(object sender, System.Windows.Controls.ValidationErrorEventArgs e)
        {
            NextButtonEnabled = false;
        }
    }
}
