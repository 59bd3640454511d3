/*
 * Serializes a DataViewChildrenCollection by storing only its date range, wrapped in a one-element
 * list and turned into bytes by SerializerHelper. Deserializing builds a new collection and copies
 * start, end and visibility back from that list, without restoring any children.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using LORRIRIA.Reports.Grid;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Serializes only the date range of a <see cref="DataViewChildrenCollection"/>.
    /// </summary>
    internal sealed class DataViewDateRangeSerializationSurrogate : ISerializationSurrogate
    {
        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            DataViewChildrenCollection dvcc = obj as DataViewChildrenCollection;
            // The single range goes into a list so the stored bytes have the list shape that
            // SetObjectData casts back to.
            List<DateRangeViewModel> tempDateRanges = new List<DateRangeViewModel>();
            tempDateRanges.Add(dvcc.DateRangeVM);

            info.AddValue(LORRIRIA.Properties.SerializationVals.DataViewDateRangeVM, Helper_Classes.SerializerHelper.SerializeToDB(tempDateRanges));
        }

        /// <summary>
        /// The obj argument is ignored and a fresh collection is returned.
        /// </summary>
        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            DataViewChildrenCollection result = new DataViewChildrenCollection();
            List<DateRangeViewModel> tempDateRangesList = new List<DateRangeViewModel>();

            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            // Scanning the entries instead of calling GetValue directly means a missing entry
            // leaves the list empty instead of throwing.
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Name == LORRIRIA.Properties.SerializationVals.DataViewDateRangeVM)
                {
                    tempDateRangesList = (List<DateRangeViewModel>)Helper_Classes.SerializerHelper.DeserializeFromDB((byte[])info.GetValue(LORRIRIA.Properties.SerializationVals.DataViewDateRangeVM, typeof(byte[])));
                }
            }

            // A null result skips copying; with several ranges the last one wins.
            if (tempDateRangesList != null)
            {
                foreach (DateRangeViewModel dateRange in tempDateRangesList)
                {
                    result.StartTime = dateRange.StartDate;
                    result.EndTime = dateRange.EndDate;
                    result.TimeVisibility = dateRange.Visible;
                }
            }
            return result;
        }
    }
}
