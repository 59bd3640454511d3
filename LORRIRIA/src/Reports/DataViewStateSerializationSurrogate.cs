using System.Collections.Generic;
using System.Linq;
using static VelleNix.Device;
using System.Runtime.Serialization;
using VelleNix.Units;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.Grid;

namespace LORRIRIA.Reports
{
    class DataViewStateSerializationSurrogate : ISerializationSurrogate
    {
        /// <summary>
        ///Populates the specified <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="obj">The object to populate the <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with data.</param>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            DataViewChildrenCollection dvcc = obj as DataViewChildrenCollection;
            long[] tempLongArr = dvcc.Select(a => (context.Context as ISerializerDestination).StoreObject(a)).ToArray();
            List<DateRangeViewModel> tempDateRanges = new List<DateRangeViewModel>();
            tempDateRanges.Add(dvcc.DateRangeVM);

            info.AddValue(LORRIRIA.Properties.SerializationVals.DataViewChildrenSerializationIDs, tempLongArr);

            info.AddValue(LORRIRIA.Properties.SerializationVals.DataViewDateRangeVM, Helper_Classes.SerializerHelper.SerializeToDB(tempDateRanges));
        }

        /// <summary>
        ///Populates the object using the information in the <see cref="T:System.Runtime.Serialization.SerializationInfo" />.
        /// </summary>
        /// <param name="obj">The object to populate.</param>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> to populate the data from.</param>
        /// <param name="context">The context for the deserialization.</param>
        /// <param name="selector">The <see cref="T:System.Runtime.Serialization.ISurrogateSelector" /> to use, if chaining surrogates together.</param>
        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            DataViewChildrenCollection result = new DataViewChildrenCollection();
            {
                List<DateRangeViewModel> tempDateRangesArr = new List<DateRangeViewModel>();

                SerializationInfoEnumerator enumerator = info.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    SerializationEntry entry = enumerator.Current;
                    switch (entry.Name)
                    {
                        case LORRIRIA.Properties.SerializationVals.DataViewChildrenSerializationIDs:
                            long[] tempLongArr = ((long[])info.GetValue(LORRIRIA.Properties.SerializationVals.DataViewChildrenSerializationIDs, typeof(long[])));
                            result.AddMany(tempLongArr.Select(id => (context.Context as ISerializerDestination).FetchDSVS(id)));
                            break;
                        case LORRIRIA.Properties.SerializationVals.DataViewDateRangeVM:
                            tempDateRangesArr = (List<DateRangeViewModel>)Helper_Classes.SerializerHelper.DeserializeFromDB((byte[])info.GetValue(LORRIRIA.Properties.SerializationVals.DataViewDateRangeVM, typeof(byte[])));
                            break;
                    }
                }
                List<DateRangeViewModel> tempDateRangesList = tempDateRangesArr;
                if (tempDateRangesList != null)
                {
                    foreach (DateRangeViewModel dateRange in tempDateRangesList)
                    {
                        result.StartTime = dateRange.StartDate;
                        result.EndTime = dateRange.EndDate;
                        result.TimeVisibility = dateRange.Visible;
                    }
                }
            }
            return result;
        }
    }
}
