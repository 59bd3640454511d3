/*
 * A view state for the raw data table that, when built, asks the user for a file in an open-file
 * dialog and loads its lines as value and time pairs. Statuses come from an initially empty
 * dictionary exposed through IteratorHelper, and alarms start empty. Unit changes, value
 * preparation and annotations do nothing, and every unit is accepted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using static VelleNix.Device;
using VelleNix.Units;
using System.Windows;
using System.Windows.Controls;
using LORRIRIA.Reports.Alarms;
using LORRIRIA.Reports.DSViewStates;
using System.CodeDom.Compiler;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// DataViewState for the data table itself
    /// </summary>
    internal class DataViewTableState : ViewStateBase
    {
        private List<DateTime> _time = new List<DateTime>();
        /// <summary>
        /// Passed to IteratorHelper together with GetSetLength, which supplies the value count.
        /// </summary>
        private Dictionary<int, ReadingStatus> _statuses = new Dictionary<int, ReadingStatus>();
        private Helper_Classes.IteratorHelper<ReadingStatus> _statusIter;
        private IList<AlarmTypes> _alarms = new List<AlarmTypes>();

        public DataViewTableState()
        {
            //initialize dummy data:
            Microsoft.Win32.OpenFileDialog d = new Microsoft.Win32.OpenFileDialog();
            // If the dialog is cancelled, _values and _time keep their prior contents and only the
            // format is set.
            if (d.ShowDialog().GetValueOrDefault())
            {
                string[] fileLines = System.IO.File.ReadAllLines(d.FileName);
                string[] fields;
                List<DateTime> times = new List<DateTime>();
                List<DBox> values = new List<DBox>();

                foreach (string line in fileLines)
                {
                    // Field 0 is the value and field 1 the timestamp, e.g. "12.5,<time>" gives a
                    // DBox of 12.5; a line with fewer than two fields or unparsable text throws,
                    // and both parses use the current culture.
                    fields = line.Split(new char[] {','});
                    times.Add(DateTime.Parse(fields[1]));
                    values.Add(new DBox(Double.Parse(fields[0])));
                }

                _values = new ObservableCollection<DBox>(values);
                _time = times;
            }
            // One decimal place, e.g. 12.53 shows as 12.5.
            ValueStringFormat = "F1";
        }

        public override IList<DateTime> Time
        {
           get { return _time; }
        }

        public override IList<ReadingStatus> Status
        {
            // Built on first access and reused afterwards.
            get { return _statusIter ?? (_statusIter = new Helper_Classes.IteratorHelper<ReadingStatus>(_statuses, GetSetLength)); }
        }

        public override IList<AlarmTypes> Alarms
        {
            get { return _alarms; }
        }

        private int GetSetLength()
        {
            // Passed as a delegate, so the count is read from _values when asked rather than fixed
            // at creation.
            return _values.Count;
        }

        #region Unused

        protected override void PrepareValues()
        {
        }

        protected override void OnUnitChanged()
        {
        }
        #endregion

        public override string ChannelHeaderText
        {
            get { return LORRIRIA.Properties.Resources.ChannelHeaderCSV; }
        }


        protected override void GetAnnotations() { }
        #region Validates 


        protected override bool ValidateUnit(VelleNix.Units.Unit newUnit)
        {
            return true;
        }

        #endregion

    }
}
