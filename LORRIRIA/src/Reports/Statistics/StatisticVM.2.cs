using ObdaLio.ViewModels;
using LORRIRIA.Reports.Statistics.StatTypes;

namespace LORRIRIA.Reports.Statistics
{
    /// <summary>
    /// Wraps a statistic for list display, so ToString returns the statistic's own name.
    /// </summary>
    public class StatisticVM : ViewModelBase<Statistic>
    {
        public override string ToString()
        {
            return Item.Name;
        }
    }
}
