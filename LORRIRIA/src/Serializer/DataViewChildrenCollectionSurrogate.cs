/*
 * Serializes a DataViewChildrenCollection by storing each child through the ISerializerDestination
 * taken from the streaming context and keeping only their keys, plus a byte blob holding its date
 * range. Reading builds a new collection, fetches the children back by key, then applies start,
 * end and visibility from the stored range.
 */
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LORRIRIA.Serializer
{
    internal sealed class DataViewChildrenCollectionSurrogate : ISerializationSurrogate
    {
        #region Public Methods

        public void GetObjectData(Object obj, SerializationInfo info, StreamingContext context)
        {

            DataViewChildrenCollection dvcc = obj as DataViewChildrenCollection;

            // Each child is written out first, and only the returned long keys go into the info.
            // Reading therefore needs a destination that can resolve those same keys.
            long[] viewstatekeys = dvcc.Select(c => (context.Context as ISerializerDestination).StoreObject(c)).ToArray();
            List<DateRangeViewModel> dateRange = new List<DateRangeViewModel>();
            dateRange.Add(dvcc.DateRangeVM);

            info.AddValue("viewstatekeys", viewstatekeys);
            info.AddValue("DataViewChildrenCollectionDateRange", LORRIRIA.Helper_Classes.SerializerHelper.SerializeToDB(dateRange));

        }

        public Object SetObjectData(Object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {

            DataViewChildrenCollection dvcc = new DataViewChildrenCollection();

            List<DateRangeViewModel> dateRange = new List<DateRangeViewModel>();

            // Entries are matched by name, so either one may be absent. A missing date range
            // leaves the list empty and the times untouched.
            foreach (var serializedVariables in info)
            {
                switch (serializedVariables.Name)
                {
                    case "viewstatekeys":
                        long[] viewstatekeys = (long[])info.GetValue("viewstatekeys", typeof(long[]));
                        dvcc.AddMany(viewstatekeys.Select(c => (context.Context as ISerializerDestination).FetchDSVS(c)));
                        break;
                    case "DataViewChildrenCollectionDateRange":
                        dateRange = (List<DateRangeViewModel>)LORRIRIA.Helper_Classes.SerializerHelper.DeserializeFromDB((byte[])info.GetValue("DataViewChildrenCollectionDateRange", typeof(byte[])));
                        break;
                }
            }

            if (dateRange != null)
            {
                foreach (DateRangeViewModel node in dateRange)
                {
                    // If several ranges are present, the last one wins, because each pass
                    // overwrites the same three properties.
                    dvcc.StartTime = node.StartDate;
                    dvcc.EndTime = node.EndDate;
                    dvcc.TimeVisibility = node.Visible;
                }
            }

            return dvcc;
        }

        #endregion
    }
}
