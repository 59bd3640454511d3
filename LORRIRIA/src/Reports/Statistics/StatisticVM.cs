/*
 * Wraps a Statistic for binding, and its text form shows the statistic's Name.
 */
using LORRIRIA.Reports.Statistics.StatTypes;

using ObdaLio.ViewModels;



namespace LORRIRIA.Reports.Statistics
{
    public class StatisticVM : ViewModelBase<Statistic>
    {
        public StatisticVM(Statistic item) : base(item)
        {
        }


        public override string ToString() => Item.Name;
    }
}
