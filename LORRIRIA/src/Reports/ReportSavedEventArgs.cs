using System;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// The report a serializer has just saved.
    /// </summary>
    public class ReportSavedEventArgs : EventArgs
    {
        public ReportSavedEventArgs(MTReport report)
        {
            Report = report;
        }

        public MTReport Report { get; private set; }
    }
}
