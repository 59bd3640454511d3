/*
 * Stores and loads report-related objects by numeric key: StoreObject picks an import routine on
 * DatabaseManager by the object's runtime type and returns the key it yields, and each Fetch
 * method reads the matching object back by that key from RepositoryHub.
 */
using VelleNix;
using LORRIRIA.DB.Linq;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DashViewStates;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.ViewState;
using LORRIRIA.Properties;
using System;

namespace LORRIRIA.Helper_Classes
{
    public class DBSerializerHelper : ISerializerDestination
    {
        public long StoreObject(object o)
        {
            // Type tests run in this order, so an object matching more than one goes to the first
            // match; is is false for null, so null falls through to return -1 instead of being
            // imported, and any other type throws naming its type.
            if (o is ViewStateBase) return DatabaseManager.ImportViewState(o as ViewStateBase);
            else if (o is MTReport) return DatabaseManager.ImportReport(o as MTReport);
            else if (o is DataViewChildrenCollection) return DatabaseManager.ImportDataViewChildrenCollection(o as DataViewChildrenCollection);
            else if (o is Dataset) return DatabaseManager.ImportDataset(o as Dataset, null);
            else if (o == null) return -1;
            else throw new NotSupportedException(string.Format(ExceptionsRes.UnrecognizedTypeFormat, o.GetType()));
        }

        public ViewStateBase FetchDSVS(long key)
        {
            return RepositoryHub.DataView.Fetch(key);
        }

        public MTReport FetchReport(long key)
        {
            return RepositoryHub.Report.Fetch(key);
        }

        public DataViewChildrenCollection FetchChildrenCollection(long key)
        {
            return RepositoryHub.ChildrenCollection.Fetch(key);
        }

        public Dataset FetchDataset(long key)
        {
            return RepositoryHub.Dataset.Fetch(key);
        }
    }
}
