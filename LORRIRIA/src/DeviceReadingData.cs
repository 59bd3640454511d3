/*
 * Carries one reading value with an annotation and a status, and converts implicitly to the
 * driver's ReadingData so it can be passed wherever that type is expected.
 */
namespace LORRIRIA
{
    /// <summary>
    /// A single reading value with its annotation and status.
    /// </summary>
    internal struct DeviceReadingData
    {
        private double _value;
        private string _annotation;
        private VelleNix.Device.ReadingStatus _status;

        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string Annotation
        {
            get { return _annotation; }
            set { _annotation = value; }
        }

        public VelleNix.Device.ReadingStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public override string ToString()
        {
            return string.Format("", Value, Annotation, Status);
        }

        /// <summary>
        /// The driver's constructor takes value, status and annotation in that order, which differs
        /// from the property order here.
        /// </summary>
        public static implicit operator VelleNix.Device.ReadingData(DeviceReadingData reading)
        {
            return new VelleNix.Device.ReadingData(reading.Value, reading.Status, reading.Annotation);
        }
    }
}
