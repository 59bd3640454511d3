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
        private Dictionary<int, ReadingStatus> _statuses = new Dictionary<int, ReadingStatus>();
        private Helper_Classes.IteratorHelper<ReadingStatus> _statusIter;
        private IList<AlarmTypes> _alarms = new List<AlarmTypes>();

        public DataViewTableState()
        {
            //initialize dummy data:
            Microsoft.Win32.OpenFileDialog d = new Microsoft.Win32.OpenFileDialog();
            if (d.ShowDialog().GetValueOrDefault())
            {
                string[] temp = System.IO.File.ReadAllLines(d.FileName);
                string[] lines;
                List<DateTime> _times = new List<DateTime>();
                List<DBox> _tempvals = new List<DBox>();

                foreach (string s in temp)
                {
                    lines = s.Split(new char[] {','});
                    _times.Add(DateTime.Parse(lines[1]));
                    _tempvals.Add(new DBox(Double.Parse(lines[0])));
                }

                _values = new ObservableCollection<DBox>(_tempvals);
                _time = _times;
            }
            ValueStringFormat = "F1";
        }

        public override IList<DateTime> Time
        {
           get { return _time; }
        }

        public override IList<ReadingStatus> Status
        {
            get { return _statusIter ?? (_statusIter = new Helper_Classes.IteratorHelper<ReadingStatus>(_statuses, GetSetLength)); }
        }

        public override IList<AlarmTypes> Alarms
        {
            get { return _alarms; }
        }

        private int GetSetLength()
        {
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
