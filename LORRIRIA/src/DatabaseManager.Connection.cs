using System;
using System.Data.SQLite;

namespace LORRIRIA
{
    internal static partial class DatabaseManager
    {
        /// <summary>
        /// The database is HCDB.sqlite in Preferences.PrefDir, where App copies the shipped file.
        /// The shipped file is not encrypted, so the password GetNewDBEntity adds is empty. The
        /// directory roots are loaded here, before any call uses them.
        /// </summary>
        static DatabaseManager()
        {
            databaseName = "HCDB.sqlite";
            connectionString = "Data Source=" + Preferences.PrefDir + databaseName;
            passwordBytes = new Byte[0];
            connection = new SQLiteConnection(connectionString);

            InitDBStuff();
        }

        /// <summary>
        /// Reset's two steps: each puts one of the counters back to the given value.
        /// </summary>
        private static void SetCounter(Int32 value)
        {
            counter = value;
        }

        private static void SetLastID(Int32 value)
        {
            lastID = value;
        }
    }
}
