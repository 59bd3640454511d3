namespace VelleNix
{
    #region Using Directives

    using System;

    #endregion

    /// <summary>
    /// Thrown if an error occurs processing the device packet.
    /// </summary>
    [Serializable]
    public class DevicePacketException : VelleNixException
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePacketException"/> class.
        /// </summary>
        public DevicePacketException() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePacketException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public DevicePacketException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePacketException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public DevicePacketException(string message, Exception innerException) : base(message, innerException) { }

        #endregion
    }
}
