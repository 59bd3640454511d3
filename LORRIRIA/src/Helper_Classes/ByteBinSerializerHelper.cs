/*
 * Stores a graph of report objects by serializing each object separately into GZip-compressed
 * binary bytes. SerializedObjects and SerializedBytes are parallel lists, and a key is an index
 * into both. Only the bytes are serialized with the helper, so after loading, each accessor
 * rebuilds the object list as nulls and FetchObject recreates objects lazily. Deserialize restores
 * a whole helper and returns its last stored object. graphKeys records the keys of stored reports
 * for lookup by position.
 */
using LORRIRIA.PrivateLabel;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

namespace LORRIRIA.Helper_Classes
{
    [Serializable()]
    public class ByteBinSerializerHelper : ISerializerDestination
    {
        [field: NonSerialized]
        public event EventHandler<ReportSavedEventArgs> ReportSaved;

        public List<object> SerializedObjects
        {
            get { return _serializedObjects; }
        }
        /// <summary>
        /// Not serialized, so it is null after the helper is restored. That is why each accessor
        /// recreates it as a list of nulls the same length as SerializedBytes.
        /// </summary>
        [NonSerialized]
        private List<object> _serializedObjects;

        public List<byte[]> SerializedBytes
        {
            get { return _serializedBytes; }
            private set { _serializedBytes = value; }
        }
        private List<byte[]> _serializedBytes;

        /// <summary>
        /// Keys of stored MTReports in the order they were stored. It is serialized with the
        /// helper, so ReportCount and FetchReportByKey still work after loading.
        /// </summary>
        private List<int> graphKeys = new List<int>();

        #region Constructors
        public ByteBinSerializerHelper()
        {
            SerializedBytes = new List<byte[]>();
            _serializedObjects = new List<object>();
        }
        #endregion

        #region Properties
        public int ReportCount
        {
            get { return graphKeys.Count; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The report must already be stored. IndexOf returns -1 otherwise and the indexer throws.
        /// The report's slot is re-serialized before ReportSaved is raised.
        /// </summary>
        public void UpdateReport(MTReport report)
        {
            SerializedBytes[SerializedObjects.IndexOf(report)] = DoSerialize(report);

            OnReportSaved(report);
        }

        public long StoreObject(IReportModifications o)
        {
            if (_serializedObjects == null)
            {
                _serializedObjects = new List<object>(new object[SerializedBytes.Count]);
            }

            // An object that is already stored is re-serialized in place only when it reports
            // Modified. The object overload then returns its existing key.
            if (SerializedObjects.Contains(o) && o.Modified)
                SerializedBytes[SerializedObjects.IndexOf(o)] = DoSerialize(o);

            long key = StoreObject((object)o);

            //Keep a list of all the graph keys so we can fetch the graph by index later
            if (o is MTReport)
                graphKeys.Add((int)key);

            return key;
        }

        /// <summary>
        /// Equality decides whether an object is already stored. For example, on an empty helper,
        /// storing A gives key 0 and storing B gives key 1. Storing A again returns 0 without
        /// re-serializing.
        /// </summary>
        public long StoreObject(object o)
        {
            if (_serializedObjects == null)
            {
                _serializedObjects = new List<object>(new object[SerializedBytes.Count]);
            }

            if (SerializedObjects.Contains(o))
            {
                return SerializedObjects.IndexOf(o);
            }

            SerializedObjects.Add(o);
            // A null placeholder keeps the two lists the same length before the new slot is filled
            // with the serialized bytes.
            SerializedBytes.Add(null);
            SerializedBytes[SerializedObjects.IndexOf(o)] = DoSerialize(o);
            return SerializedObjects.IndexOf(o);
        }

        /// <summary>
        /// A null slot means the object has not been rebuilt yet. It is decompressed once and
        /// cached, so later fetches return the same instance. A key outside the list throws.
        /// </summary>
        private object FetchObject(long key)
        {
            if (_serializedObjects == null)
            {
                _serializedObjects = new List<object>(new object[SerializedBytes.Count]);
            }

            if (SerializedObjects[(int)key] == null)
            {
                object o = DeserializeFromFile(SerializedBytes[(int)key]);
                SerializedObjects[(int)key] = o;
            }

            return SerializedObjects[(int)key];
        }

        public ViewStateBase FetchDSVS(long key)
        {
            return (ViewStateBase)FetchObject(key);
        }

        public MTReport FetchReport(long key)
        {
            var report = ((MTReport)FetchObject((int)key));
            // Marks the report as coming from this collection, with this helper as its saver.
            report.LastSaveDestination = SaveDestination.Collection;
            report.CollectionSaver = this;
            return report;
        }

        /// <summary>
        /// The key here is a position in graphKeys, not a storage key. For example, with reports
        /// stored at keys 0 and 3, FetchReportByKey(1) fetches key 3 and sets DatabaseKey to 1.
        /// </summary>
        public MTReport FetchReportByKey(long key)
        {
            var report = FetchReport(graphKeys[(int)key]);
            report.DatabaseKey = key;
            return report;
        }

        public DataViewChildrenCollection FetchChildrenCollection(long key)
        {
            return ((DataViewChildrenCollection)FetchObject(key));
        }

        /// <summary>
        /// The slot is expected to hold a DatasetHelper. The caller gets the dataset it populates.
        /// </summary>
        public VelleNix.Dataset FetchDataset(long key)
        {
            return ((DatasetHelper)FetchObject(key)).GetPopulatedDataset();
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// The bytes hold a compressed serialized helper, not a single object. After the helper is
        /// rebuilt, DoDeserialize returns the last stored object.
        /// </summary>
        public static object Deserialize(byte[] inBytes)
        {
            object o;

            using (MemoryStream str = new MemoryStream(inBytes))
            using (GZipStream zStr = new GZipStream(str, CompressionMode.Decompress))
            {
                BinaryFormatter binF = new BinaryFormatter
                {
                    Binder = new VersionTolerantBinder()
                };

                ByteBinSerializerHelper helper = (ByteBinSerializerHelper)binF.Deserialize(zStr);

                str.Close();

                o = helper.DoDeserialize();
            }

            return o;
        }
        #endregion

        #region NonStatic Methods
        /// <summary>
        /// Reads one object's bytes. The surrogate selector and the streaming context both carry
        /// this helper. Simple assembly naming and VersionTolerantBinder are used for type lookup.
        /// </summary>
        public object DeserializeFromFile(byte[] datastream)
        {
            using (MemoryStream str = new MemoryStream(datastream))
            using (GZipStream zStr = new GZipStream(str, CompressionMode.Decompress, false))
            {
                SurrogateSelector ss = SerializerHelper.GetSurrogateSelector(this);
                ss.AddSurrogate(typeof(DataViewChildrenCollection), new StreamingContext(StreamingContextStates.All, this), new LORRIRIA.Serializer.DataViewChildrenCollectionSurrogate());

                BinaryFormatter binF = new BinaryFormatter(ss, new StreamingContext(StreamingContextStates.File, this))
                {
                    AssemblyFormat = FormatterAssemblyStyle.Simple,
                    Binder = new VersionTolerantBinder()
                };

                object o = binF.Deserialize(zStr);

                str.Close();
                return o;
            }
        }

        /// <summary>
        /// Resets the cache to nulls and fetches the last index. An empty SerializedBytes gives
        /// index -1, which throws.
        /// </summary>
        public object DoDeserialize()
        {
            _serializedObjects = new List<object>(new object[SerializedBytes.Count]);
            return this.FetchObject(SerializedObjects.Count - 1);
        }


        private byte[] DoSerialize(object set)
        {
            using (MemoryStream str = new MemoryStream())
            using (GZipStream zStr = new GZipStream(str, CompressionMode.Compress, false))
            {
                ByteBinSerializerHelper helper = this;

                SurrogateSelector ss = SerializerHelper.GetSurrogateSelector(helper);
                ss.AddSurrogate(typeof(DataViewChildrenCollection), new StreamingContext(StreamingContextStates.All, helper), new LORRIRIA.Serializer.DataViewChildrenCollectionSurrogate());

                BinaryFormatter binF = new BinaryFormatter(ss, new StreamingContext(StreamingContextStates.File, helper));

                binF.Serialize(zStr, set);

                // Closing the GZip stream flushes the compressed data and its footer. ToArray
                // still works on the closed MemoryStream.
                zStr.Close();

                return str.ToArray();
            }
        }
        #endregion

        #region Events
        private void OnReportSaved(MTReport report)
        {
            // The null-conditional invoke skips raising the event when there are no subscribers.
            ReportSaved?.Invoke(this, new ReportSavedEventArgs(report));
        }
        #endregion
    }
}
