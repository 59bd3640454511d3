using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// SchemaUpgrader on real SQLite files: the shipped HCDB.sqlite (schema version 1, beside the
    /// tests) against a user's copy in Preferences.PrefDir.
    /// </summary>
    public class SchemaUpgradeTests : IDisposable
    {
        static readonly string ShippedDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        readonly string user;

        public SchemaUpgradeTests()
        {
            Preferences.PrefDir = Path.Combine(Path.GetTempPath(), "lorriria-prefs-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Preferences.PrefDir);
            user = Preferences.PrefDir + "HCDB.sqlite";
            File.Copy(ShippedDir + "HCDB.sqlite", user);
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            Directory.Delete(Preferences.PrefDir, true);
        }

        static void CheckForUpgrade()
        {
            SchemaUpgrader.CheckForUpgrade("HCDB.sqlite", ShippedDir, new byte[0]);
            SQLiteConnection.ClearAllPools();
        }

        static object Query(string file, string sql, params object[] values)
        {
            using (var connection = new SQLiteConnection("Data Source=" + file))
            {
                connection.Open();
                var command = new SQLiteCommand(sql, connection);
                for (var i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void OlderFileGetsTheShippedSchemaAndKeepsItsRows()
        {
            // A version 0 file: Datasets had no DownloadTime yet.
            Query(user, "ALTER TABLE Datasets DROP COLUMN DownloadTime");
            Query(user, "UPDATE Properties SET PropertyValue = @p0 WHERE PropertyName = @p1", "0", "DBVersion");
            Query(user, "INSERT INTO Properties (PropertyName, PropertyValue) VALUES (@p0, @p1)", "UsageStatistics", "<stats/>");
            Query(user, "INSERT INTO Dataset_Data (Data) VALUES (@p0)", new byte[] { 31, 139, 8, 0 });
            Query(user, "INSERT INTO Datasets (TimeZone, Readings, DirectoryID, StartTime, EndTime, DeviceType, Serial, User_DeviceID, Last_Cal, ReadingRate, Triggers, IsRealtime, DataID) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)", "UTC", 3, 1, 10, 20, "Logger", "A1B2", "Freezer 3", 0, 1.5, 0, true, 1);

            CheckForUpgrade();

            Assert.Equal("1", Query(user, "SELECT PropertyValue FROM Properties WHERE PropertyName = @p0", "DBVersion"));
            Assert.Equal(1L, Query(user, "SELECT COUNT(*) FROM pragma_table_info('Datasets') WHERE name = @p0", "DownloadTime"));
            Assert.Equal("A1B2", Query(user, "SELECT Serial FROM Datasets WHERE DownloadTime IS NULL"));
            Assert.Equal(new byte[] { 31, 139, 8, 0 }, Query(user, "SELECT Data FROM Dataset_Data"));
            Assert.Equal("<stats/>", Query(user, "SELECT PropertyValue FROM Properties WHERE PropertyName = @p0", "UsageStatistics"));
            Assert.True(File.Exists(user + ".bak"));
        }

        [Fact]
        public void OlderFileGetsATableTheShippedSchemaAdds()
        {
            Query(user, "DROP TABLE Annotations");
            Query(user, "UPDATE Properties SET PropertyValue = @p0 WHERE PropertyName = @p1", "0", "DBVersion");

            CheckForUpgrade();

            Assert.Equal(1L, Query(user, "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @p0", "Annotations"));
            Assert.Equal("1", Query(user, "SELECT PropertyValue FROM Properties WHERE PropertyName = @p0", "DBVersion"));
        }

        [Fact]
        public void AnOlderReadingTypeColumnIsKeptAsTheShippedStatus()
        {
            string shipped = Preferences.PrefDir + "shipped" + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(shipped);
            foreach (var file in new[] { shipped + "Data.sqlite", Preferences.PrefDir + "Data.sqlite" })
            {
                bool isShipped = file.StartsWith(shipped);
                Query(file, "CREATE TABLE Properties (PropertyID INTEGER PRIMARY KEY, PropertyName TEXT, PropertyValue TEXT)");
                Query(file, "INSERT INTO Properties (PropertyName, PropertyValue) VALUES (@p0, @p1)", "DBVersion", isShipped ? "1" : "0");
                Query(file, "CREATE TABLE Reading (ReadingID INTEGER PRIMARY KEY, Value REAL, " + (isShipped ? "Status" : "ReadingType") + " INTEGER)");
            }
            Query(Preferences.PrefDir + "Data.sqlite", "INSERT INTO Reading (Value, ReadingType) VALUES (@p0, @p1)", 21.5, 3);

            SchemaUpgrader.CheckForUpgrade("Data.sqlite", shipped, new byte[0]);
            SQLiteConnection.ClearAllPools();

            Assert.Equal(3L, Query(Preferences.PrefDir + "Data.sqlite", "SELECT Status FROM Reading WHERE Value = @p0", 21.5));
        }

        [Fact]
        public void FileAtTheShippedVersionIsLeftAlone()
        {
            Query(user, "ALTER TABLE Datasets DROP COLUMN DownloadTime");

            CheckForUpgrade();

            Assert.Equal(0L, Query(user, "SELECT COUNT(*) FROM pragma_table_info('Datasets') WHERE name = @p0", "DownloadTime"));
            Assert.False(File.Exists(user + ".bak"));
        }
    }
}
