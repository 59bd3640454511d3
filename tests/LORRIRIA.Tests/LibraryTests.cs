using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using LORRIRIA.Helper_Classes;
using Microsoft.CSharp;
using Xunit;

namespace LORRIRIA.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// The program's MT database context, run by Mono's System.Data.Entity (EF4). Mono's build of it
        /// carries none of its schema files, which EF6 holds under the same names; and EF4 reads its entity
        /// classes from their whole assembly, which for LORRIRIA holds WPF types Mono can't load, so the
        /// model's own source files are built here into an assembly of their own.
        /// </summary>
        static readonly Assembly Model;

        static LibraryTests()
        {
            // Requests for EF4's schema resources are answered from EF6's assembly, which holds
            // files of the same names.
            AppDomain.CurrentDomain.ResourceResolve += (sender, e) => e.Name.StartsWith("System.Data.Resources.") ? typeof(System.Data.Entity.DbContext).Assembly : null;
            // The provider the program registers in its App.config.
            DbProviderFactories.GetFactoryClasses();
            // GetFactoryClasses is called first, so the private provider table is filled before a
            // row is added to it by reflection.
            var providers = (DataTable)typeof(DbProviderFactories).GetField("_providerTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            providers.Rows.Add("SQLite Data Provider", "", "System.Data.SQLite", "System.Data.SQLite.Linq.SQLiteProviderFactory, System.Data.SQLite.Linq");

            // Two levels up from this source file's folder is the repository root, where the
            // model's source files are found.
            var root = Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "..");
            var files = new[]
            {
                "LORRIRIA/src/Database/MTDBModel.Designer.cs", "LORRIRIA/src/Database/Directory.2.cs", "LORRIRIA/src/Database/LORRIRIA_CassDB_Model.cs",
                "LORRIRIA/src/Database/MTDBEntity.Design.cs", "LORRIRIA/src/Database/Dataset.Designer.cs", "LORRIRIA/src/Database/Reports.Designer.cs",
                "LORRIRIA/src/Database/Channel.cs", "LORRIRIA/src/Database/Annotation.cs",
            }.Select(f => Path.Combine(root, f)).ToArray();
            var references = new[] { "System.dll", "System.Core.dll", "System.Data.dll", "System.Data.Entity.dll", "System.Runtime.Serialization.dll", "System.Xml.dll" };
            // Only framework assemblies are referenced, so the listed model files can use nothing
            // else from LORRIRIA.
            var built = new CSharpCodeProvider().CompileAssemblyFromFile(new CompilerParameters(references) { GenerateInMemory = true }, files);
            // The compiler errors become the failure message, so a model file that no longer
            // compiles alone shows why.
            Assert.False(built.Errors.HasErrors, string.Join("\n", built.Errors.Cast<CompilerError>()));
            Model = built.CompiledAssembly;
        }

        /// <summary>
        /// The compiler fills the path of this source file in at the call site.
        /// </summary>
        static string SourceFile([CallerFilePath] string path = null) => path;

        [Fact]
        public void DatasetsChannelsAndDataComeThroughItsNavigationPropertiesAndGoWithIt()
        {
            // The test works on its own copy of the shipped database, so the shipped file stays
            // unchanged and tests don't share a file.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sqlite");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HCDB.sqlite"), path);
            try
            {
                using (var store = new SQLiteConnection("Data Source=" + path))
                {
                    store.Open();
                    // The rows are linked by key: dataset 7 is in directory 1 and owns data 5, and
                    // both channels and the view state point to dataset 7.
                    foreach (var sql in new[]
                    {
                        "INSERT INTO Directories (DirectoryID, ParentID, Name, SpecialFolder, IsReadOnly, DirectoryType) VALUES (1, -1, 'DSRoot', 0, 1, 'DSHiddenRoot')",
                        "INSERT INTO Dataset_Data (DataID, Data) VALUES (5, x'1F8B')",
                        "INSERT INTO Datasets (DatasetID, TimeZone, Readings, DirectoryID, StartTime, EndTime, DeviceType, Serial, User_DeviceID, Last_Cal, ReadingRate, Triggers, IsRealtime, DataID) " +
                            "VALUES (7, 'UTC', 3, 1, 10, 20, 'Logger', 'A1B2', 'Freezer 3', 0, 1.5, 0, 0, 5)",
                        "INSERT INTO Channels (ChannelID, DeviceID, Number, Name, ChannelTypeEnumID, Maximum, Minimum) VALUES (1, 7, 1, 'Temperature', 0, 100, -40), (2, 7, 2, 'Humidity', 0, 100, 0)",
                        "INSERT INTO DatasetViewStates (DatasetViewID, DatasetID, Title, Data) VALUES (1, 7, 'Graph', x'00')",
                    })
                        new SQLiteCommand(sql, store).ExecuteNonQuery();
                }

                // The connection string DatabaseManager.GetNewDBEntity builds.
                var builder = new EntityConnectionStringBuilder
                {
                    Provider = "System.Data.SQLite",
                    ProviderConnectionString = "Data Source=" + path,
                    Metadata = @"res://*/MTDBModel.csdl|res://*/MTDBModel.ssdl|res://*/MTDBModel.msl",
                };
                // The context type is known only once the model is compiled, so it is made by
                // reflection and used through dynamic.
                using (var db = (ObjectContext)Activator.CreateInstance(Model.GetType("LORRIRIA.Database.MTDBEntities"), builder.ToString()))
                {
                    dynamic dataset = ((IEnumerable)((dynamic)db).Datasets).Cast<object>().Single();
                    var channels = ((IEnumerable)dataset.Channels).Cast<dynamic>().ToArray();
                    var viewStates = ((IEnumerable)dataset.DatasetViewStates).Cast<object>().ToArray();
                    // Sorting by name makes the expected order independent of load order:
                    // "Temperature" sorts after "Humidity".
                    Assert.Equal(new[] { "Temperature", "Humidity" }, channels.Select(c => (string)c.Name).OrderByDescending(n => n));
                    Assert.Single(viewStates);
                    Assert.Equal(new byte[] { 0x1F, 0x8B }, (byte[])dataset.Data.Data);

                    // DatabaseManager.DBDeleteDataset's order: channels, view states, the dataset, its data.
                    foreach (var row in channels.Concat(viewStates).Concat(new object[] { dataset, dataset.Data }))
                        db.DeleteObject(row);
                    db.SaveChanges();
                }

                // A fresh raw connection counts the rows, so the check doesn't go through the
                // context that deleted them.
                using (var store = new SQLiteConnection("Data Source=" + path))
                {
                    store.Open();
                    foreach (var table in new[] { "Channels", "DatasetViewStates", "Datasets", "Dataset_Data" })
                        Assert.Equal(0L, new SQLiteCommand("SELECT COUNT(*) FROM " + table, store).ExecuteScalar());
                }
            }
            finally
            {
                // Pooled connections are released first, so none still holds the file when it is
                // deleted.
                SQLiteConnection.ClearAllPools();
                File.Delete(path);
            }
        }

        [Fact]
        public void SanitizerReplacesTheCharactersAFileNameCannotHold()
        {
            // Worked example: "/" and the invalid character each become "-", and "//" becomes one
            // "-".
            Assert.Equal("Freezer 3- week-1-2", UIResponseHelpers.SanitizeStringForFileName("Freezer 3/ week" + Path.GetInvalidFileNameChars()[0] + "1" + "//" + "2"));
        }
    }
}
