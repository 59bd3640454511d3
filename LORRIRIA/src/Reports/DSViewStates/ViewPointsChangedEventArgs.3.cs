/*
 * Event data for a change in view points: it carries either a list of added DBox points with
 * PointsAdded true, or no list with PointsAdded false.
 */
using System;
using System.Collections.Generic;
using LORRIRIA.Reports.Domain.Model.Boxes;

namespace LORRIRIA.Reports.DSViewStates
{
    public class ViewPointsChangedEventArgs : EventArgs
    {
        public ViewPointsChangedEventArgs(IList<DBox> addedPoints)
        {
            PointsAdded = true;
            AddedPoints = addedPoints;
        }

        /// <summary>
        /// Here AddedPoints is null, so handlers should test PointsAdded before reading the list.
        /// </summary>
        public ViewPointsChangedEventArgs()
        {
            AddedPoints = null;
            PointsAdded = false;
        }

        public IList<DBox> AddedPoints { get; private set; }

        public bool PointsAdded { get; private set; }
    }
}
