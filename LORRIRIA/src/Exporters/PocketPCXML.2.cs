/*
 * Writes raw model-info, configuration and data-stream bytes to XML and reads them back. Each
 * block is stored as comma-separated decimal text with its length and an 8-bit checksum, the low 8
 * bits of the byte sum. The data stream is always written as one packet. On reading, the packet
 * texts are parsed back to bytes and joined, and a virtual device built from the model and
 * configuration bytes translates them into readings.
 */
using VelleNix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace LORRIRIA.Exporters
{
    [XmlRoot("VelleNix_PocketPC")]
    public class PocketPCXML
    {
        /// <summary>
        /// Each byte appears in decimal followed by a comma, so the bytes {1, 2} are stored as
        /// "1,2,".
        /// </summary>
        public String ModelInfoBytes = string.Empty;
        public int ModelLength;
        public int ModelCheck;
        public String ConfigurationBytes = string.Empty;
        public int ConfigLength;
        public int ConfigCheck;
        public int TotalDataLength;
        public int DataLengthPerPack;
        public int TotalPacks;

        [XmlElement]
        public Packet[] Packets;
        public int DataStreamCheck;

        /// <summary>
        /// No outside code can construct an instance, so instances come only from SerializeToXML or
        /// Deserialize.
        /// </summary>
        private PocketPCXML() { }

        /// <summary>
        /// The MTVelleNix converter tool writes a XML file
        /// </summary>
        /// <param name="aryReceivedModelInfo">The raw data model device</param>
        /// <param name="aryReceivedConfiguration">The raw data configurationInfo</param>
        /// <param name="aryDataStream">The raw data stream</param>
        /// <param name="FileName">The XML file destination</param>
        public static void SerializeToXML(byte[] aryReceivedModelInfo, byte[] aryReceivedConfiguration, byte[] aryDataStream, String FileName)
        {
            // Create serializer
            XmlSerializer serializer = new XmlSerializer(typeof(PocketPCXML));

            // Create an instance of the class that we wish to write
            PocketPCXML outFile = new PocketPCXML();
            String bytesText = string.Empty;
            int byteSum = 0;
            // Filling in properties
            foreach (byte ui in aryReceivedModelInfo)
            {
                bytesText += ui.ToString() + ",";
                byteSum += ui;
            }
            outFile.ModelInfoBytes = bytesText;
            // Masking keeps only the low byte of the sum: the bytes 200 and 100 sum to 300, and
            // 300 & 0xFF gives 44.
            outFile.ModelCheck = byteSum & 0xFF;
            outFile.ModelLength = aryReceivedModelInfo.Length;

            bytesText = string.Empty;
            byteSum = 0;
            foreach (byte c in aryReceivedConfiguration)
            {
                bytesText += c.ToString() + ",";
                byteSum += c;
            }
            outFile.ConfigurationBytes = bytesText;
            outFile.ConfigCheck = byteSum & 0xFF;
            outFile.ConfigLength = aryReceivedConfiguration.Length;

            byteSum = 0;
            // Four characters per byte covers the longest entry, three digits plus a comma.
            StringBuilder dataString = new StringBuilder(aryDataStream.Length * 4);
            foreach (byte b in aryDataStream)
            {
                dataString.Append(b.ToString() + ",");
                byteSum += b;
            }

            // The whole stream goes into a single packet numbered 1, so the per-pack length equals
            // the total length and the stream check equals the packet check.
            Packet packet = new Packet();
            packet.PackNumber = 1;
            packet.PackData = dataString.ToString();
            packet.PackDataCheck = byteSum & 0xFF;

            outFile.TotalDataLength = aryDataStream.Length;
            outFile.DataLengthPerPack = aryDataStream.Length;
            outFile.TotalPacks = 1;
            outFile.Packets = new Packet[] { packet };
            outFile.DataStreamCheck = packet.PackDataCheck;

            // Mapping the empty prefix to the empty namespace makes the serializer omit its
            // default xsi and xsd namespace declarations on the root element.
            var ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            // Write Data to file
            using (StreamWriter writer = new StreamWriter(FileName))
            {
                serializer.Serialize(writer, outFile, ns);
            }
        }

        public static PocketPCXML Deserialize(string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(PocketPCXML));
            using (StreamReader reader = new StreamReader(filename))
            {
                return serializer.Deserialize(reader) as PocketPCXML;
            }
        }

        public static Dataset DeserializeToDataset(string filename)
        {
            PocketPCXML file = Deserialize(filename);

            byte[] modelInfoBytes = stringToBytes(file.ModelInfoBytes);
            byte[] configurationBytes = stringToBytes(file.ConfigurationBytes);

            // Packet texts are parsed and joined in array order to rebuild one contiguous data
            // stream.
            var dataBytes = file.Packets.SelectMany(s => stringToBytes(s.PackData)).ToArray();

            Device device = Device.CreateVirtualDevice(modelInfoBytes, configurationBytes);

            var dataSet = device.TranslateDataToReading(dataBytes, false);
            return new Dataset(dataSet.Device, dataSet.ReadingRate, dataSet.Readings.ToList());
        }

        private static Boolean ValidateBytes(byte[] bytes, byte check, int length)
        {
            if (bytes.Length != length)
                return false;

            if ((byte)bytes.Cast<int>().Sum() != check)
                return false;

            return true;
        }

        /// <summary>
        /// Empty pieces are skipped, so the trailing comma added when writing produces no extra
        /// byte: "1,2," becomes {1, 2}, and an empty string gives an empty array. Byte.Parse throws
        /// on any piece that is not a number from 0 to 255.
        /// </summary>
        private static byte[] stringToBytes(string inStr)
        {
            var outBytes = inStr.Split(',');
            List<byte> retVal = new List<byte>(outBytes.Length);

            foreach (var outByte in outBytes)
            {
                if (!string.IsNullOrEmpty(outByte))
                    retVal.Add(Byte.Parse(outByte));
            }

            return retVal.ToArray();
        }
    }
}
