/*
 * Connects the generic database item store to DatabaseManager: reads load a
 * DataViewChildrenCollection by id, writes import one and return the resulting id.
 */
using LORRIRIA.Reports;

internal sealed class ChildrenCollectionRepository : LORRIRIA.DatabaseItemStore<DataViewChildrenCollection>
{
    protected override DataViewChildrenCollection GetItemFromDatabase(long id)
    {
        return LORRIRIA.DatabaseManager.GetDataViewChildrenCollection(id);
    }

    protected override long PutItemToDatabase(DataViewChildrenCollection item)
    {
        return LORRIRIA.DatabaseManager.ImportDataViewChildrenCollection(item);
    }
}
