using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Mono's System.Data.Entity (EF4) can't read a model, so the model files LORRIRIA embeds are
    /// loaded here by Entity Framework 6, which reads the same csdl/ssdl/msl: each must map, and the
    /// store queries made from it must run against the shipped SQLite file.
    /// </summary>
    public class EntityFrameworkMappingTests
    {
        /// <summary>
        /// Registers System.Data.SQLite as both the ADO.NET factory and the EF6 provider services.
        /// It is also its own resolver, so EF finds the factory for a SQLiteConnection.
        /// </summary>
        sealed class SQLiteConfiguration : DbConfiguration, IDbProviderFactoryResolver
        {
            public SQLiteConfiguration()
            {
                SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
                SetProviderFactoryResolver(this);
                SetProviderServices("System.Data.SQLite", (System.Data.Entity.Core.Common.DbProviderServices)
                    ((IServiceProvider)System.Data.SQLite.EF6.SQLiteProviderFactory.Instance).GetService(typeof(System.Data.Entity.Core.Common.DbProviderServices)));
            }

            /// <summary>
            /// Every connection resolves to the SQLite factory, whatever its type.
            /// </summary>
            public System.Data.Common.DbProviderFactory ResolveProviderFactory(System.Data.Common.DbConnection connection) => SQLiteFactory.Instance;
        }

        static EntityFrameworkMappingTests()
        {
            // EF takes one configuration per AppDomain, set before its first use. The static
            // constructor runs once before any test in this class.
            DbConfiguration.SetConfiguration(new SQLiteConfiguration());
        }

        /// <summary>
        /// Resources are looked up by full manifest name. A wrong name gives a null stream and
        /// XmlReader.Create throws.
        /// </summary>
        static XmlReader Resource(string name) => XmlReader.Create(typeof(LORRIRIA.Database.MTDBEntities).Assembly.GetManifestResourceStream(name));

        static MetadataWorkspace Workspace(string model, out IList<EdmSchemaError> errors)
        {
            var conceptual = new EdmItemCollection(new[] { Resource(model + ".csdl") });
            var store = new StoreItemCollection(new[] { Resource(model + ".ssdl") });
            // The mapping is checked against both the conceptual and the store collections, so
            // those two are built first.
            var mapping = new StorageMappingItemCollection(conceptual, store, new[] { Resource(model + ".msl") });
            var viewErrors = new List<EdmSchemaError>();
            // GenerateViews collects mapping errors instead of throwing, and they are handed out
            // for the caller to assert empty.
            mapping.GenerateViews(viewErrors);
            errors = viewErrors;
            return new MetadataWorkspace(() => conceptual, () => store, () => mapping);
        }

        static List<object> Query(EntityConnection connection, string entitySql)
        {
            var command = connection.CreateCommand();
            command.CommandText = entitySql;
            var values = new List<object>();
            // EntityCommand readers require SequentialAccess. Only column 0 is read, in order.
            using (var reader = command.ExecuteReader(CommandBehavior.SequentialAccess))
                while (reader.Read())
                    values.Add(reader.GetValue(0));
            return values;
        }

        static string Copy(string file)
        {
            // The shipped file is copied to a unique temp path, so it is never written and
            // parallel tests don't share it.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sqlite");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), path);
            return path;
        }

        [Theory]
        [InlineData("MTDBModel", "HCDB.sqlite")]
        [InlineData("SecureModel", "HCDB.sqlite")]
        [InlineData("AuditTrailModel", "HCLDB.sqlite")]
        public void EveryEntitySetMapsAndReadsFromTheShippedFile(string model, string file)
        {
            var workspace = Workspace(model, out var errors);
            Assert.Empty(errors);
            var container = workspace.GetItems<EntityContainer>(DataSpace.CSpace).Single();
            var path = Copy(file);
            try
            {
                using (var connection = new EntityConnection(workspace, new SQLiteConnection("Data Source=" + path)))
                {
                    connection.Open();
                    foreach (var set in container.BaseEntitySets.OfType<EntitySet>())
                        Assert.Equal(set.Name == "Properties" ? 1 : 0, Convert.ToInt32(Query(connection, $"SELECT VALUE COUNT(0) FROM {container.Name}.{set.Name} AS e").Single()));
                }
            }
            finally
            {
                // Pooled connections keep the file open, and they are released so Delete can
                // succeed.
                SQLiteConnection.ClearAllPools();
                File.Delete(path);
            }
        }

        [Fact]
        public void FolderKindsAndTheirDatasetsComeBackThroughTheMapping()
        {
            var path = Copy("HCDB.sqlite");
            try
            {
                using (var store = new SQLiteConnection("Data Source=" + path))
                {
                    store.Open();
                    // Values bind to @p0, @p1 and so on, in argument order.
                    void Insert(string sql, params object[] values)
                    {
                        var command = new SQLiteCommand(sql, store);
                        for (var i = 0; i < values.Length; i++)
                            command.Parameters.AddWithValue("@p" + i, values[i]);
                        command.ExecuteNonQuery();
                    }
                    const string folder = "INSERT INTO Directories (DirectoryID, ParentID, Name, SpecialFolder, IsReadOnly, DirectoryType) VALUES (@p0, @p1, @p2, 0, @p3, @p4)";
                    // Roots have ParentID -1. DirectoryType is the column that decides which
                    // entity type a row becomes.
                    Insert(folder, 1, -1, "DSRoot", true, "DSHiddenRoot");
                    Insert(folder, 2, 1, "Recycle Bin", true, "DSRecycleDirectory");
                    Insert(folder, 3, 1, "Site", false, "DSDirectory");
                    Insert(folder, 4, -1, "RPTRoot", true, "RPTHiddenRoot");
                    Insert("INSERT INTO Dataset_Data (DataID, Data) VALUES (@p0, @p1)", 5, new byte[] { 0x1F, 0x8B });
                    // Dataset 7 sits in directory 2 (the recycle bin) and points at data row 5.
                    Insert("INSERT INTO Datasets (DatasetID, TimeZone, Readings, DirectoryID, StartTime, EndTime, DeviceType, Serial, User_DeviceID, Last_Cal, ReadingRate, Triggers, IsRealtime, DataID) " +
                        "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13)", 7, "UTC", 3, 2, 10, 20, "Logger", "A1B2", "Freezer 3", 0, 1.5, 0, true, 5);
                }

                using (var connection = new EntityConnection(Workspace("MTDBModel", out _), new SQLiteConnection("Data Source=" + path)))
                {
                    connection.Open();
                    // The shapes DatabaseManager asks for: the bin by its type, a hidden root, the
                    // datasets in a folder, a folder's parent and a dataset's data row.
                    Assert.Equal(new object[] { "Recycle Bin" }, Query(connection, "SELECT VALUE d.Name FROM OFTYPE(MTDBEntities.Directories, MTDBModel.DSRecycleDirectory) AS d"));
                    Assert.Equal(new object[] { "RPTRoot" }, Query(connection, "SELECT VALUE d.Name FROM OFTYPE(MTDBEntities.Directories, MTDBModel.RPTHiddenRoot) AS d"));
                    // Rows 1, 2 and 3 come back as DSDirectory, so the hidden root and the bin are
                    // kinds of it. RPTRoot (4) is not.
                    Assert.Equal(3, Query(connection, "SELECT VALUE d.DirectoryID FROM OFTYPE(MTDBEntities.Directories, MTDBModel.DSDirectory) AS d").Count);
                    // Navigates from the bin to its datasets and gets back dataset 7's serial.
                    Assert.Equal(new object[] { "A1B2" }, Query(connection, "SELECT VALUE s.Serial FROM OFTYPE(MTDBEntities.Directories, MTDBModel.DSRecycleDirectory) AS d, d.Datasets AS s"));
                    Assert.Equal(new object[] { "DSRoot" }, Query(connection, "SELECT VALUE c.Parent.Name FROM MTDBEntities.Directories AS c WHERE c.DirectoryID = 3"));
                    // Data follows DataID 5 to the Dataset_Data row and returns its bytes
                    // unchanged.
                    Assert.Equal(new object[] { new byte[] { 0x1F, 0x8B } }, Query(connection, "SELECT VALUE s.Data.Data FROM MTDBEntities.Datasets AS s WHERE s.DatasetID = 7"));
                }
            }
            finally
            {
                SQLiteConnection.ClearAllPools();
                File.Delete(path);
            }
        }
    }
}
