using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Where a report's parts are stored while it is serialized: each part is stored once and
    /// referred to by the key it gets, and read back by that key.
    /// </summary>
    public interface ISerializerDestination
    {
        long StoreObject(object o);

        ViewStateBase FetchDSVS(long key);

        DataViewChildrenCollection FetchChildrenCollection(long key);

        VelleNix.Dataset FetchDataset(long key);
    }
}
