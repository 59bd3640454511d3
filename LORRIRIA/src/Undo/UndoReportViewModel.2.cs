/*
 * Holds an MTReport and exposes Undo and Redo commands for binding, which only this class can
 * replace.
 */
using System.Windows.Input;
using VelleNix.Helpers;
using LORRIRIA.Reports;

namespace LORRIRIA.Undo
{
	/// <summary>
	/// ViewModel for report undo and redo
	/// </summary>
	public class UndoReportViewModel : NotifyPropertyChangedBase
	{
		/// <summary>
		/// Report given at construction and never reassigned.
		/// </summary>
		MTReport _report;
		public UndoReportViewModel( MTReport report )
		{
			_report = report;
		}

		ICommand _undo;
		public ICommand Undo
		{
			get { return _undo; }
			private set { _undo = value; }
		}
		ICommand _redo;
		public ICommand Redo
		{
			get { return _redo; }
			private set { _redo = value; }
		}
	}

}
