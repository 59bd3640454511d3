/*
 * Packages an MTReportCollection as a VelleNix file whose report section holds the collection's
 * serialized bytes preceded by their length. The internal constructor hands an existing header to
 * the base class, while the public one uses the base class's parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LORRIRIA.Reports;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA.FileFormat
{
    public class MTFFCollectionReport : VelleNixFileFormat
    {
        public MTFFCollectionReport(MTReportCollection collection)
        {
            Collection = collection;
        }

        internal MTFFCollectionReport(MTReportCollection collection, MTFFHeader header)
            : base(header)
        {
            Collection = collection;
        }

        public MTReportCollection Collection { get; private set; }

        protected override IEnumerable<byte> GetReportBytes()
        {
            byte[] bin = SerializerHelper.SerializeToFile(Collection);

            List<byte> retVal = new List<byte>();
            // BitConverter writes the length as four bytes in the machine's byte order,
            // little-endian on common hardware, so a length of 300 becomes 2C 01 00 00.
            retVal.AddRange(BitConverter.GetBytes(bin.Length));
            retVal.AddRange(bin);
            
            return retVal;
        }
    }
}
