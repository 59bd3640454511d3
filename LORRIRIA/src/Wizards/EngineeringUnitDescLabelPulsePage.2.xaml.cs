/*
 * Wizard page that binds a rate setting for pulse-based units and supplies its choice lists. The
 * constructor fills the destination unit combo with a custom entry followed by the units
 * compatible with volume. PulseIntervals maps each PulseInterval to a localized name. On each
 * selection, the model is taken from the wizard's Tag as a direct RateSettingModel or as the
 * WizardEntryModel entry at CurrentIndex, which also picks the Back page. Leaving with Finish
 * steps that index back by one.
 */
using ActiproSoftware.Windows.Controls.Wizard;
using VelleNix.Units;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Wizards
{
    /// <summary>
    /// Interaction logic for EngineeringUnitDescLabelPulsePage.xaml
    /// </summary>
    public partial class EngineeringUnitDescLabelPulsePage : WizardPage
    {

        #region Constructor
        public EngineeringUnitDescLabelPulsePage()
        {
            this.InitializeComponent();

            // The list holds objects because it mixes a resource string with unit values; the
            // custom entry always sits at index 0.
            List<object> units = new List<object>();
            units.Add(Properties.Resources.CustomParentheses);
            // Units follow the custom entry, so each unit's position in the combo is one higher
            // than in the compatible-unit sequence.
            units.AddRange(EngineeringUnit.GetCompatibleUnits(UnitType.Volume).Cast<object>());

            this.comboDestUnit.ItemsSource = units;
        }
        #endregion

        #region Methods
        #region Public
        /// <summary>
        /// Returns the field itself, not a copy, so changes made through it alter the page's only
        /// map.
        /// </summary>
        public Dictionary<PulseInterval, string> PulseIntervals { get { return pulseIntervals; } }
        #endregion

        #region Private
        private void InitializePage()
        {
            // Starting from null means that a Tag of neither type clears DataContext.
            RateSettingModel map = null;
            if (Wizard.Tag is WizardEntryModel)
            {
                WizardEntryModel wizard = (WizardEntryModel)Wizard.Tag;

                if (wizard.CurrentIndex == 0)
                {
                    // The first entry goes back to the opening page, and later entries go back to
                    // the custom unit page.
                    PreviousPage = Wizard.FindName("Page_BeginWizard");
                }
                else
                {
                    PreviousPage = Wizard.FindName("Page_CustomUnitWizard");
                }

                // CurrentIndex must be a valid index into GetEntries().
                map = wizard.GetEntries()[wizard.CurrentIndex];
            }
            else if (Wizard.Tag is RateSettingModel)
            {
                map = (RateSettingModel)Wizard.Tag;
            }
            this.DataContext = map;
        }
        #endregion

        #region Protected
        protected override void OnSelecting(WizardSelectedPageChangeEventArgs e)
        {
            base.OnSelecting(e);
            // Repeated on every selection so that DataContext and PreviousPage track the current
            // entry.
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
                    // Only an unhandled Finish steps back; with CurrentIndex 3 it becomes 2, and 0
                    // stays 0.
                    if (finishing && wizard.CurrentIndex > 0)
                    {
                        wizard.CurrentIndex = wizard.CurrentIndex - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Keys run from Second through Day, and each name comes from localized resources.
        /// </summary>
        private Dictionary<PulseInterval, string> pulseIntervals = new Dictionary<PulseInterval, string>() {
                { PulseInterval.Second, Properties.Resources.Second },
                { PulseInterval.Minute, Properties.Resources.Minute },
                { PulseInterval.Hour, Properties.Resources.Hour },
                { PulseInterval.Day, Properties.Resources.Day }
        };
        #endregion
        #endregion
    }
}
