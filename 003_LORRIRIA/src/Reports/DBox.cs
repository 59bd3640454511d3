using System;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// One value of a view state, boxed so that a row or an adorner can hold the point itself.
    /// </summary>
    [Serializable]
    public class DBox
    {
        public DBox()
        {
        }

        public DBox(double value)
        {
            Value = value;
        }

        public double Value { get; set; }

        /// <summary>
        /// The value the grid shows for the point.
        /// </summary>
        public double HighPoint
        {
            get { return Value; }
        }
    }
}
