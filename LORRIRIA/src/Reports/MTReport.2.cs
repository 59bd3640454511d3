using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Security;
using System.Security.Cryptography;
using System.Windows;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

using VelleNix;
using VelleNix.Units;
using VelleNix.Device;

using MTCommon.Extensions;
using LORRIRIA.Database;
using LORRIRIA.FileFormat;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Undo;
using LORRIRIA.Security;

namespace LORRIRIA.Reports
{
	/// <summary>
	/// Represents a report, which is a collection of datasets.
	/// </summary>
	[Serializable]
	public abstract class MTReport : ObservableChildrenBase, IHaveDatabaseKey, IAcceptDragPreviews, ISerializable, IReportModifications
	{
		private Boolean _isReadOnly;

		//data members
		private DateTime _startTime = DateTime.MinValue;
		private DateTime _endTime = DateTime.MinValue;
		private CoolingFlagCollection _coolingFlags;
		private ObservableCollection<TimeMarkerCollection> _timeMarkerCollections;

		/// <summary>
		/// Gets or sets whether the visual representation of the report is accessable.
		/// </summary>
		public abstract object Content { get; }

		#region data properties

		public Boolean IsReadOnly
		{
			get { return _isReadOnly; }
			protected set { _isReadOnly = value; }
		}

		/// <summary>
		/// Gets the number of distinct devices represented within the report.
		/// </summary>
		public Int32 DeviceCount
		{
			get
			{
				return Children.Datasets.DistinctBy(d => d.Device.SerialNumber).Count();
			}
		}

		/// <summary>
		/// Gets the total count of all the datapoints within all of the viewstates.
		/// </summary>
		public Int32 Datapoints
		{
			get 
			{ 
				return Children.Sum(a => a.Values.Count); 
			}
		}
		/// <summary>
		/// Gets the start time of the report.  This is the first time reading in any of the datasets/visible tables.
		/// </summary>
		public DateTime StartTime
		{
			get { return _startTime; }
			private set
			{
				if (_startTime == value) 
					return;

				_startTime = value;
				OnPropertyChanged("StartTime");
			}
		}
		/// <summary>
		/// Gets the end time of the report.  This is the last time reading in any of the datasets/visible tables.
		/// </summary>
		public DateTime EndTime
		{
			get { return _endTime; }
			private set
			{
				if (_endTime == value) 
					return;

				_endTime = value;
				OnPropertyChanged("EndTime");
			}
		}
		/// <summary>
		/// Gets or sets the cooling flags associated with this report.
		/// </summary>
		public CoolingFlagCollection CoolingFlags
		{
			get { return _coolingFlags; }
			set 
			{
				if (_coolingFlags == value) 
					return;

				_coolingFlags = value;

				OnPropertyChanged("CoolingFlags");
				UpdateLastUser();
			}
		}
		/// <summary>
		/// Gets or sets the time markers collections associated with this report.
		/// </summary>
		public ObservableCollection<TimeMarkerCollection> TimeMarkerCollections
		{
			get { return _timeMarkerCollections; }
			set 
			{
				if (_timeMarkerCollections == value)
					return;

				if (_timeMarkerCollections != null)
				{
					_timeMarkerCollections.CollectionChanged -= TimeMarkerCollections_CollectionChanged;
					ProcessRemovedTimeMarkerCollections(TimeMarkerCollections);
				}

				_timeMarkerCollections = value;

				if (_timeMarkerCollections != null)
				{
					_timeMarkerCollections.CollectionChanged += TimeMarkerCollections_CollectionChanged;
					ProcessNewTimeMarkerCollections(TimeMarkerCollections);
				}
			}
		}

		#endregion

		#region code members

		/// <summary>
		/// Private constructor initializing the default values of a report.
		/// </summary>
		private MTReport(Boolean generateTitle)
		{
			Children = new DataViewChildrenCollection();
			TimeMarkerCollections = new ObservableCollection<TimeMarkerCollection>();
			CreatedDate = DateTime.Now;
			ModifiedDate = DateTime.Now;
			CreationUser = App.CurrentUser;
			LastModifiedUser = CreationUser;
			_comment = String.Empty;
			_title = 
				generateTitle ? this.GetDefaultTitle() :
				Properties.Resources.UntitledReport;
			_modified = true;
		}
		const Int32 CURRENT_DESERIALIZATION_VERSION = 9;

		/// <summary>
		/// Initializes a new instance of the MTReport class using the specified bundled data of a serialized object.
		/// </summary>
		/// <param name="info">The container of the values and their types.</param>
		/// <param name="ctxt">The source and destination of the serialization.</param>
		protected MTReport(SerializationInfo info, StreamingContext ctxt)
			: this(false)
		{
			if (ctxt.State == StreamingContextStates.Persistence)
				DebugOut.WriteLine(
					"Deserialization",
					String.Format("Deserialization Start - LORRIRIA Database Version"));
			else
				DebugOut.WriteLine(
					"Deserialization",
					String.Format("Deserialization Start - LORRIRIA File Format Version"));

			DeserializationVersion = 0;
			foreach (SerializationEntry entry in info)
			{
				switch (entry.Name)
				{
					case "LORRIRIAReportDesV":
						DeserializationVersion = info.GetInt32("LORRIRIAReportDesV");
						break;
					case "LORRIRIAReportComm":
						_comment = info.GetString("LORRIRIAReportComm");
						break;
					case "LORRIRIAReportDate":
						CreatedDate = info.GetDateTime("LORRIRIAReportDate").ToLocalTime();
						break;
					case "LORRIRIAReportModD":
						ModifiedDate = info.GetDateTime("LORRIRIAReportModD").ToLocalTime();
						break;
					case "LORRIRIAReportCreU":
						CreationUser = info.GetString("LORRIRIAReportCreU");
						break;
					case "LORRIRIAReportMU":
						LastModifiedUser = info.GetString("LORRIRIAReportMU");
						break;
					case "LORRIRIAReportT":
						_title = info.GetString("LORRIRIAReportT");
						this.SetReportTitle = false;
						break;
					case "LORRIRIAReportCon":
						_deserializationTempChildren = (ctxt.Context as ISerializerDestination).FetchChildrenCollection(info.GetInt64("LORRIRIAReportCon"));
						break;
					case "LORRIRIAReportSig":
						_SignedUser = info.GetValue("LORRIRIAReportSig", typeof(Signature)) as Signature;
						break;
					case "LORRIRIAReportP":
						_passHash = info.GetString("LORRIRIAReportP");
						break;
					case "LORRIRIAReportCD":
						_coolingFlags = (CoolingFlagCollection)info.GetValue("LORRIRIAReportCD", typeof(CoolingFlagCollection));
						break;
					case "LORRIRIAReportTM":
						_tempMarkers = (TimeMarkerCollection[])info.GetValue("LORRIRIAReportTM", typeof(TimeMarkerCollection[]));
						break;
				}
			}

			if (_SignedUser != null)
				IsSigned = true;
		}
		#region Deserialization Variables

		DataViewChildrenCollection _deserializationTempChildren;
		TimeMarkerCollection[] _tempMarkers;
		String _passHash = String.Empty;

		/// <summary>
		/// Gets or sets the version of the report being deserialized. This should not be modified.
		/// </summary>
		protected Int32 DeserializationVersion { get; private set; }
		/// <summary>
		/// Gets or sets the database key associated with the report.
		/// </summary>
		public Int64 DatabaseKey { get; set; }
		Boolean _modified;
		/// <summary>
		/// Gets or sets whether the report has been modified since it was last saved.
		/// </summary>
		public Boolean Modified
		{
			get { return _modified; }
			set
			{
				if (value != _modified)
				{
					_modified = value;
					OnPropertyChanged("Modified");
				}
			}
		}

		UndoReportViewModel _undoModel = null;
		public UndoReportViewModel UndoViewModel
		{
			get 
			{
				if (this._undoModel == null)
					this._undoModel = new UndoReportViewModel(this);
				return this._undoModel; 
			}
		}

		public String CreationUser { get; protected set; }
		String _lastModifiedUser;
		/// <summary>
		/// Gets the last user to modify the selected report.
		/// </summary>
		public String LastModifiedUser
		{
			get { return _lastModifiedUser; }
			protected set
			{
				_lastModifiedUser = value;
				this.OnPropertyChanged("LastModifiedUser");
			}
		}
		public DateTime CreatedDate { get; protected set; }
		DateTime _modifiedDate;
		/// <summary>
		/// Gets the last time this report was modified.
		/// </summary>
		public DateTime ModifiedDate
		{
			get { return _modifiedDate; }
			protected set
			{
				this._modifiedDate = value;
				this.OnPropertyChanged("ModifiedDate");
			}
		}

		String _comment;
		/// <summary>
		/// Gets or sets the comment tied to the report.
		/// </summary>
		public String Comment
		{
			get { return _comment; }
			set
			{
				if (_comment != value)
				{
					_comment = value;
					this.OnPropertyChanged("Comment");
					UpdateLastUser();
				}
			}
		}

		Signature _SignedUser;
		public Signature SignedUser
		{
			get { return _SignedUser; }
			set
			{
				if (value == this._SignedUser)
					return;
				this._SignedUser = value;
				this.OnPropertyChanged("SignedUser");
			}
		}
		Boolean _IsSigned = false;
		public Boolean IsSigned
		{
			get { return _IsSigned; }
			set
			{
				if (value == _IsSigned)
					return;
				_IsSigned = value;
				this.OnPropertyChanged("IsSigned");
			}
		}
		Boolean _WasSigned = false;
		public Boolean WasSigned
		{
			get { return this._WasSigned; }
			set
			{
				if (value == this._WasSigned)
					return;
				this._WasSigned = value;
				this.OnPropertyChanged("WasSigned");
			}
		}

		public Boolean IsLocked
		{
			get { return (SignedUser != null) ? SignedUser.IsLocked : false; }
		}
		const Int32 MAX_TITLE_LENGTH = Int32.MaxValue;

		/// <summary>
		/// Gets or sets the title associated with the report.
		/// </summary>
		protected String _title;
		public String Title
		{
			get {return _title; }
			set
			{
				if (_title != value && !String.IsNullOrWhiteSpace(value))
				{
					if (value.Length > MAX_TITLE_LENGTH)
						value = value.Substring(0, MAX_TITLE_LENGTH);

					_title = value;								  

					this.OnPropertyChanged("Title");
					UpdateLastUser();
				}
			}
		}

		public virtual ReportType Type
		{
			get { return ReportType.Report; }
		}

		/// <summary>
		/// Gets or sets whether the report is being loaded from the database/file.
		/// </summary>
		protected virtual Boolean IsInitializing
		{
			get { return isInitializing; }
		}
		Boolean isInitializing;

		protected Boolean IsDisposed { get; private set; }
		Boolean SetReportTitle = false;

		protected override void OnChildrenPropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			if (!IsInitializing)
			{
				UpdateLastUser();
			}
		}

		protected bool UserDefaultTitle { get { return LORRIRIA.Properties.Settings.Default.GraphTitleNamingMethod == 0; } }
		protected String GetDefaultTitle()
		{
			GraphNamingMethod option = (GraphNamingMethod)Properties.Settings.Default.GraphTitleNamingMethod;
			switch (option)
			{
				case GraphNamingMethod.Automatic:
					if (Properties.Settings.Default.GraphNamingInclude > 0)
						SetReportTitle = true;
					return Properties.Resources.UntitledReport;

				case GraphNamingMethod.Prompt:
                    InputDialog promptTitle = new InputDialog(String.Empty, Properties.Resources.ChooseAReportTitle, Properties.Resources.UntitledReport);
                    if (promptTitle.ShowDialog().GetValueOrDefault())
                        return promptTitle.Input;
                    else
                        return Properties.Resources.UntitledReport;

				case GraphNamingMethod.None:
				default:
					return Properties.Resources.UntitledReport;

			}
		}

		[OnDeserialized()]
		void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			isInitializing = true;

			Children = _deserializationTempChildren;
			_deserializationTempChildren = null;
			if(_tempMarkers != null)
			{
				TimeMarkerCollections = new ObservableCollection<TimeMarkerCollection>(_tempMarkers);
				_tempMarkers = null;
			}

			Modified = false;
			isInitializing = false;
		}
		[OnSerialized()]
		void OnSerialized(System.Runtime.Serialization.StreamingContext context)
		{
			Modified = false;
		}

		
		#endregion Deserialization Variables

		/// <summary>
		/// Called when ViewStates are added to this Report
		/// </summary>
		/// <param name="addedViews">The collection of added viewstates.</param>
		protected override void ViewStateAdded(IList<ViewStateBase> addedViews)
		{
			//set the title if we just input data into a report rather than opening/saving to a file
			//also don't set if this is a deserialization from a file (reports can only have a single unbroken filename)
			if (this.SetReportTitle)
			{
				StringBuilder title = new StringBuilder();
				this.SetReportTitle = false;

				Dataset d = this.Children.Datasets.FirstOrDefault();
				if (d != null)
				{
					GraphNamingInclude option = (GraphNamingInclude)Properties.Settings.Default.GraphNamingInclude;
					if ((option & GraphNamingInclude.Type) == GraphNamingInclude.Type)
						title.Append(d.Device.Name);
					if ((option & GraphNamingInclude.Serial) == GraphNamingInclude.Serial)
					{
						if (title.Length > 0)
							title.Append(' ');
						title.Append(d.Device.SerialNumber);
					}
					if ((option & GraphNamingInclude.ID) == GraphNamingInclude.ID)
					{
						if (title.Length > 0)
							title.Append(' ');
						title.Append(d.Device.ID);
					}
					if ((option & GraphNamingInclude.DownloadDate) == GraphNamingInclude.DownloadDate)
					{
						if (d.DownloadTime != DateTime.MinValue && d.DownloadTime != VelleNix.Extensions.MTEPOCH)
						{
							if (title.Length > 0)
								title.Append(' ');
							title.Append(d.DownloadTime);
						}
					}
				}

				this.Title = title.ToString();

				if (Title == String.Empty)
					Title = Properties.Resources.UntitledReport;
			}

			foreach (ViewStateBase view in addedViews)
			{
				view.ViewPointsChanged += state_ViewPointsChanged;
			}
			if (!IsInitializing)
				foreach (DatasetViewState a in addedViews.OfType<DatasetViewState>().Where(a => a.Unit.Type == UnitType.Temperature))
					DisplayCoolingFlags(a);
			RecalculateStartAndEndTimes(); 
				
			base.ViewStateAdded(addedViews);
			this.UpdateLastUser();
			OnPropertyChanged("DisplayValues");
		}
		/// <summary>
		/// Called when ViewStates are removed from this Report
		/// </summary>
		/// <param name="removedViews">The collection of removed viewstates.</param>
		protected override void ViewStateRemoved(IList<ViewStateBase> removedViews)
		{
			foreach (DatasetViewState view in removedViews.OfType<DatasetViewState>())
			{
				view.ViewPointsChanged -= state_ViewPointsChanged;
			}

			RecalculateStartAndEndTimes();
			base.ViewStateRemoved(removedViews);
			this.UpdateLastUser();
			OnPropertyChanged("DisplayValues");
		}

		/// <summary>
		/// Evaluates all displayed series for the minimum and maximum start and end times.
		/// </summary>
		private void RecalculateStartAndEndTimes()
		{
			ICollection<ViewStateBase> views = Children.Where(a => a.Time.Count > 0).ToArray();
			if (views.Count() > 0)
			{
				StartTime = views.Min(a => a.Time.First());
				EndTime = views.Max(a => a.Time.Last());
			}
			else
				StartTime = EndTime = DateTime.MinValue;
		}

		/// <summary>
		/// Called on the trigger of an event labeled as a PropertyChanged event.
		/// </summary>
		/// <param name="view"></param>
		/// <param name="args"></param>
		protected override void OnViewPropertyChanged(ViewStateBase view, PropertyChangedEventArgs args)
		{
			base.OnViewPropertyChanged(view, args);

			switch (args.PropertyName)
			{
				case "Modified":
					if(view.Modified)
						UpdateLastUser();

					break;

				case "Unit":
					if (CoolingFlags != null)
					{
						if (view.Unit.Type == UnitType.Temperature)
							CoolingFlags.Unit = view.Unit;
						RecalculateCoolingFlags(true);
					}
					if (changing)
						break;

					changing = true;

					DatasetViewState dvs = view as DatasetViewState;

					RateUnit newRateUnit = view.Unit as RateUnit;
					if (dvs != null && newRateUnit != null && dvs.ViewBaseUnit.Base == UnitBase.Time)
					{
						//Rate
						foreach (DatasetViewState ds in Children.OfType<DatasetViewState>().Where(a => a != dvs && a.Unit.IsReadOnly))
						{
							if (ds.ViewBaseUnit.Base == UnitBase.Time)
								ds.Unit = newRateUnit.Clone();
						}
					}
					else
					{

						if (view.Unit.IsReadOnly && !(view.Unit is DerivedUnit))
						{
							foreach (var a in Children.Where(a => a != view && a.Unit.IsReadOnly && !(a.Unit is DerivedUnit) && a.ViewBaseUnit.AllConversionsEU().Contains(view.Unit)))
								a.Unit = view.Unit;
						}
					}
					
					changing = false;

					UpdateLastUser();
					break;

				case "ViewPoints":
					OnPropertyChanged("Children");
					break;


			}
		}

		void state_ViewPointsChanged(Object sender, ViewPointsChangedEventArgs e)
		{
			RecalculateStartAndEndTimes();
			OnPropertyChanged("Datapoints");

			DatasetViewState state = null;
			if ((state = sender as DatasetViewState) != null)
			{
				DisplayCoolingFlags(state);
			}

		}

		#region physcial alterations to report
		bool changing = false;

		/// <summary>
		/// Adds the dataset to the report by adding all of its available channels.
		/// </summary>
		/// <param name="dataset">The dataset to be added.</param>
		public void AddDataset(Dataset dataset)
		{
			List<DatasetViewState> toAdd = new List<DatasetViewState>();
			for (int i = 0; i < dataset.Device.Channels.Count; i++)
				if (!Children.OfType<DatasetViewState>().Any(a => a.Dataset.Equals(dataset) && a.ChannelIndex == i) && dataset.Device.Channels[i].Enabled)
				{
					DatasetViewState toAdd_ = new DatasetViewState(dataset, i) { Visible = dataset.Device.Channels[i].Visible };
					if (dataset.Device.IsEngineeringUnitEnabled(i))
					{
						var eu = dataset.Device.Channels[i].EngineeringUnit;
						eu.ReferenceUnit = dataset.Device.Channels[i].DisplayUnit;
						toAdd_.Unit = eu;
					}
					toAdd.Add(toAdd_);
				}

			Children.AddMany(toAdd);
			OnPropertyChanged("Ribbon");
		}


		/// <summary>
		/// Recalculates the given cooling flags.
		/// 
		/// If refreshAll is true, it will recaluclate and redisplay all cooldown flags based on CoolingFlags.
		/// </summary>
		/// <param name="refreshAll"></param>
		public void RecalculateCoolingFlags(Boolean refreshAll = true)
		{
			if (CoolingFlags == null || CoolingFlags.Flags.Count == 0)
				return;

			foreach (DatasetViewState state in Children.OfType<DatasetViewState>())
			{
				if (CoolingFlags.DisplayFlags && state.Unit.Type == UnitType.Temperature && !(state.Unit is EngineeringUnit))
				{
					if (state.Dataset.Device.Features.DeviceType != SpecialDeviceType.Snap || state.ViewBaseUnit.Type == UnitType.Voltage)
						DisplayCoolingFlags(state, refreshAll);
					else
						state.CoolingFlags.Clear();
				}
				else
					state.CoolingFlags.Clear();
			}
		}

		/// <summary>
		/// Determines what cooling flags to display on the given state.
		/// </summary>
		/// <param name="state"></param>
		/// <param name="refreshAll"></param>
		public void DisplayCoolingFlags(DatasetViewState state, Boolean refreshAll = true)
		{
			if (CoolingFlags == null || state.Values.Count == 0 || state.Unit.Type != UnitType.Temperature)
				return;

			if (refreshAll || !CoolingFlags.DisplayFlags)
				state.CoolingFlags.Clear();

			if (!CoolingFlags.DisplayFlags)
				return;

			//if there is no y-values, we're not going to be able to tell the rate, so clear out the flags
			int flagIndex = state.CoolingFlags.Count;
			if (flagIndex >= CoolingFlags.Flags.Count)
				return;

			//start by getting the data to compare
			CoolingFlag currentFlag = CoolingFlags.Flags[flagIndex];
			double currentThreshold = CoolingFlags.Unit.Convert(currentFlag.Threshold, state.Unit);
			int startIndex = 0;

			//start avoiding any previously added annotations
			if (flagIndex > 0)
				startIndex = state.CoolingFlags[state.CoolingFlags.Keys.Max()].Index + 1;
			else
				startIndex = 0;

			#region Old

			int max = state.Values.Count;

			double toF(double value) { return state.Unit.Convert(value, TemperatureF.Instance); }
			double MAX_INCREMENT_TIME_F = 40.0;
			double MAX_INCREMENT_HOURLY_F = 5.0;
			double MAX_INCREMENT_MINUTE_F = 2.0;

			VSAnnotation lastAnnotation = null;
			String duration, annotationFormat = Properties.Resources.CoolingFlagAnnotationFormat;
			VSAnnotation currentAnnotation = null;
			Boolean triggered = flagIndex > 0;
			Boolean flagFound = true;
			double lastMinUnconvertedTemperature = double.MaxValue;
			for (int i = startIndex; i < max; i++)
			{
				double currentValue = state.Values[i].Value;

				//auto trigger the first file on a less than operation
				//if thats not an option, check if we are above our threshold
				if (i - 1 >= 0)
				{
					double lastValue = state.Values[i - 1].Value;
					if (!triggered)
					{
						triggered = currentValue > currentThreshold;
						continue;
					}
					else
					{
						double lastUnconvertedTemperature = toF(lastValue);
						double unconvertedTemperature = toF(currentValue);

						if (flagIndex == 0)
							flagFound = currentValue < lastValue;
						else
						{
							if (lastUnconvertedTemperature >= MAX_INCREMENT_TIME_F)
								flagFound &= unconvertedTemperature - lastMinUnconvertedTemperature <= MAX_INCREMENT_HOURLY_F;
							else
								flagFound &= unconvertedTemperature - lastMinUnconvertedTemperature <= MAX_INCREMENT_MINUTE_F;
							if (unconvertedTemperature < lastMinUnconvertedTemperature)
								lastMinUnconvertedTemperature = unconvertedTemperature;
						}
					}
				}

				//if triggered and current value is less than the threshold
				if (triggered && flagFound)
				{
					if (currentValue <= currentThreshold)
					{
						#region Add Flag

						//find the duration text
						if (lastAnnotation != null)
							duration = Properties.Resources.CoolingFlagInterval + (state.Time[i] - state.Time[lastAnnotation.Index]).ToString();
						else
							duration = string.Empty;

						//create the annotation
						currentAnnotation = new VSAnnotation(i, String.Format(annotationFormat,
							currentFlag.Name,
							currentValue,
							state.Unit.Label,
							state.Time[i].ToString(Helpers.GetDateTimeFormat()),
							duration));

						state.CoolingFlags.Add(i, currentAnnotation);

						//move to next flag
						if (++flagIndex >= CoolingFlags.Flags.Count)
						{
							triggered = false;
							flagIndex = 0;
							lastMinUnconvertedTemperature = double.MaxValue;
						}
						else
							lastMinUnconvertedTemperature = state.Unit.Convert(currentValue, TemperatureF.Instance);

						currentFlag = CoolingFlags.Flags[flagIndex];
						currentThreshold = CoolingFlags.Unit.Convert(currentFlag.Threshold, state.Unit);
						lastAnnotation = currentAnnotation;

						#endregion
					}
				}
				else
				{
					if (currentValue < CoolingFlags.Unit.Convert(CoolingFlags.Flags[0].Threshold, state.Unit))
						triggered = false;

					flagIndex = 0;
					currentFlag = CoolingFlags.Flags[flagIndex];
					currentThreshold = CoolingFlags.Unit.Convert(currentFlag.Threshold, state.Unit);
					lastAnnotation = null;
					lastMinUnconvertedTemperature = double.MaxValue;
				}
			}
			#endregion
		}
		#endregion physcial alterations to report


		public virtual void RefreshLocalization()
		{
			OnPropertyChanged(String.Empty);
			OnPropertyChanged("CreatedDate");
			OnPropertyChanged("ModifiedDate");
			Children.UpdateDateTimeFormat();
			Children.UnitView.RefreshLocalization();
		}

		protected void UpdateLastUser()
		{
			if (IsInitializing)
				return;

			LastModifiedUser = App.CurrentUser;
			this.ModifiedDate = DateTime.Now;
			Modified = true;
			RemoveSign();
		}

		public static String GetTimeBaseString(Double minRate)
		{
			String zeros = null;
			if (minRate < 1)
				zeros = new String('f', GetNumberofSigDigits(minRate));

			String timebase = Helpers.GetTimeFormat();

			if (zeros != null)
			{
				if (zeros.Length > 0)
					timebase = Regex.Replace(timebase, Properties.Resources.MatchFormatRateTime, Properties.Resources.CreateFormatRateTime + zeros);
			}
			return timebase;
		}
		protected static String GetTimeBaseString(IEnumerable<Double> rates)
		{
			Double minRate = 1;
			if (rates.ToArray().Length != 0)
				minRate = rates.Min();

			return GetTimeBaseString(minRate);
		}

		public static Int32 GetNumberofSigDigits(Double value)
		{
			if (value == 0)
				return 0;

			Double check = value;
			Double fraction = value - (Int32)value;

			Int32 count = 0;

			while (fraction >= check)
			{
				value *= 10;
				if (++count >= 4)
					break;
				fraction = value - (Int32)value;
			}
			return count;
		}

		#region construction and equality

		/// <summary>
		/// Handles collections of time markers being added to or removed from the report.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void TimeMarkerCollections_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
				ProcessNewTimeMarkerCollections(e.NewItems.Cast<TimeMarkerCollection>());
			if (e.OldItems != null)
				ProcessRemovedTimeMarkerCollections(e.OldItems.Cast<TimeMarkerCollection>());
		}
		/// <summary>
		/// Attaches event handlers to the given collections to monitor the time markers within.
		/// 
		/// If need to be run before handlers for the markers themselves are attached.
		/// </summary>
		/// <param name="collections"></param>
		void ProcessNewTimeMarkerCollections(IEnumerable<TimeMarkerCollection> collections)
		{
			foreach (TimeMarkerCollection c in collections)
			{
				foreach (TimeMarker m in c.Markers)
				{
					ProcessAddTimeMarker(m);
					m.PropertyChanged += object_PropertyChanged;
				}
				c.PropertyChanged += object_PropertyChanged;
				c.Markers.CollectionChanged += Markers_CollectionChanged;
			}
		}
		/// <summary>
		/// Dettaches event handlers from the given collections to stop monitoring all of the markers within.
		/// 
		/// If need to be run after handlers for the markers themselves are dettached.
		/// </summary>
		/// <param name="collections"></param>
		void ProcessRemovedTimeMarkerCollections(IEnumerable<TimeMarkerCollection> collections)
		{
			foreach (TimeMarkerCollection c in collections)
			{
				foreach (TimeMarker m in c.Markers)
				{
					ProcessRemoveTimeMarker(m);
					m.PropertyChanged -= object_PropertyChanged;
				}
				c.PropertyChanged -= object_PropertyChanged;
				c.Markers.CollectionChanged -= Markers_CollectionChanged;
			}
		}
		/// <summary>
		/// Handles the event of a time marker being added or removed from a collection.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void Markers_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (TimeMarker item in e.NewItems)
				{
					ProcessAddTimeMarker(item);
					item.PropertyChanged += object_PropertyChanged;
				}
			}
			if (e.OldItems != null)
			{
				foreach (TimeMarker item in e.OldItems)
				{
					ProcessRemoveTimeMarker(item);
					item.PropertyChanged -= object_PropertyChanged;
				}
			}
		}
		/// <summary>
		/// Default handler, updates the last user.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void object_PropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			UpdateLastUser();
		}

		protected virtual void ProcessAddTimeMarker(TimeMarker marker) { }
		protected virtual void ProcessRemoveTimeMarker(TimeMarker marker) { }

		public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			if (ctxt.State == StreamingContextStates.Persistence)
				DebugOut.WriteLine(
					"Serialization", String.Format("Serialization Start - LORRIRIA Database Version")); 
			else
				DebugOut.WriteLine(
					"Serialization", String.Format("Serialization Start - LORRIRIA File Format Version"));

			info.AddValue("LORRIRIAReportComm", Comment);
			info.AddValue("LORRIRIAReportDate", CreatedDate.ToUniversalTime());
			info.AddValue("LORRIRIAReportModD", ModifiedDate.ToUniversalTime());
			info.AddValue("LORRIRIAReportCreU", CreationUser);
			info.AddValue("LORRIRIAReportMU", LastModifiedUser);
			info.AddValue("LORRIRIAReportT", Title);
			info.AddValue("LORRIRIAReportCon", (ctxt.Context as ISerializerDestination).StoreObject(Children));
			info.AddValue("LORRIRIAReportSig", SignedUser);
			info.AddValue("LORRIRIAReportDesV", CURRENT_DESERIALIZATION_VERSION);
			info.AddValue("LORRIRIAReportP", _passHash);
			info.AddValue("LORRIRIAReportCD", CoolingFlags);
			if (TimeMarkerCollections.Count > 0)
				info.AddValue("LORRIRIAReportTM", TimeMarkerCollections.ToArray());
		}
		#endregion construction and equality

		[NonSerialized]
		ByteBinSerializerHelper _CollectionSaver;
		public ByteBinSerializerHelper CollectionSaver
		{
			get { return _CollectionSaver; }
			set
			{
				if (value == this._CollectionSaver)
					return;
				this._CollectionSaver = value;
				OnPropertyChanged("CollectionSaver");
			}
		}

		SaveDestination dest;
		public SaveDestination LastSaveDestination
		{
			get { return dest; }
			set { dest = value; }
		}

		String locale;
		Boolean saved;
		public String LastSaveLocation
		{
			get { return locale; }
			set { locale = value; }
		}

		public Boolean Saved
		{
			get { return saved; }
			set { saved = value; }
		}

		public void Save(String fileName)
		{
			LastSaveLocation = fileName;
			Save(SaveDestination.File);
		}
		public void Save()
		{
			Save(LastSaveDestination);
		}
		public void Save(SaveDestination destination, RPTDirectory folder = null)
		{
			#region Sign Check
			if (WasSigned)
			{
				IsSigned = false;
				SignedUser = null;
			}
			#endregion
			switch (destination)
			{
				case SaveDestination.File:
					MTFFReport save = new MTFFReport(this);
					save.Save(LastSaveLocation);
					break;

				case SaveDestination.Database:
					MTDB.ImportReport(this, folder);
					break;
				case SaveDestination.Collection:
					CollectionSaver.UpdateReport(this);
					break;
			}

			LastSaveDestination = destination;
			Saved = true;
		}

		#region IAcceptDragPreviews Members

		public virtual String PreviewText
		{
			get { return String.Format(Properties.Resources.AddToReportPreviewTextFormat, Title); }
		}

		#endregion

        #region sign and lock
        public Boolean Sign(Signature toSign)
        {
            Signature backupSign = SignedUser;
            Boolean backupWasSign = WasSigned;
            Boolean backupIsSigned = IsSigned;
            try
            {
                SignedUser = toSign;
                WasSigned = false;
                IsSigned = true;
                Save();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    String.Format(Properties.Resources.ErrorOccurredWhileSavingFormat, ex.GetInnerMessage()), 
                    Properties.Resources.UnableToSave, MessageBoxButton.OK, MessageBoxImage.Error);
                SignedUser = backupSign;
                WasSigned = backupWasSign;
                IsSigned = backupIsSigned;
                return false;
            }
        }

        public void RemoveSign()
        {
            if (IsSigned)
            {
                IsSigned = false;
                WasSigned = true;
            }
        }

		public void Lock(String password)
		{
			if (IsLocked)
				throw new InvalidOperationException(Properties.ExceptionsRes.ReportAlreadyLocked);
			if (String.IsNullOrWhiteSpace(password))
				throw new InvalidOperationException(Properties.ExceptionsRes.CannotLockWithEmptyPassword);

			String lastPasswordHash = _passHash;
			String lastUser = LastModifiedUser;
			DateTime modifiedDate = ModifiedDate;
			Boolean wasLocked = SignedUser.IsLocked;
			try
			{
				_passHash = Secure.GetBasicHashAsString(password);
				Lock();
				LastModifiedUser = App.CurrentUser;
				ModifiedDate = DateTime.Now;
				Save();
			}
			catch
			{
				_passHash = lastPasswordHash;
				if (!wasLocked)
					Unlock();
				LastModifiedUser = lastUser;
				ModifiedDate = modifiedDate;
			}
			finally
			{
				OnPropertyChanged("IsLocked");
			}
		}
		public Boolean VerifyPassword(String password)
		{
			Byte[] reportBytes = Convert.FromBase64String(_passHash);
			Byte[] givenBytes = Secure.GetBasicHash(password);
			if (reportBytes.ByteArraySequenceEqual(givenBytes))
				return true;
			else
				return false;
		}
		public Boolean Unlock(String password)
		{
			if (!IsLocked)
				throw new InvalidOperationException(Properties.ExceptionsRes.TheReportIsNotLocked);

			Byte[] reportBytes = Convert.FromBase64String(_passHash);
			Byte[] givenBytes = Secure.GetBasicHash(password);
			if (reportBytes.ByteArraySequenceEqual(givenBytes))
			{
				Unlock();
				UpdateLastUser();
				this.OnPropertyChanged("IsLocked");
				return true;
			}
			return false;
		}

		/// <summary>
		/// Locks only the report original signature.
		/// Reports loaded from sources that do not have support locks should override this action.
		/// </summary>
		protected virtual void Lock()
		{
			SignedUser.Lock();
		}
		/// <summary>
		/// Unlocks only the report first signature.
		/// Reports loaded from sources that do not have support locks should override this action.
		/// </summary>
		protected virtual void Unlock()
		{
			SignedUser.Unlock();
		}

		#endregion

		#region IDisposable
		public override void Dispose()
		{
			IsDisposed = true;

			_timeMarkerCollections.CollectionChanged -= TimeMarkerCollections_CollectionChanged;
			ProcessRemovedTimeMarkerCollections(TimeMarkerCollections);
			
			base.Dispose();
		}
		#endregion IDisposable

		#endregion code members
	}
}
