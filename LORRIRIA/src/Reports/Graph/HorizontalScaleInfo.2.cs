/*
 * Holds a start and end time for the horizontal axis and raises a change notification for each
 * only when its value actually changes. No ordering between the two is enforced here.
 */
using System;
using MTCommon;

namespace LORRIRIA.Reports.Graph
{
	public sealed class HorizontalScaleInfo : NotifyPropertyChangedBase
	{
		private DateTime _start;
		private DateTime _end;

		public HorizontalScaleInfo(DateTime start, DateTime end)
		{
			_start = start;
			_end = end;
		}

		public DateTime Start
		{
			get { return _start; }
			set
			{
				if (_start.Equals(value))
					return;
				_start = value;
				OnPropertyChanged("Start");
			}
		}

		public DateTime End
		{
			get { return _end; }
			set
			{
				if (_end.Equals(value))
					return;
				_end = value;
				OnPropertyChanged("End");
			}
		}
	}
}
