/*
 * Concrete store for dataset view states. It loads by key through GetDatasetViewState and saves
 * through ImportViewState. The base Put assigns the key that ImportViewState returns to the item.
 */
using VelleNix;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    internal sealed class ViewStateRepository : DatabaseItemStore<ViewStateBase>
    {
        protected override ViewStateBase GetItemFromDatabase(long key)
        {
            return DatabaseManager.GetDatasetViewState(key);
        }

        protected override long PutItemToDatabase(ViewStateBase item)
        {
            return DatabaseManager.ImportViewState(item);
        }
    }
}
