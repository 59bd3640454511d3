using System;
using LORRIRIA.Reports;
using VelleNix;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Properties;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Helper class that implements ISerializerDestination via MTDB
    /// </summary>
    public class DBSerializerHelper : ISerializerDestination
    {
        /// <summary>
        /// Stores item in MTDB
        /// </summary>
        /// <param name="o">Object to serialize</param>
        /// <returns>long</returns>
        public long StoreObject(Object o)
        {
            // Checks run from the most specific types down; null is tested last and returns -1
            // instead of throwing.
            if(o is ViewStateBase)
            {
                return DatabaseManager.ImportViewState(o as ViewStateBase);
            }
            else if (o is MTReport)
            {
                return DatabaseManager.ImportReport(o as MTReport);
            }
            else if (o is DataViewChildrenCollection)
            {
                return DatabaseManager.ImportDataViewChildrenCollection(o as DataViewChildrenCollection);
            }
            else if(o is Dataset)
            {
                return DatabaseManager.ImportDataset(o as Dataset, null);
            }
            else if (o == null)
            {
                return -1;
            }
            // Any other type is rejected so an unsupported object never gets a key that cannot be
            // fetched back.
            throw new NotSupportedException(String.Format(ExceptionsRes.UnrecognizedTypeFormat, o.GetType()));
        }

        /// <summary>
        /// Retrieves the specified mirrored ViewStateBase
        /// </summary>
        /// <param name="key">The ID of the mirrored object</param>
        /// <returns>ViewStateBase</returns>
        public ViewStateBase FetchDSVS(long key)
        {
            // Each Fetch reads from the table matching the Import call used in StoreObject; a key
            // must be passed to the fetch for the type it was stored as.
            return RepositoryHub.DataView.Fetch(key);
        }

        /// <summary>
        /// Retrieves the specified mirrored MTReport
        /// </summary>
        /// <param name="key">The ID of the mirrored object</param>
        /// <returns>MTReport</returns>
        public MTReport FetchReport(long key)
        {
            return RepositoryHub.Report.Fetch(key);
        }

        /// <summary>
        /// Retrieves the specified mirrored ChildrenCollection
        /// </summary>
        /// <param name="key">The ID of the mirrored object</param>
        /// <returns>DataViewChildrenCollection</returns>
        public DataViewChildrenCollection FetchChildrenCollection(long key)
        {
            return RepositoryHub.ChildrenCollection.Fetch(key);
        }

        /// <summary>
        /// Retrieves the specified mirrored dataset
        /// </summary>
        /// <param name="key">The ID of the mirrored object</param>
        /// <returns>Dataset</returns>
        public Dataset FetchDataset(long key)
        {
            return RepositoryHub.Dataset.Fetch(key);
        }
    }
}
