/*
 * Holds one settable flag, IsAlarmsColumnVisible, for grid printing.
 */
namespace LORRIRIA.Reports.PrintTemplates
{
    public class GridPrintInfo
    {
        public bool IsAlarmsColumnVisible { get; set; }
    }
}
