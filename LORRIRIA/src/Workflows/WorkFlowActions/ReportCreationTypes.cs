using System;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    /// <summary>
    /// The report kinds a <see cref="CreateReportWorkFlowAction"/> makes (combinable).
    /// </summary>
    [Flags]
    public enum ReportCreationTypes
    {
        None = 0,
        Graph = 1,
        Grid = 2,
        Statistics = 4
    }

    /// <summary>
    /// Where a <see cref="CreateReportWorkFlowAction"/> saves its reports (combinable).
    /// </summary>
    [Flags]
    public enum ReportSaveLocations
    {
        None = 0,
        Database = 1,
        File = 2
    }
}
