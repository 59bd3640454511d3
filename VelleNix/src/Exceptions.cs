using System;
using System.Runtime.Serialization;

namespace VelleNix
{
    /// <summary>
    /// A device did not do what it was asked.
    /// </summary>
    [Serializable]
    public class DeviceException : VelleNixException
    {
        public DeviceException(string message) : base(message) { }

    }

    /// <summary>
    /// A device did not answer a command, or answered it wrongly.
    /// </summary>
    [Serializable]
    public class DeviceCommException : DeviceException
    {
        public DeviceCommException(string message) : base(message) { }
    }

    /// <summary>
    /// A device did not send its configuration in time (the program shows the configuration help
    /// topic for it rather than the general timeout one).
    /// </summary>
    [Serializable]
    public class ConfigurationUpdateTimeoutException : TimeoutException
    {
        public ConfigurationUpdateTimeoutException(string message) : base(message) { }
    }

    /// <summary>
    /// The model a device reports is not one this library drives.
    /// </summary>
    [Serializable]
    public class DeviceNotSupportedException : VelleNixException
    {
        internal DeviceNotSupportedException(ModelInformation modelInformation)
            : base(modelInformation == null ? null : modelInformation.Model.ToString())
        {
            ModelInformation = modelInformation;
        }

        internal DeviceNotSupportedException(string message, ModelInformation modelInformation)
            : base(message)
        {
            ModelInformation = modelInformation;
        }

        internal ModelInformation ModelInformation { get; private set; }

        /// <summary>
        /// Serial number of the logger whose model is not supported; empty when unknown.
        /// </summary>
        public string SerialNumber { get; private set; } = string.Empty;

        internal void AddSerial(string serialNumber)
        {
            SerialNumber = serialNumber;
        }
    }

    /// <summary>
    /// The firmware revision a device reports is not one its model class supports.
    /// </summary>
    [Serializable]
    public class DeviceRevisionNotSupportedException : DeviceNotSupportedException
    {
        public DeviceRevisionNotSupportedException(string message) : base(message, null) { }

        internal DeviceRevisionNotSupportedException(string message, ModelInformation modelInformation) : base(message, modelInformation)
        {
        }
    }

    /// <summary>
    /// A port (serial, USB, network, radio) failed.
    /// </summary>
    [Serializable]
    public class InterfaceException : VelleNixException
    {
        public InterfaceException(string message) : base(message) { }
    }

    /// <summary>
    /// The USB driver of a port returned an error.
    /// </summary>
    [Serializable]
    public class USBInterfaceException : InterfaceException
    {
        public USBInterfaceException(string message) : base(message) { }
    }

    /// <summary>
    /// A Tibbo network module refused or lost the connection.
    /// </summary>
    [Serializable]
    public class TibboException : InterfaceException
    {
        public TibboException(string message) : base(message) { }
    }

    /// <summary>
    /// The MiWi wireless network failed to reach a device.
    /// </summary>
    [Serializable]
    public class MiWiException : VelleNixException
    {
        public MiWiException(string message) : base(message) { }
    }

    /// <summary>
    /// The RFC1000 coordinator runs firmware this library cannot talk to.
    /// </summary>
    [Serializable]
    public class MiWiRFC1000VersionException : MiWiException
    {
        public MiWiRFC1000VersionException(string message) : base(message) { }
    }

    internal abstract partial class BootloaderBase
    {
        /// <summary>
        /// The bootloader of a device did not take the firmware.
        /// </summary>
        [Serializable]
        internal class BootloaderException : VelleNixException
        {
            internal BootloaderException(string message) : base(message) { }
        }
    }
}
