/*
 * Holds the boot-count warning settings for one model: a major revision range and two thresholds,
 * one for a notification and one for a popup. It only stores the values and never compares or
 * checks them.
 */
namespace LORRIRIA
{
    public sealed class BootCountWarnSettings
    {
        int _Model;
        int _MajorRevMin;
        /// <summary>
        /// A null value means no upper revision bound is stored.
        /// </summary>
        int? _MajorRevMax;
        int _NotificationThreshold;
        int _PopupThreshold;
        
        public int Model
        {
            get { return _Model; }
            set { _Model = value; }
        }

        public int MajorRevMin
        {
            get { return _MajorRevMin; }
            set { _MajorRevMin = value; }
        }

        public int? MajorRevMax
        {
            get { return _MajorRevMax; }
            set { _MajorRevMax = value; }
        }

        public int NotificationThreshold
        {
            get { return _NotificationThreshold; }
            set { _NotificationThreshold = value; }
        }

        public int PopupThreshold
        {
            get { return _PopupThreshold; }
            set { _PopupThreshold = value; }
        }
    }
}
