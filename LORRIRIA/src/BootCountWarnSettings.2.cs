using System.Windows;
using System.Xml.Serialization;

namespace LORRIRIA
{
    /// <summary>
    /// Stores settings about when to warn of high boot count.
    /// </summary>
    public sealed class BootCountWarnSettings
    {
        private int model;
        private int majorRevMin;
        private int? majorRevMax;
        private int notifyThreshold;
        private int popupThreshold;

        /// <summary>
        /// Every property is a public get/set and the class has an implicit parameterless
        /// constructor, which lets XmlSerializer read and write it.
        /// </summary>
        public int Model { get { return model; } set { model = value; } }

        /// <summary>
        /// The major revision must be greater than or equal to this value in order for a warning to be applicable.
        /// </summary>
        public int MajorRevMin { get { return majorRevMin; } set { majorRevMin = value; } }

        /// <summary>
        /// The major revision must be less than or equal to this value in order for a warning to be applicable.
        /// </summary>
        public int? MajorRevMax { get { return majorRevMax; } set { majorRevMax = value; } }

        /// <summary>
        /// Boot count that will cause a warning to be displayed when the logger is attached.
        /// </summary>
        public int NotificationThreshold { get { return notifyThreshold; } set { notifyThreshold = value; } }

        /// <summary>
        /// Boot count that will cause a warning to be displayed when the logger is attached (ignored for now).
        /// </summary>
        public int PopupThreshold { get { return popupThreshold; } set { popupThreshold = value; } }
    }
}
