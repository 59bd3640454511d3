/*
 * Stores model-info, configuration and data-stream bytes as an XML file and turns such a file back
 * into a Dataset. Each byte array is written as decimal text with a comma after every byte,
 * alongside its length and an 8-bit additive checksum, and the data stream always goes into a
 * single packet. Reading parses the packet text back into bytes, builds a virtual device from the
 * model info and configuration, and lets that device translate the data into readings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using VelleNix;

namespace LORRIRIA.Exporters
{
    [XmlRoot("VelleNix_PocketPC")]
    public class PocketPCXML
    {
        /// <summary>
        /// Comma-terminated decimal bytes: {1, 200} is stored as "1,200,".
        /// </summary>
        public string ModelInfoBytes = string.Empty;
        public int ModelLength;
        public int ModelCheck;
        public string ConfigurationBytes = string.Empty;
        public int ConfigLength;
        public int ConfigCheck;
        public int TotalDataLength;
        public int DataLengthPerPack;
        public int TotalPacks;
        [XmlElement]
        public Packet[] Packets = null;
        public int DataStreamCheck;

        private PocketPCXML()
        {
        }

        public static void SerializeToXML(byte[] aryReceivedModelInfo, byte[] aryReceivedConfiguration, byte[] aryDataStream, string FileName)
        {
            XmlSerializer oSerializer = new XmlSerializer(typeof(PocketPCXML));
            PocketPCXML oVDI = new PocketPCXML();

            string strbytes = string.Empty;
            int byteCheck = 0;

            //Model Info
            foreach (byte b in aryReceivedModelInfo)
            {
                strbytes += b.ToString() + ",";
                byteCheck += b;
            }
            oVDI.ModelInfoBytes = strbytes;
            // The checksum is the byte sum cut to its low 8 bits: {200, 100} sums to 300, and 300
            // & 0xff gives 44.
            oVDI.ModelCheck = byteCheck & 0xff;
            oVDI.ModelLength = aryReceivedModelInfo.Length;

            //Configuration
            strbytes = string.Empty;
            byteCheck = 0;
            foreach (byte b in aryReceivedConfiguration)
            {
                strbytes += b.ToString() + ",";
                byteCheck += b;
            }
            oVDI.ConfigurationBytes = strbytes;
            oVDI.ConfigCheck = byteCheck & 0xff;
            oVDI.ConfigLength = aryReceivedConfiguration.Length;

            //Data Stream
            byteCheck = 0;

            Packet Packets = new Packet();
            // The capacity allows up to three digits plus a comma for each byte.
            var sb = new StringBuilder(aryDataStream.Length * 4);
            foreach (byte b in aryDataStream)
            {
                sb.Append(b.ToString() + ",");
                byteCheck += b;
            }
            Packets.PackNumber = 1;
            Packets.PackData = sb.ToString();
            Packets.PackDataCheck = byteCheck & 0xff;

            oVDI.TotalDataLength = aryDataStream.Length;
            // One packet holds everything, so the per-pack length equals the total length and the
            // stream checksum equals that packet's checksum.
            oVDI.DataLengthPerPack = aryDataStream.Length;
            oVDI.TotalPacks = 1;
            oVDI.Packets = new Packet[] { Packets };

            oVDI.DataStreamCheck = Packets.PackDataCheck;

            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping an empty prefix to an empty namespace stops the serializer from adding the
            // default xsi and xsd declarations to the root element.
            ns.Add("", "");
            using (var writer = new StreamWriter(FileName))
            {
                oSerializer.Serialize(writer, oVDI, ns);
            }
        }

        public static PocketPCXML Deserialize(string filename)
        {
            var oDeSerializer = new XmlSerializer(typeof(PocketPCXML));

            using (var reader = new StreamReader(filename))
            {
                return (oDeSerializer.Deserialize(reader) as PocketPCXML);
            }
        }

        public static Dataset DeserializeToDataset(string filename)
        {
            var importedPocketPCXML = Deserialize(filename);

            var modelInfo = stringToBytes(importedPocketPCXML.ModelInfoBytes);
            var configuration = stringToBytes(importedPocketPCXML.ConfigurationBytes);
            var data = importedPocketPCXML.Packets.SelectMany(a => stringToBytes(a.PackData)).ToArray();

            var tempDevice
                = Device.CreateVirtualDevice(stringToBytes(importedPocketPCXML.ModelInfoBytes), stringToBytes(importedPocketPCXML.ConfigurationBytes));

            // Packet data are joined in array order, not sorted by PackNumber.
            var dataset
                = tempDevice.TranslateDataToReading(importedPocketPCXML.Packets.SelectMany(a => stringToBytes(a.PackData)).ToArray(), false, null);
            // Builds a new dataset from the translated one's device, reading rate and a list copy
            // of its readings.
            dataset = new Dataset(dataset.Device, dataset.ReadingRate, dataset.Readings.ToList(), false);

            return dataset;
        }

        private static bool ValidateBytes(byte[] bytes, byte check, int length)
        {
            if (bytes.Length != length)
                return false;
            // Sum gives an int and the byte cast keeps its low 8 bits, matching the & 0xff used
            // when writing: bytes {200, 100} pass only with check 44.
            if ((byte)bytes.Sum(b => b) != check)
                return false;
            return true;
        }

        private static byte[] stringToBytes(string inStr)
        {
            List<byte> bytes;
            string[] strBytes = inStr.Split(',');
            bytes = new List<byte>(strBytes.Length);
            foreach (string s in strBytes)
            {
                // The trailing comma leaves an empty last piece, which is skipped, so "1,200,"
                // gives {1, 200}; any other non-numeric piece or a value above 255 makes
                // byte.Parse throw.
                if (!string.IsNullOrEmpty(s))
                    bytes.Add(byte.Parse(s));
            }

            return bytes.ToArray();
        }
    }
}
