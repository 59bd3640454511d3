/*
 * Serialization surrogate for Device. Saving keeps only the configuration bytes and the model
 * information bytes. Loading turns those two arrays into a new virtual device rather than filling
 * in the object it is given.
 */
using System;
using System.Data.SQLite;
using System.Runtime.Serialization;
using System.Security;
using VelleNix;
using VelleNix.Units;
using ObdaLio;
using LORRIRIA.Properties;
using LORRIRIA.Reports;

namespace LORRIRIA
{
    /// <summary>
    /// This class handles the serializing (and de-) for the Device Object 
    /// </summary>
    sealed class DeviceSerializationHelper : ISerializationSurrogate
    {
        /// <summary>
        /// The object passed in must be a Device; any other type makes the as-casts yield null and
        /// the property access throw.
        /// </summary>
        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            info.AddValue(Resources.StrConfiguration, (obj as Device).Configuration);
            info.AddValue(Resources.StrModelInformation, (obj as Device).ModelInformation.Bytes);
        }

        /// <summary>
        /// The key names must match those used in GetObjectData. The obj argument is ignored, and
        /// the newly created device is returned in its place.
        /// </summary>
        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            byte[] modelInformation = (byte[])info.GetValue(Resources.StrModelInformation, typeof(byte[]));
            byte[] configuration = (byte[])info.GetValue(Resources.StrConfiguration, typeof(byte[]));
            
            return Device.CreateVirtualDevice(modelInformation, configuration);
        }
    }
}
