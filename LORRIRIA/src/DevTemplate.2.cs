/*
 * Pairs a display name with a device so both can be stored through ISerializable. GetObjectData
 * writes the name plus the device's ModelInfo and Configuration bytes. The private constructor
 * reads the same three keys back and rebuilds the device as a virtual device from those bytes, so
 * the key names in both places must stay identical.
 */
using VelleNix;
using System;
using System.Runtime.Serialization;

namespace LORRIRIA
{
    [Serializable()]
    public partial class DevTemplate : ISerializable
    {
        #region Constructors
        private DevTemplate(SerializationInfo info, StreamingContext context) : this()
        {
            Name = (string)info.GetString("Name");
            byte[] modelInfo = (byte[])info.GetValue("ModelInfo", typeof(byte[]));
            byte[] configuration = (byte[])info.GetValue("Configuration", typeof(byte[]));
            Device = Device.CreateVirtualDevice(modelInfo, configuration);
        }
        #endregion

        #region Public Properties
        public string Name { get; set; }
        public Device Device { get; set; }
        #endregion

        #region Public Methods
        public override string ToString()
        {
            return Name;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Name", (string)Name);
            // Device must be set before serializing, because its bytes are read here.
            info.AddValue("ModelInfo", (byte[])Device.ModelInfo);
            info.AddValue("Configuration", (byte[])Device.Configuration);
        }
        #endregion
    }
}
