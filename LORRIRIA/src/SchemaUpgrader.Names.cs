/// <summary>
/// The names SchemaUpgrader works with. The version of a database file is the value of the
/// DBVersion row in its Properties table (HCDB.sql, HCLDB.sql); an upgrade keeps the shipped row.
/// </summary>
internal static partial class SchemaUpgrader
{
    private const string c_SQLITE_DATA_SOURCE = "Data Source=";
    private const string c_TEMP_DB_EXT = ".tmp";
    private const string c_ORIGINAL_BACKUP_DB_EXT = ".bak";
    private const string c_GET_TABLE_NAMES = "SELECT name FROM main.sqlite_master WHERE type = 'table'";

    private const string c_TBL_SETTINGS = "Properties";
    private const string c_UPGRADE_DB_VERSION_INFO_SETTING_NAME = "DBVersion";
    private const string c_GET_DB_VERSION_INFO = "SELECT PropertyValue FROM Properties WHERE PropertyName = '" + c_UPGRADE_DB_VERSION_INFO_SETTING_NAME + "'";

    // Logger-data tables whose shipped rows give way to the user's; the program's own files
    // (HCDB.sqlite, HCLDB.sqlite) hold none of them.
    private const string c_TBL_READING = "Reading";
    private const string c_TBL_SOURCE = "Source";
    private const string c_TBL_DATA_STREAM = "DataStream";
    private const string c_TBL_DATABLOCK = "DataBlock";
}
