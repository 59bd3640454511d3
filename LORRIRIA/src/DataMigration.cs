/*
 * Keeps the user's password-protected SQLite database in the preferences folder in step with the
 * copy shipped in the application data folder. CheckForUpgrade is the entry point. It seeds the
 * preferences copy when none exists, and otherwise compares the two files' versions from
 * GetVersion, running CheckDBSchema only when the shipped copy is newer. CheckDBSchema works on a
 * temporary copy of the shipped file and compares table and column names with the user's file.
 * When they differ, it swaps the temporary copy in after keeping a backup. DataMigrationPass and
 * its singleton subclasses give a separate open, upgrade, close frame for versioned passes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using MTCommon.Extensions;
using LORRIRIA;

static class DataMigration
{
    /// <summary>
    /// Both files must exist or nothing happens. Here connApp is opened on the user's file in the
    /// preferences folder and connLocal on the temporary copy of the shipped file. Every write and
    /// delete below therefore lands in the temporary copy until it replaces the user's file. Any
    /// exception is swallowed, and the user's file stays as it was unless the final copies had
    /// started.
    /// </summary>
    internal static void CheckDBSchema(string dbName, string appDataDir, byte[] passKey)
    {
        if (!File.Exists(appDataDir + dbName) || !File.Exists(LORRIRIA.Preferences.PrefDir + dbName))
        {
            return;
        }
        Console.WriteLine("check schema " + dbName + " begin");

        SQLiteConnection connApp = null;
        SQLiteConnection connLocal = null;

        try
        {
            string fileAppDataDB = appDataDir + dbName;
            string filePrefDB = LORRIRIA.Preferences.PrefDir + dbName;
            string fileLocalDB = LORRIRIA.Preferences.PrefDir + dbName + ".tmp";

            var shouldRebuildTables = false;

            // Overwrites any temporary file left from an earlier run, so the comparison always
            // starts from a fresh copy of the shipped database.
            File.Copy(fileAppDataDB, fileLocalDB, true);
            connApp = new SQLiteConnection("Data Source=" + filePrefDB);
            connApp.SetPassword(passKey);

            connLocal = new SQLiteConnection("Data Source=" + fileLocalDB);
            connLocal.SetPassword(passKey);
            connApp.Open();
            connLocal.Open();

            var cmd = new SQLiteCommand(connLocal);
            var tableNamesLocal = GetTableNames(connLocal);
            var tableNamesApp = GetTableNames(connApp);

            // A table in the user's file that the bundled copy lacks forces a rebuild. In that
            // case the column comparison below is skipped, but the same tables are still cleared.
            if (tableNamesApp.Any(p => !tableNamesLocal.Contains(p)))
            {
                shouldRebuildTables = true;
                foreach (var tableName in tableNamesLocal.Where(t => tableNamesApp.Contains(t) && (t == "Batteries" || t == "EVENT" || t == "MAINBOARD" || t == "SV_REPORT")))
                {
                    cmd.CommandText = string.Format(@"delete from {0}", tableName);
                    cmd.ExecuteNonQuery();
                }
            }
            else
            {
                // Tables present only in the temporary copy are ignored here. For shared tables, a
                // differing column count, or a column name from the temporary copy that is missing
                // in the user's file, marks the schema as changed. For example, five columns
                // against four sets the flag, and so does the same count with one renamed column.
                foreach (var tableName in tableNamesLocal)
                {
                    if (tableNamesApp.Contains(tableName))
                    {
                        var localTable = connLocal.GetSchema("COLUMNS", new[] { null, null, tableName });
                        var dbTable = connApp.GetSchema("COLUMNS", new[] { null, null, tableName });

                        if (localTable.Rows.Count != dbTable.Rows.Count || localTable.Rows.OfType<DataRow>().Any(dr => !dbTable.Rows.OfType<DataRow>().Any(p => dr["COLUMN_NAME"].ToString() == p["COLUMN_NAME"].ToString())))
                        {
                            shouldRebuildTables = true;
                        }

                        // These four tables are emptied in the temporary copy whenever both files
                        // have them, whether or not a rebuild follows.
                        if (tableName == "Batteries" || tableName == "EVENT" || tableName == "MAINBOARD" || tableName == "SV_REPORT")
                        {
                            cmd.CommandText = string.Format(@"delete from {0}", tableName);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }

            if (shouldRebuildTables)
            {
                Console.WriteLine("table rebuild in progress");

                // This parameter is used only for its DbType property, to obtain the
                // TypeDescriptor converter that turns a type name into a DbType value.
                var parameter = new SQLiteParameter();
                cmd = new SQLiteCommand(connLocal);
                // Interpolation only collapses the doubled braces, leaving {0}, {1} and {2} for
                // string.Format to fill with the table name, column list and parameter list.
                var sql = $@"INSERT INTO main.{{0}} ({{1}}) VALUES ({{2}})";

                var columnList = string.Empty;
                var paramList = string.Empty;
                var index = 0;

                // Each table of the temporary copy is read through the user's connection and
                // written through the temporary copy's connection. A table name absent from the
                // user's file makes the SELECT throw, which ends the whole check in the catch
                // block.
                foreach (var item in tableNamesLocal)
                {
                    // build a data adapter for local table
                    var localAdapter = new SQLiteDataAdapter("SELECT * from main." + item + " LIMIT 0", connApp) {AcceptChangesDuringFill = false};
                    // build a data adapter for app table
                    var appAdapter = new SQLiteDataAdapter("SELECT * from main." + item + " LIMIT 0", connLocal) {AcceptChangesDuringFill = false};
                    // Creating the command builder attaches it to appAdapter; the InsertCommand
                    // assigned explicitly below is the one Update uses for inserts.
                    new SQLiteCommandBuilder(appAdapter);
                    // Fill the localAdapter with the data currently in the local table
                    var localTable = new DataTable();
                    localAdapter.Fill(localTable);
                    // Next we use the schema from the app table
                    var appTable = new DataTable();
                    // FillSchema with SchemaType.Mapped yields the temporary table's columns and
                    // their data types, and these drive the column and parameter lists.
                    appTable = appAdapter.FillSchema(appTable, SchemaType.Mapped);

                    // Refill the data into the app table
                    columnList = string.Empty;
                    paramList = string.Empty;
                    index = 0;
                    cmd.Parameters.Clear();
                    // Only columns present in both tables are listed. For shared columns Id, Name
                    // and Order this builds the column list Id, Name, 'Order' and the parameter
                    // list ?Id, ?Name, ?Order. The index only decides when a separator is needed.
                    foreach (DataColumn col in appTable.Columns)
                    {
                        if (localTable.Columns.Contains(col.ColumnName))
                        {
                            if (index > 0)
                            {
                                columnList += ", ";
                                paramList += ", ";
                            }
                            if (col.ColumnName.Equals("Order")) //Hack to store Order column
                            {
                                // Order is an SQL keyword, so it is quoted to be accepted as a
                                // column name.
                                columnList += col.ColumnName.Replace("Order", "'Order'");
                            }
                            else
                            {
                                columnList += col.ColumnName;
                            }
                            paramList += '?' + col.ColumnName;
                            // Each parameter is bound to the source column of the same name, so
                            // Update takes that column's value from each row it inserts. A byte
                            // array column maps through the name binary. Other columns use their
                            // .NET type name, such as Int64 or String, which the converter parses
                            // as a DbType member.
                            cmd.Parameters.Add(new SQLiteParameter('?' + col.ColumnName,
                                (DbType)System.ComponentModel.TypeDescriptor.GetConverter(parameter.DbType).ConvertFrom(col.DataType == typeof(byte[]) ? "binary" : col.DataType.Name),
                                col.ColumnName));
                            index++;
                        }
                    }
                    cmd.CommandText = String.Format(sql, item, columnList, paramList);
                    appAdapter.InsertCommand = cmd;

                    // Special case some tables
                    switch (item)
                    {
                        // Before committing, one row is dropped from each of these two tables: the
                        // first whose second column equals the given value.
                        case "FormulaGrid":
                        {
                            TossRow(localTable, 1, "NAME1");
                            break;
                        }
                        case "REPORT":
                        {
                            TossRow(localTable, 1, "0");
                            break;
                        }
                    }

                    // Commit the data into app
                    appAdapter.Update(localTable);
                }

                connLocal.Close();
                connApp.Close();
                // The user's file is backed up before being overwritten with the rebuilt temporary
                // copy. Both connections are closed first so the files can be copied and the
                // temporary file deleted.
                File.Copy(filePrefDB, filePrefDB + ".bak", true);
                File.Copy(fileLocalDB, filePrefDB, true);
                File.Delete(fileLocalDB);
            }
            return;
        }
        catch
        {
            if (System.Diagnostics.Debugger.IsAttached)
                System.Diagnostics.Debugger.Break();
            return;
        }
        finally
        {
            // Closes connections that an exception left open; on the rebuild path they are already
            // closed and are skipped.
            if (connLocal != null && connLocal.State != ConnectionState.Closed)
                connLocal.Close();
            if (connApp != null && connApp.State != ConnectionState.Closed)
                connApp.Close();
            Console.WriteLine("check schema end");
        }
    }

    /// <summary>
    /// Removes at most one row: the first whose value at columnNum equals colValue by object
    /// equality. A column index past the end leaves the table untouched.
    /// </summary>
    private static void TossRow(DataTable table, int columnNum, object colValue)
    {
        if (columnNum >= table.Columns.Count)
            return;

        DataRow dr = null;
        foreach (DataRow drLocal in table.Rows)
        {
            if (drLocal.ItemArray[columnNum].Equals(colValue))
            {
                dr = drLocal;
                break;
            }
        }

        if (dr != null)
            table.Rows.Remove(dr);
    }

    /// <summary>
    /// Creates the preferences folder if needed. When the shipped database exists and the user has
    /// no copy, the shipped file is copied over and its permissions are reset. Otherwise the schema
    /// check runs only when the shipped version is strictly higher, for example 12 against 9, and
    /// not on a tie.
    /// </summary>
    internal static void CheckForUpgrade(string dbName, string appDataDBDir, byte[] pass)
    {
        string appDataDBPath = appDataDBDir + dbName;

        if (!Directory.Exists(LORRIRIA.Preferences.PrefDir))
            Directory.CreateDirectory(LORRIRIA.Preferences.PrefDir);

        if (File.Exists(appDataDBPath))
        {
            // in name of compatibility with older version, lets just copy the appDataDB into preferences since there is no version file yet
            if (!File.Exists(LORRIRIA.Preferences.PrefDir + dbName))
            {
                File.Copy(appDataDBPath, LORRIRIA.Preferences.PrefDir + dbName);
                LORRIRIA.Helpers.ResetFilePermissions(LORRIRIA.Preferences.PrefDir + dbName);
            }
            else
            {
                int localVersionNumber = GetVersion(LORRIRIA.Preferences.PrefDir + dbName, pass);
                int appDataVersionNumber = GetVersion(appDataDBPath, pass);
                
                if (appDataVersionNumber > localVersionNumber)
                {
                    CheckDBSchema(dbName, appDataDBDir, pass); // will check columns to see if new columns need to be added and update accordingly
                }
            }
        }
    }

    /// <summary>
    /// Takes a full file path despite the parameter name. The version is the highest rowid in
    /// SV_REPORT. A missing file or table gives 0, and so does an empty table: MAX returns NULL,
    /// which turns into an empty string that TryParse rejects.
    /// </summary>
    internal static int GetVersion(string dbName, byte[] pass)
    {
        if (!File.Exists(dbName))
            return 0;

        SQLiteConnection conn = new SQLiteConnection("Data Source=" + dbName);
        conn.SetPassword(pass);

        conn.Open();
        IEnumerable<string> tableNames = GetTableNames(conn);

        if (!tableNames.Contains("SV_REPORT"))
        {
            conn.Close();
            return 0;
        }

        var cmd = conn.CreateCommand();
        cmd.CommandText = "SELECT MAX(rowid) FROM SV_REPORT";
        var res = cmd.ExecuteScalar().ToString();
        conn.Close();

        int version;
        int.TryParse(res, out version);
        return version;
    }

    /// <summary>
    /// The names are loaded into a DataTable before returning, so the sequence can still be
    /// enumerated after the connection closes. Each enumeration re-projects the stored rows.
    /// </summary>
    private static IEnumerable<string> GetTableNames(SQLiteConnection conn)
    {
        SQLiteCommand cmd;
        var appTables = new DataTable();
        var cmdTables = conn.CreateCommand();
        cmd = cmdTables;
        cmd.CommandText = "SELECT name FROM main.sqlite_master WHERE type = 'table'";
        appTables.Load(cmd.ExecuteReader());
        var rows = appTables.Select();
        return from k in rows select k.ItemArray[0].ToString();
    }
}

/// <summary>
/// Base for versioned upgrade passes. Upgrade builds both connections, opens them, runs the
/// subclass's DoUpgrade and closes them, in that order. Unlike in CheckDBSchema, connApp here
/// points at the shipped file and connLocal at the user's file in the preferences folder.
/// </summary>
abstract class DataMigrationPass
{
    SQLiteConnection connApp = null;
    SQLiteConnection connLocal = null;

    protected void Initialize(string dbName, string appDataDir, byte[] pass)
    {
        connApp = new SQLiteConnection("Data Source=" + appDataDir + dbName);
        connApp.SetPassword(pass.GetString());
        connLocal = new SQLiteConnection("Data Source=" + LORRIRIA.Preferences.PrefDir + dbName);
        connLocal.SetPassword(pass.GetString());
    }

    internal void Upgrade(string dbName, string appDataDir, byte[] pass)
    {
        Initialize(dbName, appDataDir, pass);
        connApp.Open();
        connLocal.Open();
        // DoUpgrade runs between the opens and the closes, with both connections open.
        DoUpgrade();
        connApp.Close();
        connLocal.Close();
    }

    protected abstract void DoUpgrade();
}

sealed partial class DataMigrationPassV1 : DataMigrationPass
{
    static volatile DataMigrationPassV1 _dmp;
    static object syncRoot = new object();

    /// <summary>
    /// Double-checked locking. The unlocked null test skips the lock once the instance exists. The
    /// second test inside the lock keeps two threads from both creating an instance. Volatile makes
    /// the assigned instance visible to other threads.
    /// </summary>
    internal static DataMigrationPassV1 Instance()
    {
        if (_dmp == null)
        {
            lock (syncRoot)
            {
                if (_dmp == null)
                    _dmp = new DataMigrationPassV1();
            }
        }

        return _dmp;
    }
}

sealed partial class DataMigrationPassV2 : DataMigrationPass
{
    /// <summary>
    /// Same singleton fields as V1; each class holds its own instance and its own lock object.
    /// </summary>
    static volatile DataMigrationPassV2 _dmp;
    static object syncRoot = new object();
}

sealed partial class DataMigrationPassV3 : DataMigrationPass
{
    static volatile DataMigrationPassV3 _dmp;
    static object syncRoot = new object();
}
