using System.ComponentModel;

namespace VelleNix.Communications
{
    /// <summary>
    /// USB device ids 
    /// </summary>
    public enum USBDevice
    {
        #region Board USB

        /// <summary>
        /// IFC200
        /// </summary>
        [Description("USB Logger Interface")]
        IFC200 = 0x451 /*1105*/,

        /// <summary>
        /// IFC200A
        /// </summary>
        [Description("USB Logger Interface")]
        IFC200A = 0x452 /*1106*/,

        /// <summary>
        /// IFC300
        /// </summary>
        [Description("USB Docking Station")]
        IFC300 = 0x46A /*1130*/,

        /// <summary>
        /// IFC400
        /// </summary>
        [Description("USB Docking Station")]
        IFC400 = 0x4B6 /*1206*/,

        /// <summary>
        /// RFC1000
        /// </summary>
        [Description("USB Wireless Adapter")]
        RFC1000 = 0x4AA,

        /// <summary>
        /// IFC203
        /// </summary>
        [Description("USB Docking Station")]
        IFC203 = 0x4AB /*1195*/,

        /// <summary>
        /// IFC400 cal
        /// </summary>
        [Description("Pr140 Calibration Connector")]
        IFC400_CalEdition = 0x4B5 /*1205*/,
        #endregion

        #region Internal USB
        /// <summary>
        /// Iusb
        /// </summary>
        [Description("Internal USB Interface")]
        IUSB = 0x1,

        /// <summary>
        /// RFOT
        /// </summary>
        [Description("Internal USB Interface")]
        RFOT_HID = 0x2,
        #endregion

        #region Mux
        ///<summary>
        /// IFC406
        /// </summary>
        [Description("USB Mux Adapter")]
        IFC406_0 = 0xA,

        ///<summary>
        /// IFC406
        /// </summary>
        [Description("USB Mux Adapter")]
        IFC406_1 = 0xB,

        ///<summary>
        /// IFC406
        /// </summary>
        [Description("USB Mux Adapter")]
        IFC406_2 = 0xC,

        ///<summary>
        /// IFC406
        /// </summary>
        [Description("USB Mux Adapter")]
        IFC406_3 = 0xD,

        ///<summary>
        /// IFC406
        /// </summary>
        [Description("USB Mux Adapter")]
        IFC406_4 = 0xE,

        ///<summary>
        /// IFC406
        /// </summary>
        [Description("USB Mux Adapter")]
        IFC406_5 = 0xF,
        #endregion

        /// <summary>
        /// LoRa
        /// </summary>
        [Description("LoRa Module")]
        LoRa_HID = 0x3,

    }
}
