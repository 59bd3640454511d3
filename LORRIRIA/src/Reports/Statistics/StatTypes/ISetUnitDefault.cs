using VelleNix.Units;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    /// <summary>
    /// A statistic that takes the report's unit when it is added.
    /// </summary>
    public interface ISetUnitDefault
    {
        void SetUnitDefault(Unit toSet);
    }
}
