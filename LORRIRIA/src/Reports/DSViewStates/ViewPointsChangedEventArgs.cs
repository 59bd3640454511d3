/*
 * Carries the points added to a view, or signals a change that is not an addition; both values are
 * fixed once constructed.
 */
using System;
using System.Collections.Generic;

namespace LORRIRIA.Reports.DSViewStates
{
    public class ViewPointsChangedEventArgs: EventArgs
    {
        private IList<DBox> _addedPoints;
        private bool _PointsAdded;

        public ViewPointsChangedEventArgs(IList<DBox> addedPoints)
        {
            PointsAdded = true;
            AddedPoints = addedPoints;
        }

        /// <summary>
        /// Used when points changed without a list of additions, so AddedPoints stays null and
        /// PointsAdded stays false.
        /// </summary>
        public ViewPointsChangedEventArgs()
        {
            AddedPoints = null;
            PointsAdded = false;
        }

        public IList<DBox> AddedPoints
        {
            get => _addedPoints;
            private set => _addedPoints = value;
        }

        public bool PointsAdded
        {
            get => _PointsAdded;
            private set => _PointsAdded = value;
        }
    }
}
