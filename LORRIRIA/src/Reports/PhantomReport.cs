using System;
using System.Runtime.Serialization;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// The header of a report collection: a report with no content of its own that carries the
    /// collection's title, signature and lock, stored beside the collection's reports.
    /// </summary>
    [Serializable]
    public class PhantomReport : MTReport
    {
        public PhantomReport(string title)
        {
            Title = title;
        }

        protected PhantomReport(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        public override ReportType Type => ReportType.CollectionHeader;

        public override object Content => null;
    }
}
