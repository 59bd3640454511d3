/*
 * Wraps a single report for the file format. Saving stores it in a ByteBinSerializerHelper,
 * serializes that helper and prefixes the byte length; loading takes the report back from the
 * deserialized helper.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;

namespace LORRIRIA.FileFormat
{
    public class MTFFReport : VelleNixFileFormat
    {
        private MTReport _report;

        /// <summary>
        /// A null preview makes Save write a zero preview length.
        /// </summary>
        public MTFFReport(MTReport report)
            : base((BitmapImage)null)
        {
            Report = report;
        }

        internal MTFFReport(ByteBinSerializerHelper helper, MTFFHeader header)
            : base(header)
        {
            // Reads the report from key 0 of the helper that Load deserialized.
            Report = helper.FetchReportByKey(0);
        }

        public MTReport Report
        {
            get { return _report; }
            private set { _report = value; }
        }

        protected override IEnumerable<byte> GetReportBytes()
        {
            ByteBinSerializerHelper helper = new ByteBinSerializerHelper();
            helper.StoreObject((IReportModifications)Report);
            byte[] bytes = SerializerHelper.SerializeToFile(helper);

            List<byte> result = new List<byte>();
            // Load reads this 4-byte length prefix back to size the report bytes.
            result.AddRange(BitConverter.GetBytes(bytes.Length));
            result.AddRange(bytes);
            return result;
        }
    }
}
