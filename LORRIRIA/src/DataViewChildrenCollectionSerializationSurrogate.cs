/*
 * Serializes a DataViewChildrenCollection through a surrogate that stores only its date range. The
 * DateRangeVM is wrapped in a one-item list, turned into bytes by SerializerHelper and saved under
 * one key. Deserialization reverses this into a brand-new collection.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;

internal sealed class DataViewChildrenCollectionSerializationSurrogate : ISerializationSurrogate {
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context) // Serialize

    {
        DataViewChildrenCollection DataViewChildren = obj as DataViewChildrenCollection;

        List<DateRangeViewModel> dList = new List<DateRangeViewModel>();

        // The list holds exactly one element, so the reader's loop applies a single date range.
        dList.Add(DataViewChildren.DateRangeVM);

        info.AddValue("DataViewChildrenCollectionCollectionPhase", (byte[])SerializerHelper.SerializeToDB(dList));

    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) // Deserialize
    {
        // The incoming obj is ignored and a fresh collection is returned; if the key is absent, no
        // times are set from the stream.
        DataViewChildrenCollection DVCC = new DataViewChildrenCollection();

        List<DateRangeViewModel> DateRangeList = new List<DateRangeViewModel>();

        foreach (SerializationEntry MyEntries in info) {
            if (MyEntries.Name == "DataViewChildrenCollectionCollectionPhase") {
                DateRangeList = (List<DateRangeViewModel>)SerializerHelper.DeserializeFromDB((byte[])info.GetValue("DataViewChildrenCollectionCollectionPhase", typeof(byte[])));
            }
        }

        // If several ranges were stored, each overwrites the previous one, so only the last
        // range's start, end and visibility remain.
        if (DateRangeList != null)
            foreach (DateRangeViewModel d in DateRangeList) {
                DVCC.StartTime = d.StartDate;
                DVCC.EndTime = d.EndDate;
                DVCC.TimeVisibility = d.Visible;
            }

        return DVCC;
    }
}
