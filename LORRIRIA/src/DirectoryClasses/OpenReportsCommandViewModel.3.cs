/*
 * Provides the menu entry that adds items to an open report: one shared relay command, plus a
 * child entry for each open report, rebuilt on every read of ChildCommands. It listens to the main
 * window's document windows and, when they change, queues a change notification on the dispatcher
 * so the menu can refresh. The command can run only when the main window was found, at least one
 * report is open and the trial has not expired.
 */
using System;
using System.Collections.ObjectModel; //For: ObservableCollection
using System.Collections.Specialized; //For: NotifyCollectionChangedEventHandler
using System.Linq;
using System.Windows;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;

namespace LORRIRIA.DirectoryClasses
{
	public class OpenReportsCommandViewModel : CommandViewModel
	{
		public ObdaLio.Helpers.RelayCommand AddToReportCommand;
		private MainWindow _windowReference;
		#region ctor
		
		#region OpenReportsCommandViewModel()
		public OpenReportsCommandViewModel(Action<object> execute)
			:base(null, Resources.AddToCurrentReport)
		{
			// Subscribes only when the application's main window is a MainWindow; otherwise the
			// reference stays null and CanExecute returns false until ChildCommands finds the
			// window.
			if (this._windowReference == null)
			{
				this._windowReference = Application.Current.MainWindow as MainWindow;
				if (this._windowReference != null)
					this._windowReference.dockSite.DocumentWindows.CollectionChanged += this.DocumentWindows_CollectionChanged;
			}
			
			this.AddToReportCommand = new ObdaLio.Helpers.RelayCommand(execute, this.CanExecute);
			this.Command = AddToReportCommand;
		}
		#endregion
		#endregion
		#region ChildCommands Property
		public override ObservableCollection<CommandViewModel> ChildCommands
		{
			get
			{
				if (this._windowReference == null)
				{
					this._windowReference = Application.Current.MainWindow as MainWindow;
					if (this._windowReference != null)
						this._windowReference.dockSite.DocumentWindows.CollectionChanged += this.DocumentWindows_CollectionChanged;
				}
				
				// Every child reuses AddToReportCommand and shows the report title, passing the
				// report object along.
				return new ObservableCollection<CommandViewModel>(MainWindow.OpenReports.Select(val => new CommandViewModel(this.AddToReportCommand, val.Title, val)));
			}
			set
			{
				base.ChildCommands = value;
			}
		}
		#endregion
		private void DocumentWindows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Queued on the window's dispatcher, so the notification runs after the collection
			// change has been handled.
			this._windowReference.Dispatcher.BeginInvoke((Action)this.ReportWindowChanged);
		}
		private bool CanExecute(object nullObj)
		{
			if (this._windowReference != null)
			{
				return MainWindow.OpenReports.FirstOrDefault() != null && !LORRIRIA.Security.Secure.IsTrialExpired;
			}
			else
			{
				return false;
			}
		}
		private void ReportWindowChanged()
		{
			this.OnPropertyChanged("ContextMenu");
		}
	}
}
