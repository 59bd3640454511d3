/*
 * Packs a model-info array, a configuration array and a data stream into an XML file and reads
 * them back. Each array is stored as comma-separated decimal text with its length and a one-byte
 * checksum, and the data stream goes into a single Packet. DeserializeToDataset turns the text
 * back into bytes, builds a virtual Device from the first two arrays and has it translate the
 * packet bytes into a Dataset.
 */
using VelleNix;
using VelleNix.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace LORRIRIA.Exporters
{
    [XmlRoot("VelleNix_PocketPC")]
    public class PocketPCXML
    {
        #region Fields

        public int ModelLength;
        public string ModelInfoBytes = String.Empty;
        /// <summary>
        /// Holds the low byte of the sum of the model bytes; ConfigCheck and DataStreamCheck follow
        /// the same rule.
        /// </summary>
        public int ModelCheck;

        public int ConfigLength;
        public string ConfigurationBytes = String.Empty;
        public int ConfigCheck;

        /// <summary>
        /// With the single packet written here, TotalDataLength equals DataLengthPerPack and
        /// TotalPacks is 1.
        /// </summary>
        public int TotalDataLength;
        public int DataLengthPerPack;
        public int TotalPacks;

        [XmlElement]
        public Packet[] Packets;

        public int DataStreamCheck;

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so outside code cannot create instances; they come from deserialization.
        /// </summary>
        private PocketPCXML() { }

        #endregion

        #region Methods

        #region Static

        /// <summary>
        /// Writes FileName, replacing any existing file of that name.
        /// </summary>
        public static void SerializeToXML(byte[] aryReceivedModelInfo, byte[] aryReceivedConfiguration, byte[] aryDataStream, string FileName)
        {
            var XML = new XmlSerializer(typeof(PocketPCXML));
            var obj = new PocketPCXML();

            //Model Info//

            // Create a string representation of the byte array
            string str = String.Empty;
            int checkSum = 0;
            foreach (byte Item in aryReceivedModelInfo)
            {
                // Every byte is followed by a comma, so {1,2,255} becomes "1,2,255,";
                // stringToBytes skips the empty piece after the last comma.
                str += Item.ToString() + ",";
                checkSum = checkSum + Item;
            }
            obj.ModelInfoBytes = str;
            // The sum is cut to its low byte: bytes 200 and 100 sum to 300, which is stored as
            // 300-256=44.
            obj.ModelCheck = ((byte)(checkSum));
            obj.ModelLength = aryReceivedModelInfo.Length;

            //Configuration//

            // Create a string representation of the byte array
            str = String.Empty;
            checkSum = 0;
            foreach (byte Item in aryReceivedConfiguration)
            {
                str += Item.ToString() + ",";
                checkSum = checkSum + Item;
            }
            obj.ConfigurationBytes = str;
            obj.ConfigCheck = ((byte)(checkSum));
            obj.ConfigLength = aryReceivedConfiguration.Length;

            // Data Stream //
            int totalChecksum = 0;
            {
                var Pack = new Packet();

                // Create a string representation of the array
                var stringBuilder = new StringBuilder(aryDataStream.Length * 4);
                // A capacity of 4 characters per byte covers up to three digits plus the comma.
                foreach (byte Item in aryDataStream)
                {
                    stringBuilder.Append(Item.ToString() + ",");
                    totalChecksum = totalChecksum + Item;
                }

                Pack.PackNumber = 1;
                Pack.PackData = stringBuilder.ToString();
                // Same low-byte rule as above, applied over the whole data stream.
                Pack.PackDataCheck = (byte)(totalChecksum);

                obj.TotalDataLength = aryDataStream.Length;
                obj.DataLengthPerPack = aryDataStream.Length;
                obj.TotalPacks = 1; // Current protocol is to send everything in one packet.

                obj.Packets = new Packet[] { Pack };

                // Stores the packet checksum on the PC side of things.
                obj.DataStreamCheck = Pack.PackDataCheck;

                var ns = new XmlSerializerNamespaces();
                // An empty prefix and namespace stop XmlSerializer from writing the default xsi
                // and xsd declarations on the root element.
                ns.Add(string.Empty, string.Empty);
                using (var writer = new System.IO.StreamWriter(FileName))
                {
                    XML.Serialize(writer, obj, ns);
                }
            }
        }
        public static PocketPCXML Deserialize(string filename)
        {
            var xmlObj = new XmlSerializer(typeof(PocketPCXML));
            using (var reader = new System.IO.StreamReader(filename))
            {
                var obj = xmlObj.Deserialize(reader) as PocketPCXML;
                return obj;
            }
        }

        public static Dataset DeserializeToDataset(string filename)
        {
            var obj = Deserialize(filename);

            var device = Device.CreateVirtualDevice(stringToBytes(obj.ModelInfoBytes), stringToBytes(obj.ConfigurationBytes));
            // Bytes from all packets are joined in array order before translation.
            var dataset = device.TranslateDataToReading(obj.Packets.SelectMany(a => stringToBytes(a.PackData)).ToArray(), false, null);

            dataset = new Dataset(dataset.Device, dataset.ReadingRate, dataset.Readings.ToList(), false);
            return dataset;
        }

        private static byte[] stringToBytes(string inStr)
        {
            List<byte> bytes;
            string[] tmpStr = inStr.Split(',');
            var stringBytes = new List<byte>(tmpStr.Length);
            bytes = stringBytes;
            foreach (string value in tmpStr)
            {
                // Empty pieces, such as the one after the trailing comma or from an empty string,
                // are skipped; a non-numeric piece or one above 255 makes Byte.Parse throw.
                if (!String.IsNullOrEmpty(value))
                {
                    bytes.Add(Byte.Parse(value));
                }
            }

            return bytes.ToArray();
        }

        #endregion Static

        #endregion
    }
}
