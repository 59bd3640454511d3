using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using LORRIRIA.Exporters;
using VelleNix;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Files and exports: the PocketPC XML file (a logger's model, configuration and data bytes) written and read back.
    /// </summary>
    public class FileExportTests
    {
        [Fact]
        public void ADroppedReportFileIsKnownByItsExtensionInAnyCase()
        {
            // The extension is matched in any case.
            Assert.True(FileFormat.FileAssociation.IsMTFF("Freezer" + FileFormat.VelleNixFileFormat.Extension));
            Assert.True(FileFormat.FileAssociation.IsMTFF("FREEZER" + FileFormat.VelleNixFileFormat.Extension.ToUpperInvariant()));
            Assert.False(FileFormat.FileAssociation.IsMTFF("Freezer.csv"));
        }

        [Fact]
        public void APocketPcFileKeepsTheLoggersBytesWithTheirChecksAndGivesBackItsLogger()
        {
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.Temp101A);
            logger.SerialNumber = "P0001234";
            byte[] model = logger.ModelInfo;
            byte[] configuration = logger.Configuration;
            byte[] data = { 200, 100, 7 };
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                PocketPCXML.SerializeToXML(model, configuration, data, path);
                Assert.StartsWith("<?xml", File.ReadAllText(path));

                PocketPCXML file = PocketPCXML.Deserialize(path);
                Assert.Equal(model.Length, file.ModelLength);
                // ModelCheck is the sum of the model bytes, keeping only the low byte.
                Assert.Equal(model.Sum(b => (int)b) & 0xFF, file.ModelCheck);
                Assert.Equal(configuration.Length, file.ConfigLength);
                // Each data byte is written in decimal followed by a comma, the last one included.
                Assert.Equal("200,100,7,", file.Packets.Single().PackData);
                // 200 + 100 + 7 = 307, and its low byte is 307 & 0xFF = 51.
                Assert.Equal(307 & 0xFF, file.DataStreamCheck);
                Assert.Equal(3, file.TotalDataLength);

                Dataset dataset = PocketPCXML.DeserializeToDataset(path);
                Assert.Equal(logger.GetType(), dataset.Device.GetType());
                Assert.Equal(logger.SerialNumber, dataset.Device.SerialNumber);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// An MTB logger file is read only when its header starts with MTT8, passes its CRC-16/Modbus and is of
        /// a known version (0 to 2).
        /// </summary>
        [Fact]
        public void AnMtbFileIsRefusedForAWrongIdABadCrcOrAnUnknownVersion()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mtb");
            try
            {
                // The last two bytes are left zero to hold the CRC worked out below.
                var header = new byte[] { (byte)'M', (byte)'T', (byte)'T', (byte)'8', 10, 0, 3, 0, 0, 0 };
                // CRC-16/Modbus: start at 0xFFFF, reflected polynomial 0xA001, over every byte but
                // the two CRC bytes.
                ushort crc = 0xFFFF;
                for (int i = 0; i < header.Length - 2; i++)
                {
                    crc ^= header[i];
                    for (int bit = 0; bit < 8; bit++)
                    {
                        crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                    }
                }
                // The CRC is stored low byte first.
                header[8] = (byte)crc;
                header[9] = (byte)(crc >> 8);

                File.WriteAllBytes(path, header);
                // With ID and CRC right, the refusal is the version error, and no dataset is
                // handed out.
                Assert.False(Mtb.TryGetDataset(path, out Dataset dataset));
                Assert.Null(dataset);
                Assert.Equal(LORRIRIA.Properties.Resources.UnsupportedExcelVersionTitle, Mtb.LastError);

                // Flipping one bit of the stored CRC makes the check fail, which gives the format
                // error.
                header[9] ^= 1;
                File.WriteAllBytes(path, header);
                Assert.False(Mtb.TryGetDataset(path, out dataset));
                Assert.Equal(LORRIRIA.Properties.ExceptionsRes.UnrecognizedFileFormat, Mtb.LastError);

                // A wrong ID in a short file gives the same format error. The return value is not
                // checked here.
                File.WriteAllBytes(path, new byte[] { (byte)'M', (byte)'T', (byte)'T', (byte)'9', 10, 0 });
                Mtb.TryGetDataset(path, out dataset);
                Assert.Equal(LORRIRIA.Properties.ExceptionsRes.UnrecognizedFileFormat, Mtb.LastError);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// A saved logger (any Device subclass, through the selector's Device fallback) is stored as its model
        /// and configuration bytes and comes back as a logger of the same kind and serial.
        /// </summary>
        [Fact]
        public void ASavedLoggerComesBackFromItsStoredBytes()
        {
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.Temp101A);
            logger.SerialNumber = "P0004321";
            var selector = new DeviceSurrogateSelector();
            // The surrogate is registered for Device only. The selector's fallback makes the
            // Temp101A subclass use it too.
            selector.AddSurrogate(typeof(Device), new StreamingContext(StreamingContextStates.All), new DeviceSerializationSurrogate());
            var formatter = new BinaryFormatter { SurrogateSelector = selector };

            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, logger);
                stream.Position = 0;
                var restored = (Device)formatter.Deserialize(stream);

                // A new instance is rebuilt from the stored bytes, not the same object returned.
                Assert.NotSame(logger, restored);
                Assert.Equal(logger.GetType(), restored.GetType());
                Assert.Equal(logger.SerialNumber, restored.SerialNumber);
                Assert.Equal(logger.Configuration, restored.Configuration);
            }
        }
    }
}
