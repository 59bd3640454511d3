/*
 * Brings a user's encrypted SQLite preference database up to the schema shipped in the system
 * directory. CheckForUpgrade is the entry point: it ensures the preference directory exists, seeds
 * a missing user copy from the shipped file, and otherwise compares the two version numbers read
 * by GetVersion. When the shipped version is higher, CheckDBSchema copies the shipped file to a
 * temp file and compares its table sets and column names with the user's file. On any difference
 * it copies the user's rows into the temp copy, backs up the user's file and replaces it with that
 * copy. GetTableNames feeds both the version check and the comparison.
 */
using MTCommon.Extensions;
using LORRIRIA;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;

internal static partial class SchemaUpgrader
{
    /// <summary>
    /// Here localConn opens the user's preference file and remoteConn opens the temp copy of the
    /// shipped file; rows flow from the first into the second.
    /// </summary>
    internal static void CheckDBSchema(string dbName, string sysdir, byte[] dbPass)
    {
        string prefDir = Preferences.PrefDir + dbName;
        // Both the shipped file and the user's copy must exist; otherwise nothing is compared or
        // changed.
        if (!System.IO.File.Exists(sysdir + dbName) || !System.IO.File.Exists(prefDir))
            return;

        Console.WriteLine("\n\nChecking " + dbName + " for upgrade\n");

        // Anonymous-type holder for the shipped table names, null until the temp copy has been
        // read.
        var tables = new { localTableNames = (IEnumerable<string>)null };
        bool upgradeNeeded = false;


        var tempFile = prefDir + c_TEMP_DB_EXT;

        SQLiteConnection localConn = null;
        SQLiteConnection remoteConn = null;
        try
        {
            // Overwriting replaces a temp file left by an earlier run; all later writes go to this
            // copy, so the shipped file itself is only read.
            System.IO.File.Copy(sysdir + dbName, tempFile, true);

            localConn = new SQLiteConnection(c_SQLITE_DATA_SOURCE + prefDir);
            localConn.SetPassword(dbPass);
            remoteConn = new SQLiteConnection(c_SQLITE_DATA_SOURCE + tempFile);
            remoteConn.SetPassword(dbPass);

            localConn.Open();
            remoteConn.Open();

            SQLiteCommand command = new SQLiteCommand(remoteConn);

            //Get all the tables in the Program's database currently
            tables = new { localTableNames = GetTableNames(remoteConn) };
            // Table names are compared as sets in both directions, so an extra table on either
            // side forces the upgrade; for example, user tables A and B against shipped tables A,
            // B and C qualify.
            var localDbTables = GetTableNames(localConn);

            //if either db holds a table the other does not have, continue the upgrade process
            if (localDbTables.Any(s => !tables.localTableNames.Contains(s)) || tables.localTableNames.Any(s => !localDbTables.Contains(s)))
                upgradeNeeded = true;

            if (!upgradeNeeded)
            {
                //first check that the column count matches.. if not we need the upgrade.. if they match then we need to verify column names
                foreach (string tableName in tables.localTableNames)
                {
                    if (localDbTables.Contains(tableName))
                    {
                        //column check
                        DataTable appSchema = remoteConn.GetSchema("Columns", new string[] { null, null, tableName });
                        DataTable userSchema = localConn.GetSchema("Columns", new string[] { null, null, tableName });

                        // Only column count and names are compared, not types or order; shipped
                        // columns Id, Value, Status against user columns Id, Value, Note match in
                        // count but differ by name, which triggers the upgrade.
                        if (appSchema.Rows.Count != userSchema.Rows.Count || appSchema.Rows.OfType<DataRow>().Any(r => !userSchema.Rows.OfType<DataRow>().Any(rs => rs["COLUMN_NAME"].ToString() == r["COLUMN_NAME"].ToString())))
                            upgradeNeeded = true;

                        //must account for database clean up
                        if (tableName == c_TBL_READING
                            || tableName == c_TBL_SOURCE
                            || tableName == c_TBL_DATA_STREAM
                            || tableName == c_TBL_DATABLOCK)
                        {
                            // This clears these tables in the temp copy, not the user's file. It
                            // runs before upgradeNeeded is fully settled, and if no move happens the temp
                            // copy is left in place.
                            command.CommandText = string.Format("DELETE FROM {0}", tableName);
                            command.ExecuteNonQuery();
                        }
                    }
                }
            }

            //move the data...
            if (upgradeNeeded)
            {
                Console.WriteLine(StringResolver.GetString(1311464951));

                // tmpParam is only used to get a DbType type converter for the parameter types
                // below.
                SQLiteParameter tmpParam = new SQLiteParameter();
                command = new SQLiteCommand(remoteConn);
                string insertSQL = "INSERT INTO [{0}] ({1}) VALUES ({2})";

                string columns = string.Empty;
                string values = string.Empty;
                int tmpCount = 0;

                // A table the user's db lacks keeps what the shipped copy holds.
                foreach (string tableName in tables.localTableNames.Intersect(localDbTables))
                {
                    // da reads the user's rows, and userDA is bound to the temp copy and writes
                    // them there. With AcceptChangesDuringFill off, filled rows stay in the Added
                    // state, which makes userDA.Update issue an INSERT for each row.
                    var da = new SQLiteDataAdapter(string.Format("SELECT * FROM [{0}]", tableName), localConn) { AcceptChangesDuringFill = false };
                    var userDA = new SQLiteDataAdapter(string.Format("SELECT * FROM [{0}]", tableName), remoteConn) { AcceptChangesDuringFill = false };
                    var commandBuilder = new SQLiteCommandBuilder(userDA);
                    //First we get the data
                    DataTable data = new DataTable();
                    da.Fill(data);

                    DataTable schema = new DataTable();
                    // The insert column list comes from the user's data, restricted to columns the
                    // target table's schema also has (ReadingType as Status). A column that exists
                    // only in the new schema takes its default value.
                    schema = userDA.FillSchema(schema, SchemaType.Mapped);

                    columns = string.Empty;
                    values = string.Empty;
                    tmpCount = 0;

                    // The same command object is reused for every table, so its parameters, column
                    // list and value list are reset per table.
                    command.Parameters.Clear();
                    foreach (DataColumn column in data.Columns)
                    {
                        // Example: user columns Id, ReadingType, Value against a target with Id,
                        // Status, Value, Extra give columns Id,Status,Value and values
                        // @Id,@ReadingType,@Value.
                        if (schema.Columns.Contains(column.ColumnName.Equals("ReadingType") ? "Status" : column.ColumnName))
                        {
                            if (tmpCount > 0)
                            {
                                columns += ",";
                                values += ",";
                            }

                            if (column.ColumnName.Equals("ReadingType"))
                            {
                                columns += column.ColumnName.Replace("ReadingType", "Status");
                            }
                            else
                            {
                                columns += column.ColumnName;
                            }
                            values += "@" + column.ColumnName;

                            // The parameter's source column is the user's column name, so Update
                            // reads each row's value from it. The DbType comes from the CLR type
                            // name: Int64 maps to DbType.Int64, while byte[] is mapped to Binary
                            // because its name Byte[] is no DbType member.
                            command.Parameters.Add(new SQLiteParameter("@" + column.ColumnName,
                                (DbType)TypeDescriptor.GetConverter(tmpParam.DbType).ConvertFrom(
                                    column.DataType == typeof(byte[]) ? "Binary" : column.DataType.Name), column.ColumnName));

                            tmpCount++;
                        }
                    }

                    command.CommandText = String.Format(insertSQL, tableName, columns, values);
                    userDA.InsertCommand = command;

                    // Rows removed here are dropped from data entirely and never inserted. In the
                    // settings table this keeps the temp copy's own version row instead of the
                    // user's older one. Only the first row matching on the second column is
                    // removed.
                    if (tableName == StringResolver.GetString(1311464552))
                    {
                        TossRow(data, 1, "_RESULTS");
                    }
                    else if (tableName == c_TBL_SETTINGS)
                    {
                        TossRow(data, 1, c_UPGRADE_DB_VERSION_INFO_SETTING_NAME);
                    }

                    userDA.Update(data);
                }

                // Both connections are closed before the file copies, so neither file is held open
                // while it is backed up, overwritten or deleted.
                remoteConn.Close();
                localConn.Close();

                //Copy the current preference file to backup location
                System.IO.File.Copy(prefDir, prefDir + c_ORIGINAL_BACKUP_DB_EXT, true);

                //Copy/Override the preference file with upgraded file
                System.IO.File.Copy(prefDir + c_TEMP_DB_EXT, prefDir, true);

                //Delete the *.tmp file
                System.IO.File.Delete(prefDir + c_TEMP_DB_EXT);
            }
        }
        catch
        {
            // Any exception ends the upgrade without rethrowing. A failure while copying rows
            // happens before any file is replaced, so the user's file stays as it was.
            if (Debugger.IsAttached)
                Debugger.Break();
        }
        finally
        {
            // Closing is skipped when a connection was never created or was already closed on the
            // upgrade path.
            if (remoteConn != null && remoteConn.State != ConnectionState.Closed)
                remoteConn.Close();
            if (localConn != null && localConn.State != ConnectionState.Closed)
                localConn.Close();

            // Runs whether the upgrade happened, was not needed or failed.
            Console.WriteLine(StringResolver.GetString(1311464663));
        }
    }

    /// <summary>Deletes the Row if is contains the value in the column of index </summary>
    /// <param name="dataTable"> </param>
    /// <param name="index">     </param>
    /// <param name="value">     </param>
    private static void TossRow(DataTable dataTable, int index, object value)
    {
        // An index past the last column means nothing can match, so the table is left alone.
        // Remove takes the row out of the table rather than marking it deleted.
        if (index >= dataTable.Columns.Count)
            return;

        DataRow rowtoDel = null;
        foreach (DataRow row in dataTable.Rows)
        {
            if (row.ItemArray[index].Equals(value))
            {
                rowtoDel = row;
                break;
            }
        }

        if (rowtoDel != null)
            dataTable.Rows.Remove(rowtoDel);
    }

    /// <summary>
    /// The user's copy lives under Preferences.PrefDir and the shipped copy under sysdir, both with
    /// the same file name; nothing happens when the shipped file is missing.
    /// </summary>
    internal static void CheckForUpgrade(string p_dbName, string sysdir, byte[] dbPass)
    {
        string sys = sysdir + p_dbName;

        if (!Directory.Exists(Preferences.PrefDir))
            Directory.CreateDirectory(Preferences.PrefDir);

        if (System.IO.File.Exists(sys))
        {
            if (!System.IO.File.Exists(Preferences.PrefDir + p_dbName))
            {
                System.IO.File.Copy(sys, Preferences.PrefDir + p_dbName);
                Helpers.ResetFilePermissions(Preferences.PrefDir + p_dbName);
            }
            else
            {
                int userVersion = GetVersion(Preferences.PrefDir + p_dbName, dbPass);
                int appVersion = GetVersion(sys, dbPass);

                // For example, user version 3 and shipped version 5 lead to the schema check;
                // equal versions, or a user version above the shipped one, change nothing.
                if (appVersion > userVersion)
                {
                    CheckDBSchema(p_dbName, sysdir, dbPass);
                }
            }
        }
    }

    internal static int GetVersion(string dbFullPath, byte[] dbPass)
    {
        // A missing file or a database without the settings table counts as version 0, so it is
        // older than any shipped version above 0.
        if (!System.IO.File.Exists(dbFullPath)) return 0;

        var userConn = new SQLiteConnection(c_SQLITE_DATA_SOURCE + dbFullPath);
        userConn.SetPassword(dbPass);
        userConn.Open();

        var tables = GetTableNames(userConn);

        if (!tables.Contains(c_TBL_SETTINGS))
        {
            userConn.Close();
            return 0;
        }

        var dbCommand = userConn.CreateCommand();
        dbCommand.CommandText = c_GET_DB_VERSION_INFO;
        string dbVersion = dbCommand.ExecuteScalar().ToString();

        userConn.Close();

        // The scalar is parsed as an Int32; a non-numeric value makes Int32.Parse throw
        // FormatException.
        return Int32.Parse(dbVersion);
    }

    private static IEnumerable<string> GetTableNames(SQLiteConnection dbConnection)
    {
        SQLiteCommand sqlite_cmd = dbConnection.CreateCommand();
        sqlite_cmd.CommandText = c_GET_TABLE_NAMES;
        DataTable tableNames = new DataTable();
        // Loading the reader into a DataTable reads every name at once; the returned sequence
        // yields the first column of each stored row and is re-evaluated over that array on each
        // enumeration.
        tableNames.Load(sqlite_cmd.ExecuteReader());
        DataRow[] rows = tableNames.Select();
        return rows.Select(k => k.ItemArray[0].ToString());
    }

}
