/*
 * Backs the naming page for pulse-based rate settings, bound either to the single model in
 * Wizard.Tag or to the current entry of a multi-entry model. It offers a unit list that starts
 * with a custom entry, and a fixed map of pulse intervals to localized names. In multi-entry mode
 * Back and Next both lead to the creation page, and Next is enabled only while a later entry
 * exists. A forward move raises CurrentIndex, so the creation page then shows that entry.
 */
using ActiproSoftware.Windows.Controls.Wizard;
using VelleNix.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace LORRIRIA.Wizards
{
    /// <summary>
    /// Interaction logic for EngineeringUnitDescLabelPulsePage.xaml
    /// </summary>
    public partial class EngineeringUnitDescLabelPulsePage : WizardPage
    {
        #region Members

        /// <summary>
        /// Holds one display string from the resources for each of the four intervals; it is filled
        /// once per page instance, and the code shown only reads it.
        /// </summary>
        private Dictionary<PulseInterval, string> pulseIntervals = new Dictionary<PulseInterval, string>()
        {
            { PulseInterval.Second, LORRIRIA.Properties.Resources.Second },
            { PulseInterval.Minute, LORRIRIA.Properties.Resources.Minute},
            { PulseInterval.Hour, LORRIRIA.Properties.Resources.Hour },
            { PulseInterval.Day, LORRIRIA.Properties.Resources.Day }
        };

        #endregion // Members

        #region Constructors

        public EngineeringUnitDescLabelPulsePage()
        {
            InitializeComponent();

            // The list is typed as object so that a resource string and unit objects can share it;
            // the custom entry always sits at index 0.
            var units = new List<object>();
            units.Add(LORRIRIA.Properties.Resources.CustomParentheses);
            units.AddRange(VelleNix.Units.EngineeringUnit.GetCompatibleUnits(UnitType.Pulses).Cast<object>());
            this.comboDestUnit.ItemsSource = units;
        }

        #endregion // Constructors

        #region Properties

        #region Public

        public Dictionary<PulseInterval, string> PulseIntervals
        {
            get { return pulseIntervals; }
        }

        #endregion // Public

        #endregion // Properties

        #region Methods

        #region Private

        /// <summary>
        /// Reloads the page from Wizard.Tag. NextPage is set only for multiple units.
        /// </summary>
        private void InitializePage()
        {
            RateSettingModel eu = null;

            // Multiple Eng Units
            if (this.Wizard.Tag is WizardEntryModel)
            {
                WizardEntryModel helper = (WizardEntryModel)this.Wizard.Tag;
                // In multiple mode Back leads to this unit's creation page, and Next to the
                // creation page of the next unit while there is one.
                this.PreviousPage = this.Wizard.FindName(CONSTANT.WizardPage.EngineeringUnitCreation) as WizardPage;
                this.NextPage = this.PreviousPage;
                // With 3 entries Next is enabled at indexes 0 and 1 and disabled at 2, the last
                // one; single mode never sets NextButtonEnabled.
                this.NextButtonEnabled = helper.CurrentIndex < helper.GetEntries().Count - 1;
                eu = helper.GetEntries()[helper.CurrentIndex];
            }
            // Single Eng Unit
            else if (this.Wizard.Tag is RateSettingModel)
            {
                // Single mode sets neither PreviousPage nor NextPage, so the page keeps whatever
                // links it already had.
                eu = (RateSettingModel)this.Wizard.Tag;
            }

            // Assigned even when Tag matches neither type, which sets DataContext to null.
            this.DataContext = eu;
        }

        #endregion // Private

        #region Protected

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
                if (this.Wizard.Tag is WizardEntryModel)
                {
                    // Going on steps CurrentIndex up one, to the next unit to scale.
                    bool bGoingToNext = (e.SelectionFlags & WizardSelectionFlags.GoToNext) == WizardSelectionFlags.GoToNext;
                    WizardEntryModel helper = (WizardEntryModel)this.Wizard.Tag;
                    if (bGoingToNext)
                    {
                        // Guarded the same way as the Next button, so with 3 entries index 1
                        // becomes 2 but index 2 stays 2.
                        if (helper.CurrentIndex < helper.GetEntries().Count - 1)
                        {
                            int i = helper.CurrentIndex;
                            helper.CurrentIndex = i + 1;
                        }
                    }
                }
            }
        }

        #endregion // Protected

        #endregion // Methods
    }
}
