/*
 * Carries one grid print setting: whether the alarms column is shown.
 */
namespace LORRIRIA.Reports.PrintTemplates
{
    public class GridPrintInfo
    {
        public bool IsAlarmsColumnVisible { get; set; }
    }
}
