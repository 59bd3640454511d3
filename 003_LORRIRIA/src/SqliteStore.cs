using LORRIRIA.Reports;

internal sealed class SqliteStore : SqliteStore<DataViewChildrenCollection>
{
    protected override DataViewChildrenCollection GetItemFromDatabase(long id)
    {
        return MTDataInterface.GetDataViewChildrenCollection(id);
    }

    protected override long PutItemToDatabase(DataViewChildrenCollection item)
    {
        return MTDataInterface.ImportDataViewChildrenCollection(item);
    }
}
