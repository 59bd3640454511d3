/*
 * Event data that carries a list of DBox points and a flag; handlers can read both, but only code
 * inside the class can assign them.
 */
using System;
using System.Collections.Generic;

namespace LORRIRIA.Reports.DSViewStates
{
    public class ViewPointsChangedEventArgs : EventArgs
    {
        private IList<DBox> _addedPoints;
        private bool _pointsAdded;
        /// <summary>
        /// Null until assigned, because the backing field has no initializer.
        /// </summary>
        public IList<DBox> AddedPoints
        {
            get { return _addedPoints; }
            private set
            {
                _addedPoints = value;
            }
        }
        public bool PointsAdded
        {
            get { return _pointsAdded; }
            private set { _pointsAdded = value; }
        }
    }
}
