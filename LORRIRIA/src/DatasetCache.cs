/*
 * Item store for Dataset that loads an item by ID from DatabaseManager and stores it by importing
 * it, returning its ID.
 */
using VelleNix;
using LORRIRIA;

internal sealed class DatasetCache : DatabaseItemStore<Dataset>
{
	protected override Dataset GetItemFromDatabase(long id)
	{
		return DatabaseManager.GetDatasetByID(id);
	}

	protected override long PutItemToDatabase(Dataset item)
	{
		return DatabaseManager.ImportDataset(item, null);
	}
}
