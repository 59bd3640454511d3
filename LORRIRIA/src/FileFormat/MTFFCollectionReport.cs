using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using System;
using System.Collections.Generic;
using System.Text;

namespace LORRIRIA.FileFormat
{
    public class MTFFCollectionReport : VelleNixFileFormat
    {
        #region Fields

        private MTReportCollection _collection;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Allow creation of new MTFFCollectionReport with a mtreportCollection
        /// </summary>
        /// <param name="collection">MTReportCollection</param>
        public MTFFCollectionReport(MTReportCollection collection)
        {
            Collection = collection;
        }

        /// <summary>
        /// For use with reading mtfffile in with header
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="header"></param>
        internal MTFFCollectionReport(MTReportCollection collection, MTFFHeader header)
            : base(header)
        {
            // Used when loading, so the header read from the file is kept instead of a new one.
            Collection = collection;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the collection of reports contained within the file
        /// </summary>
        public MTReportCollection Collection
        {
            get { return _collection; }
            private set { _collection = value; }
        }

        #endregion Properties

        /// <summary>
        /// Layout is a 4-byte length from BitConverter, in machine byte order (little-endian on
        /// x86/x64), then the serialized collection. A 300-byte report starts with 2C 01 00 00.
        /// Readers must take the length first to know where the report ends.
        /// </summary>
        protected override IEnumerable<byte> GetReportBytes()
        {
            // Serialize the report collection to binary
            byte[] reportBytes = SerializerHelper.SerializeToFile(Collection);

            // Prepend the report with its total length and return
            List<byte> bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes(reportBytes.Length));
            bytes.AddRange(reportBytes);

            return bytes;
        }
    }
}
