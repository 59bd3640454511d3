/*
 * Holds notification and popup thresholds for one model and a range of major revisions, as plain
 * get/set properties with no validation.
 */
namespace LORRIRIA
{
    public sealed class BootCountWarnSettings
    {
        private int _model;
        private int _majorRevMin;
        /// <summary>
        /// Unlike the minimum, the maximum revision is nullable, so it can be left unset.
        /// </summary>
        private int? _majorRevMax;
        private int _notificationThreshold;
        private int _popupThreshold;

        public int Model
        {
            get { return _model; }
            set { _model = value; }
        }

        public int MajorRevMin
        {
            get { return _majorRevMin; }
            set { _majorRevMin = value; }
        }

        public int? MajorRevMax
        {
            get { return _majorRevMax; }
            set { _majorRevMax = value; }
        }


        public int NotificationThreshold
        {
            get { return _notificationThreshold; }
            set { _notificationThreshold = value; }
        }

        public int PopupThreshold
        {
            get { return _popupThreshold; }
            set { _popupThreshold = value; }
        }

    }
}
