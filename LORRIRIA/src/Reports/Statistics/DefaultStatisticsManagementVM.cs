/*
 * Provides the dialog model for editing the default statistics list. The constructor fills Items
 * from a deep copy of Preferences.DefaultStatistics, wrapping each entry in a StatisticVM. It also
 * collects a distinct list of units from the preference unit groups and selects the first item, or
 * null when the list is empty. New entries are clones of the chosen template, and every add or
 * remove is written to the audit trail after the base class has handled it.
 */
using System.Collections.ObjectModel;
using System.Linq;

using MTCommon.Extensions;
using LORRIRIA.Reports.Statistics.StatTypes;
using LORRIRIA.Security;

using VelleNix.Units;

namespace LORRIRIA.Reports.Statistics
{
    public class DefaultStatisticsManagementVM : ItemManagementVM<Statistic>
    {
        #region Properties

        public override string DialogTitle { get { return Properties.OptionsRes.DefaultStatistics; } }
        public override string ItemListHeaderText { get { return Properties.StatisticsRes.CurrentStatistics; } }
        public override string PropertiesHeaderText { get { return Properties.Resources.Options; } }
        public override string SelectionDialogTitle { get { return Properties.Resources.AddStatistic; } }
        public override string NoneAddedText { get { return Properties.StatisticsRes.NoStatisticsAdded; } }
        public override string NoneSelectedText { get { return Properties.StatisticsRes.NoStatisticSelected; } }

        public ObservableCollection<Unit> Units { get; private set; }

        #endregion // Properties /

        #region Constructors

        public DefaultStatisticsManagementVM()
            : base("Item.Name", true)
        {
            // The deep copy lets edits in the dialog change copies and not the live preference
            // objects.
            var baseDefaults = Preferences.DefaultStatistics.DeepCopy();
            // Flattens the Unit subitems of every unit group into a single list, and Distinct
            // drops any unit that appears in more than one group.
            this.Units = new ObservableCollection<Unit>((from a in Preferences.Units
                                                         from b in a.Subitems.OfType<Unit>()
                                                         select b).Distinct());

            foreach (var stat in baseDefaults)
            {
                var vm = GetItemVM(stat);
                Items.Add(vm);
            }

            this.SelectedItem = Items.FirstOrDefault();
        }

        protected override Statistic CreateNewItem(Statistic selectedItem)
        {
            // Cloning gives each added statistic its own instance, so the template chosen in the
            // selection dialog is not shared.
            return selectedItem.Clone() as Statistic;
        }

        protected override ObdaLio.ViewModels.ViewModelBase<Statistic> GetItemVM(Statistic item)
        {
            return new StatisticVM(item);
        }

        #endregion // Constructors /

        protected override void ProcessAddItem(Statistic item)
        {
            base.ProcessAddItem(item);
            // The audit entry is written after the base add, and it records the statistic's name.
            Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.DefaultStatisticAddedFormat, item.Name));
        }

        protected override void ProcessRemoveItem(Statistic item)
        {
            base.ProcessRemoveItem(item);
            Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.DefaultStatisticRemovedFormat, item.Name));
        }
    }
}
