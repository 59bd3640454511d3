/*
 * Turns object graphs into GZip-compressed BinaryFormatter bytes and back, for a database target,
 * a .dataset file target and a preferences file on disk. Each formatter uses a chain of surrogate
 * selectors so that types such as Dataset, Device and Unit are handled by custom surrogates. Each
 * formatter also writes assembly names without versions and resolves types through
 * VersionTolerantBinder. The DB and file pairs differ in the StreamingContext state and in the
 * helper object handed to surrogates as context, so a byte array is read back with the method
 * matching the one that wrote it.
 */
using VelleNix;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using LORRIRIA.Reports;

namespace LORRIRIA.Helper_Classes
{
    public static class SerializerHelper
    {
        #region Public API

        /// <summary>
        /// Serializes an object graph into a GZip compressed binary byte stream for storage in the PRIRONOR Cloud.
        /// </summary>
        public static byte[] SerializeToDB(object set)
        {
            // The GZip stream wraps the memory stream and, since leaveOpen is false, closes it as
            // well when it is closed or disposed.
            using (MemoryStream memoryStream = new MemoryStream())
            using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress, false))
            {
                //create a serialization helper.  The helper is used by surrogates to perform serialization.
                DBSerializerHelper serializationHelper = new DBSerializerHelper();

                // The helper travels in StreamingContext.Context, so surrogates that receive this
                // context can reach it. The Persistence state marks this as the database path, as
                // opposed to the File state used for .dataset data.
                BinaryFormatter formatter = new BinaryFormatter(GetSurrogateSelector(serializationHelper), new StreamingContext(StreamingContextStates.Persistence, serializationHelper))
                {
                    AssemblyFormat = FormatterAssemblyStyle.Simple,// for deployment simplicity. avoid version matching. (to use default use: FormatterAssemblyStyle.Full)
                    Binder = new VersionTolerantBinder()
                };
                formatter.Serialize(gzipStream, set);

                // Closing the GZip stream flushes the last compressed block and the footer, so
                // reading the buffer before this would give incomplete data. MemoryStream.ToArray
                // still works after the memory stream has been closed along with it.
                gzipStream.Close();

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Serializes an object graph into a GZip compressed binary byte stream for storage for a .dataset file format.
        /// </summary>
        public static byte[] SerializeToFile(object set)
        {
            byte[] returnVal;
            using (MemoryStream memoryStream = new MemoryStream())
            using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress, false))
            {
                // No helper is passed here, so surrogates see a null Context object when writing a
                // file, while DeserializeFromFile supplies a ByteBinSerializerHelper.
                BinaryFormatter formatter = new BinaryFormatter(GetSurrogateSelector(null), new StreamingContext(StreamingContextStates.File))
                {
                    AssemblyFormat = FormatterAssemblyStyle.Simple,     // for deployment simplicity. avoid version matching. (to use default use: FormatterAssemblyStyle.Full)
                    Binder = new VersionTolerantBinder()
                };
                formatter.Serialize(gzipStream, set);

                // As in the DB path, the compressed data is only complete once the GZip stream is
                // closed, so this has to happen before the copy below.
                gzipStream.Close();

                returnVal = memoryStream.ToArray();
            }
            return returnVal;
        }

        /// <summary>
        /// Creates a surrogate selector to handle serialization of specific types.
        /// </summary>
        internal static SurrogateSelector GetSurrogateSelector(ISerializerDestination helper)
        {
            // Lookup order is this selector, then deviceSelector, then unitSelector, because
            // SurrogateSelector.GetSurrogate checks its own table before asking the next selector
            // in its chain.
            var selector = new SurrogateSelector();

            // Registering with StreamingContextStates.All lets the surrogate match whatever state
            // the formatter uses, Persistence or File.
            selector.AddSurrogate(typeof(Dataset), new StreamingContext(StreamingContextStates.All, helper), new DatasetSurrogate());

            DeviceSurrogateSelector deviceSelector = new DeviceSurrogateSelector();
            deviceSelector.AddSurrogate(typeof(Device), new StreamingContext(StreamingContextStates.All, helper), new DeviceSerializationSurrogate());

            UnitSurrogateSelector unitSelector = new UnitSurrogateSelector();
            unitSelector.AddSurrogate(typeof(VelleNix.Units.Unit), new StreamingContext(StreamingContextStates.All, helper), new LORRIRIA.Settings.UnitSerializationSurrogate());

            // Chaining links the selector objects by reference, so surrogates added to
            // deviceSelector after this point, as below, are still found.
            deviceSelector.ChainSelector(unitSelector);
            selector.ChainSelector(deviceSelector);

            if (helper is DBSerializerHelper)
            {
                deviceSelector.AddSurrogate(typeof(DataViewChildrenCollection), new StreamingContext(StreamingContextStates.All, helper), new DataViewChildrenCollectionSerializationSurrogate());
            }
            else
            {
                deviceSelector.AddSurrogate(typeof(DataViewChildrenCollection), new StreamingContext(StreamingContextStates.All, helper), new DataViewChildrenCollectionSerializationSurrogate());
            }

            return selector;
        }

        /// <summary>
        /// Deserializes an object graph from a datastream
        /// </summary>
        public static object DeserializeFromDB(byte[] datastream)
        {
            using (MemoryStream memoryStream = new MemoryStream(datastream))
            using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Decompress, false))
            {
                DBSerializerHelper serializationHelper = new DBSerializerHelper();
                // This uses the same context state and helper type as SerializeToDB, so surrogates
                // see the same setup when reading as when writing.
                var binaryFormatter = new BinaryFormatter(GetSurrogateSelector(serializationHelper), new StreamingContext(StreamingContextStates.Persistence, serializationHelper))
                {
                    AssemblyFormat = FormatterAssemblyStyle.Simple, // for deployment simplicity. avoid version matching. (to use default use: FormatterAssemblyStyle.Full)
                    Binder = new VersionTolerantBinder()
                };
                // Exceptions from decompression or deserialization are not caught here and reach
                // the caller.
                var returnVal = binaryFormatter.Deserialize(gzipStream);
                memoryStream.Close();
                return returnVal;
            }
        }

        /// <summary>
        /// Deserializes an object graph from a datastream for .dataset file format.
        /// </summary>
        public static object DeserializeFromFile(byte[] datastream)
        {
            using (MemoryStream memoryStream = new MemoryStream(datastream))
            using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Decompress, false))
            {
                // Reading .dataset data supplies a ByteBinSerializerHelper as context, with the
                // File state matching SerializeToFile.
                ByteBinSerializerHelper serializationHelper = new ByteBinSerializerHelper();
                BinaryFormatter binaryFormatter = new BinaryFormatter(GetSurrogateSelector(serializationHelper), new StreamingContext(StreamingContextStates.File, serializationHelper))
                {
                    AssemblyFormat = FormatterAssemblyStyle.Simple,     // for deployment simplicity. avoid version matching. (to use default use: FormatterAssemblyStyle.Full)
                    Binder = new VersionTolerantBinder()
                };
                var returnVal = binaryFormatter.Deserialize(gzipStream);

                memoryStream.Close();
                return returnVal;
            }
        }

        #endregion //Public API

        #region Preferences File

        /// <summary>
        /// Writes the settings straight to disk, and FileMode.Create replaces any existing file of
        /// that name. Passing the same useUnitSelector value that DeserializePreferencesFile later
        /// gets keeps Unit values going through the same surrogate on both sides.
        /// </summary>
        public static void SerializePreferencesFile(string fileName, object settings, bool useUnitSelector = false)
        {
            using (Stream stream = File.Open(fileName, FileMode.Create, FileAccess.Write))
            using (GZipStream gzipStream = new GZipStream(stream, CompressionMode.Compress, false))
            {
                CreateBinaryFormatter(useUnitSelector).Serialize(gzipStream, settings);
                gzipStream.Close();
                stream.Close();
            }
        }

        /// <summary>
        /// Returns null when the file is missing, or when reading or deserializing throws
        /// IOException or SerializationException. Other exception types reach the caller.
        /// </summary>
        public static object DeserializePreferencesFile(string fileName, bool useUnitSelector = false)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }

            object returnVal = null;
            try
            {
                // FileShare.Read lets other readers open the file at the same time but keeps
                // writers out while it is open.
                using (Stream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (GZipStream gzipStream = new GZipStream(stream, CompressionMode.Decompress, false))
                {
                    returnVal = CreateBinaryFormatter(useUnitSelector).Deserialize(gzipStream);
                    gzipStream.Close();
                    stream.Close();
                }
            }
            catch (IOException)
            {
                returnVal = null;
            }
            catch (SerializationException)
            {
                returnVal = null;
            }

            return returnVal;
        }

        /// <summary>
        /// Builds the preferences formatter. It works like GetSurrogateSelector, but no context
        /// carries a helper, there is no DataViewChildrenCollection surrogate and the Unit
        /// surrogate is added only on request.
        /// </summary>
        private static BinaryFormatter CreateBinaryFormatter(bool useUnitSelector)
        {
            var selector = new SurrogateSelector();

            selector.AddSurrogate(typeof(Dataset), new StreamingContext(StreamingContextStates.All), new DatasetSurrogate());

            DeviceSurrogateSelector deviceSelector = new DeviceSurrogateSelector();
            deviceSelector.AddSurrogate(typeof(Device), new StreamingContext(StreamingContextStates.All), new DeviceSerializationSurrogate());

            // When the flag is false, the chain ends at deviceSelector, so Unit objects get no
            // surrogate from this chain.
            if (useUnitSelector)
            {
                UnitSurrogateSelector unitSelector = new UnitSurrogateSelector();
                unitSelector.AddSurrogate(typeof(VelleNix.Units.Unit), new StreamingContext(StreamingContextStates.All), new LORRIRIA.Settings.UnitSerializationSurrogate());

                deviceSelector.ChainSelector(unitSelector);
            }

            selector.ChainSelector(deviceSelector);

            // Preferences use the File state whatever the flag is.
            var binFormat = new BinaryFormatter(selector, new StreamingContext(StreamingContextStates.File))
            {
                AssemblyFormat = FormatterAssemblyStyle.Simple, // for deployment simplicity. avoid version matching. (to use default use: FormatterAssemblyStyle.Full)
                Binder = new VersionTolerantBinder()
            };

            return binFormat;
        }

        #endregion //Preferences File
    }
}
