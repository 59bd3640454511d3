using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using LORRIRIA.Helper_Classes;
using MTCommon.Extensions;
using VelleNix;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// A real-time batch is stored as DatabaseManager.ImportRealTimeReadings stores it (each reading
    /// serialized by SerializerHelper into a RealTimePoint of the dataset, keyed by its time) and read
    /// back as GetDatasetByID reads it, through the MTDBModel mapping by Entity Framework 6 over the
    /// shipped SQLite file (DatabaseManager's EF4 contexts and Preferences can't start on Mono).
    /// </summary>
    public class RealtimeStorageTests
    {
        /// <summary>
        /// Runs that class's static constructor before any test here, whichever class runs first.
        /// </summary>
        static RealtimeStorageTests()
        {
            // The SQLite provider Entity Framework 6 is given once for the test run.
            RuntimeHelpers.RunClassConstructor(typeof(EntityFrameworkMappingTests).TypeHandle);
        }

        /// <summary>
        /// The mapping files are read from the assembly holding MTDBEntities, under the names the
        /// program's metadata string uses.
        /// </summary>
        static XmlReader Resource(string name) => XmlReader.Create(typeof(LORRIRIA.Database.MTDBEntities).Assembly.GetManifestResourceStream(name));

        [Fact]
        public void TheReadingsOfARealTimeBatchAreStoredWithTheirDatasetAndReadBack()
        {
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.Temp101A);
            var batch = new List<Device.ReadingValue>();
            for (int i = 0; i < 2; i++)
            {
                // Each reading gets its own bytes: reading 0 starts at 0x40 and reading 1 at 0x50,
                // so their values differ.
                Device.ReadingValue reading = logger.TranslateRealTimeReading(Enumerable.Range(0, logger.ReadingByteLength).Select(b => (byte)(0x40 + 16 * i + b)).ToArray());
                // One second apart in UTC, so ordering by time keeps the batch order.
                reading.TimeStamp = new DateTime(2026, 5, 6, 7, 8, i, DateTimeKind.Utc);
                batch.Add(reading);
            }
            // Only the second reading's first channel has an annotation, so it is read back at
            // that place only.
            batch[1].ChannelValues[0].Annotation = "door open";

            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sqlite");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HCDB.sqlite"), path);
            try
            {
                using (var store = new SQLiteConnection("Data Source=" + path))
                {
                    store.Open();
                    // Values are bound as @p0, @p1 and on, in the order given.
                    void Insert(string sql, params object[] values)
                    {
                        var command = new SQLiteCommand(sql, store);
                        for (var i = 0; i < values.Length; i++)
                            command.Parameters.AddWithValue("@p" + i, values[i]);
                        command.ExecuteNonQuery();
                    }
                    Insert("INSERT INTO Directories (DirectoryID, ParentID, Name, SpecialFolder, IsReadOnly, DirectoryType) VALUES (@p0, @p1, @p2, 0, @p3, @p4)", 3, -1, "Site", false, "DSDirectory");
                    Insert("INSERT INTO Dataset_Data (DataID, Data) VALUES (@p0, @p1)", 5, new byte[] { 0x1F, 0x8B });
                    Insert("INSERT INTO Datasets (DatasetID, TimeZone, Readings, DirectoryID, StartTime, EndTime, DeviceType, Serial, User_DeviceID, Last_Cal, ReadingRate, Triggers, IsRealtime, DataID) " +
                        "VALUES (@p0, @p1, 0, @p2, 0, 0, @p3, @p4, @p5, 0, 1, 0, 1, @p6)", 7, "UTC", 3, "Logger", "A1B2", "Freezer 3", 5);
                    foreach (var reading in batch)
                        Insert("INSERT INTO RealTimePoints (DatasetID, PointID, Data) VALUES (@p0, @p1, @p2)", 7, reading.TimeStamp.ToUTCBinary(), SerializerHelper.SerializeToDB(reading));
                }

                // The model is read from the mapping files by hand rather than through a context.
                var conceptual = new EdmItemCollection(new[] { Resource("MTDBModel.csdl") });
                var storeModel = new StoreItemCollection(new[] { Resource("MTDBModel.ssdl") });
                var mapping = new StorageMappingItemCollection(conceptual, storeModel, new[] { Resource("MTDBModel.msl") });
                var read = new Dataset(logger, logger.ReadingRate, true);
                using (var connection = new EntityConnection(new MetadataWorkspace(() => conceptual, () => storeModel, () => mapping), new SQLiteConnection("Data Source=" + path)))
                {
                    connection.Open();
                    var command = connection.CreateCommand();
                    // The navigation goes from dataset 7 to its points; ordering by PointID
                    // returns them in time order.
                    command.CommandText = "SELECT VALUE p.Data FROM MTDBEntities.Datasets AS s, s.RealTimePoints AS p WHERE s.DatasetID = 7 ORDER BY p.PointID";
                    // With sequential access columns must be read in order; only the one column is
                    // read.
                    using (var reader = command.ExecuteReader(CommandBehavior.SequentialAccess))
                        while (reader.Read())
                            read.AddReading((Device.ReadingValue)SerializerHelper.DeserializeFromDB((byte[])reader.GetValue(0)));
                }

                // Read-back times are converted to UTC, so the check doesn't depend on the kind
                // deserialization gives them.
                Assert.Equal(batch.Select(r => r.TimeStamp), read.Readings.Select(r => r.TimeStamp.ToUniversalTime()));
                Assert.Equal(batch.SelectMany(r => r.ChannelValues.Select(c => c.Value)), read.Readings.SelectMany(r => r.ChannelValues.Select(c => c.Value)));
                Assert.Equal("door open", read.Readings[1].ChannelValues[0].Annotation);
            }
            finally
            {
                SQLiteConnection.ClearAllPools();
                File.Delete(path);
            }
        }
    }
}
