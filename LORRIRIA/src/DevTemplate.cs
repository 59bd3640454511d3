/*
 * A serializable template that pairs a name with a Device. Only the name and the device's
 * model-info and configuration byte arrays are stored. When deserialized, the device is rebuilt as
 * a virtual device from those two arrays.
 */
using VelleNix;
using System;
using System.Runtime.Serialization;

namespace LORRIRIA
{
    [Serializable]
    public partial class DevTemplate : ISerializable
    {
        private string _template;
        private Device _device;

        public DevTemplate()
        {
        }

        /// <summary>
        /// Called during deserialization. The keys must match those written by GetObjectData.
        /// </summary>
        private DevTemplate(SerializationInfo info, StreamingContext context) : this()
        {
            Name = info.GetString(@"Name");
            byte[] modelInfo = (byte[])info.GetValue("DeviceModelInfo", typeof(byte[]));
            byte[] configuration = (byte[])info.GetValue("DeviceConfig", typeof(byte[]));

            // The restored template holds a virtual device built from the stored bytes, not the
            // device it was saved from.
            Device = Device.CreateVirtualDevice(modelInfo, configuration);
        }

        public string Name
        {
            get { return _template; }
            set { _template = value; }
        }

        public Device Device
        {
            get { return _device; }
            set { _device = value; }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Device must be set before serializing, because its ModelInfo and Configuration are read
        /// here.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Name", Name);
            info.AddValue("DeviceModelInfo", Device.ModelInfo);
            info.AddValue("DeviceConfig", Device.Configuration);
        }
    }
}
