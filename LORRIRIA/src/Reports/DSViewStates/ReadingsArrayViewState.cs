/*
 * Builds a readings view from a comma-separated file that the user picks when the view state is
 * created. Each line gives a value and a time, stored in the base values collection and the time
 * list. Status and alarms are exposed as collections, but this code never fills them. The unit,
 * annotation and value preparation hooks do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using VelleNix;
using MTCommon;
using ObdaLio;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Alarms;
using AlarmType = VelleNix.Device.AlarmTypes;
using ReadingStatus = VelleNix.Device.ReadingStatus;

namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// Used to save the readings directly from a <see cref="Device"/>. 
    /// </summary>
    internal sealed class ReadingsArrayViewState : ViewStateBase
    {
        #region Local Fields
        /// <summary>
        /// The time values for this set of readings.
        /// </summary>
        private List<DateTime> _time = new List<DateTime>();

        /// <summary>
        /// The status values for this set of readings.
        /// </summary>
        private Dictionary<int, ReadingStatus> _status = new Dictionary<int, ReadingStatus>();
        private IteratorHelper<ReadingStatus> _stats;
        private IList<AlarmType> _alarms = new List<AlarmType>();
        #endregion  Local Fields

        public ReadingsArrayViewState()
        {
            // The dialog is modal. A cancelled or closed dialog yields false and leaves both lists
            // as initialized. A line without a comma, or with an unparsable number or time, throws
            // out of the constructor.
            var ofd = new Microsoft.Win32.OpenFileDialog();
            if (ofd.ShowDialog().GetValueOrDefault())
            {
                var lines = File.ReadAllLines(ofd.FileName);
                string[] arr;
                var timeArray = new List<DateTime>();
                var valueArray = new List<DBox>();

                foreach (var line in lines)
                {
                    // Column 0 is the value and column 1 the time. A line holding 3.25, a comma
                    // and a timestamp therefore adds 3.25 at that time; any further columns are
                    // ignored.
                    arr = line.Split(',');
                    timeArray.Add(DateTime.Parse(arr[1]));
                    valueArray.Add(new DBox(double.Parse(arr[0])));
                }

                _values = new ObservableCollection<DBox>(valueArray);
                _time = timeArray;
            }
            // F3 shows values with three decimals, for example 3.25 as 3.250.
            ValueStringFormat = "F3";
        }

        public override IList<DateTime> Time
        {
            get { return _time; }
        }

        /// <summary>
        /// The status values for this <see cref="VelleNix.Device"/>.
        /// </summary>
        public override IList<ReadingStatus> Status
        {
            get
            {
                // The status list is created on first access over the status dictionary, with its
                // length taken from the current value count through GetSetLength.
                if (_stats == null)
                    _stats = new IteratorHelper<ReadingStatus>(_status, GetSetLength);
                return _stats;
            }
        }

        /// <summary>
        /// The <see cref="AlarmType"/>'s associated with this <see cref="VelleNix.Device"/>.
        /// </summary>
        public override IList<AlarmType> Alarms
        {
            get { return _alarms; }
        }

        private int GetSetLength()
        {
            return _values.Count;
        }

        protected override void PrepareValues()
        {
        }

        protected override void OnUnitChanged()
        {
        }

        public override string ChannelHeaderText
        {
            get { return Resources.ChannelHeaderCSV; }
        }

        protected override void GetAnnotations()
        {
            //Do nothing
        }

        /// <summary>
        /// Any unit is accepted.
        /// </summary>
        protected override bool ValidateUnit(VelleNix.Units.Unit newUnit)
        {
            return true;
        }
    }
}
