/*
 * Serializes a DataViewChildrenCollection by storing only its date range view model, and restores
 * a new collection from it. GetObjectData wraps the view model in a one-item list, turns the list
 * into bytes through SerializerHelper and stores them under the name DateRange. SetObjectData
 * reads that entry back and copies the start time, end time and visibility into a fresh
 * collection.
 */
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;

sealed class DateRangeSurrogate : ISerializationSurrogate
{
    #region ISerializationSurrogate Members
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
        // obj must be a DataViewChildrenCollection; otherwise dV is null and the next Add throws.
        DataViewChildrenCollection dV = obj as DataViewChildrenCollection;

        List<DateRangeViewModel> DateRange = new List<DateRangeViewModel>();
        DateRange.Add(dV.DateRangeVM);

        info.AddValue(nameof(DataViewChildrenCollection.DateRange), SerializerHelper.SerializeToDB(DateRange));
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        // The obj passed in is not used; the returned object replaces it.
        DataViewChildrenCollection dV = new DataViewChildrenCollection();


        List<DateRangeViewModel> DateRange = new List<DateRangeViewModel>();
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Entries with other names are skipped. Without a DateRange entry the list stays empty
            // and the collection keeps its defaults.
            if (enumerator.Current.Name == nameof(DataViewChildrenCollection.DateRange))
            {
                DateRange = (List<DateRangeViewModel>)SerializerHelper.DeserializeFromDB((byte[])info.GetValue(nameof(DataViewChildrenCollection.DateRange), typeof(byte[])));
            }
        }

        if (DateRange != null)
        {
            // Each item overwrites the same three properties, so with several items the last one
            // wins.
            foreach (DateRangeViewModel dr in DateRange)
            {
                dV.StartTime = dr.StartDate;
                dV.EndTime = dr.EndDate;
                dV.TimeVisibility = dr.Visible;
            }
        }

        return dV;
    }
    #endregion
}
