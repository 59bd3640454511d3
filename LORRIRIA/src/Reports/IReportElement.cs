namespace LORRIRIA.Reports
{
    /// <summary>
    /// Something drawn on a report (a line, a marker): told when it is put on a report and when it
    /// is taken off.
    /// </summary>
    public interface IReportElement<TReport> where TReport : MTReport
    {
        TReport Report { get; }

        void OnReportAttached(TReport report);

        void OnReportDetached(TReport report);
    }
}
