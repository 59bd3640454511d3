/*
 * Presents one channel of a logged dataset as a report view state: it converts that channel's
 * readings into display values in the chosen unit and mirrors the readings' notes into an
 * annotation dictionary. The Dataset setter moves the DataPointsAdded and per-reading note
 * subscriptions from the old dataset to the new one. Newly added readings are converted, appended
 * and subscribed as they arrive. Serialization stores the dataset through the destination in the
 * streaming context and saves the channel, cooling flags and annotations. Deserialization restores
 * these and falls back to the sensor unit when the saved unit no longer fits the channel.
 */
using VelleNix;
using MTCommon.Extensions;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.Alarms;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Graph;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using static VelleNix.Device;

namespace LORRIRIA.Reports
{
    [Serializable, DebuggerDisplay("DSVS: {Title}, {Dataset.Device}, {Unit}")]
    public class DatasetViewState : ViewStateBase
    {
        /// <summary>
        /// Assigned only through the Dataset property, so that event subscriptions always follow
        /// the dataset that is held.
        /// </summary>
        Dataset _dataset;
        int _channel;
        /// <summary>
        /// Status and alarm lists are built lazily on first access. UpdateDataset clears them so
        /// they are rebuilt for the new dataset.
        /// </summary>
        IList<VelleNix.Device.ReadingStatus> _status;
        IList<AlarmTypes> _alarms;

        public DatasetViewState(Dataset set, int channel, VelleNix.Units.Unit unit)
        {
            // The channel index must be set before Title is computed, because the Channel property
            // indexes with it.
            _channel = channel;
            Dataset = set;
            _currentUnit = unit;

            ViewBaseUnit = Dataset.Device.Channels[channel].SensorUnit;
            // A blank or whitespace name falls back to the channel description.
            Title = string.IsNullOrWhiteSpace(Channel.Name) ? Channel.Description : Channel.Name;
        }

        protected DatasetViewState(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            // The result is null when the dataset can't be fetched. The unit checks further down
            // are then skipped.
            Dataset = FetchDataset(info, ctxt);

            VSAnnotation[] cfArray = null, daArray = null;
            // The entries are enumerated rather than read by key, so a missing key is skipped
            // instead of throwing. If "CHANNEL" is absent, the channel stays 0.
            foreach (var item in info)
            {
                switch (item.Name)
                {
                    case "CHANNEL": _channel = info.GetInt32("CHANNEL"); break;
                    case "COOLING_FLAGS": cfArray = (VSAnnotation[])info.GetValue("COOLING_FLAGS", typeof(VSAnnotation[])); break;
                    case "DATASET_ANNOTATIONS": daArray = (VSAnnotation[])info.GetValue("DATASET_ANNOTATIONS", typeof(VSAnnotation[])); break;
                }
            }

            if (cfArray != null)
                foreach (var item in cfArray)
                    CoolingFlags.Add(item.Index, item);

            if (daArray != null)
                foreach (var item in daArray)
                    DatasetAnnotations.Add(item.Index, item);

            if (Dataset != null)
                ViewBaseUnit = Dataset.Device.Channels[_channel].SensorUnit;
            // If the saved unit no longer converts for this channel, the sensor unit is used
            // instead. The view is then not left marked as modified by this load-time correction.
            if (Dataset != null && !ValidateUnit(Unit))
            {
                Unit = Dataset.Device.Channels[_channel].SensorUnit;
                Modified = false;
            }
        }

        public override IList<DateTime> Time
        {
            get { return Dataset.Time; }
        }

        public override IList<VelleNix.Device.ReadingStatus> Status
        {
            get
            {
                if (_status == null)
                    _status = new StatusIterator(Dataset, ChannelIndex);
                return _status;
            }
        }

        public override IList<AlarmTypes> Alarms
        {
            get
            {
                if (_alarms == null)
                    _alarms = new AlarmList(Dataset, ChannelIndex);
                return _alarms;
            }
        }

        public Dataset Dataset
        {
            get { return _dataset; }
            set
            {
                // Assigning the same dataset returns early, so its handlers are never subscribed
                // twice.
                if (_dataset == value)
                    return;

                if (_dataset != null)
                {
                    _dataset.DataPointsAdded -= new EventHandler<DataPointsAddedEventArgs>(Dataset_DataPointsAddedEvent);

                    // The handlers are detached from the old dataset and each of its readings, so
                    // that the old dataset stops updating this view.
                    foreach (var item in _dataset.Readings)
                        item.AnnotationChanged -= new VelleNix.Helpers.AnnotationChangedEventHandler(reading_AnnotationChanged);
                }

                if (value != null)
                {
                    value.DataPointsAdded += new EventHandler<DataPointsAddedEventArgs>(Dataset_DataPointsAddedEvent);

                    // This covers only the readings present now. Readings added later are
                    // subscribed in Dataset_DataPointsAddedEvent.
                    foreach (var item in value.Readings)
                        item.AnnotationChanged += new VelleNix.Helpers.AnnotationChangedEventHandler(reading_AnnotationChanged);
                }

                _dataset = value;
            }
        }

        public VelleNix.Channels.Channel Channel
        {
            get { return Dataset.Device.Channels[_channel]; }
        }

        public int ChannelIndex
        {
            get { return _channel; }
        }

        public override string ChannelHeaderText
        {
            get
            {
                switch (HeaderMode)
                {
                    case ViewStateHeaderMode.DeviceName:
                        return Dataset.Device.Name;
                    case ViewStateHeaderMode.DeviceID:
                        return Dataset.Device.ID;
                    case ViewStateHeaderMode.SerialNumber:
                    // Serial number is used both when explicitly chosen and for any other header
                    // mode.
                    default:
                        return Dataset.Device.SerialNumber;
                }
            }
        }

        private readonly AnnotationDictionary _datasetAnnotations = new AnnotationDictionary();
        public AnnotationDictionary DatasetAnnotations
        {
            get { return _datasetAnnotations; }
        }

        private ObservableDictionary<int, VSAnnotation> _coolingFlags;
        public ObservableDictionary<int, VSAnnotation> CoolingFlags
        {
            get
            {
                // Created on first access, so the deserializing constructor can fill it before
                // anything else reads it.
                if (_coolingFlags == null)
                    _coolingFlags = new ObservableDictionary<int, VSAnnotation>();
                return _coolingFlags;
            }
        }

        protected override void PrepareValues()
        {
            _values = new System.Collections.ObjectModel.ObservableCollection<DBox>();
            if (Dataset != null)
            {
                // One empty box is created per reading so that ConvertReadings can fill the boxes
                // by position.
                for (int i = 0; i < Dataset.Readings.Count; i++)
                    _values.Add(new DBox());

                // Resolution must be current before conversion, because ConvertReadings passes it
                // to the conversion helper.
                UpdatePrecisionResolution();
                ConvertReadings(_values, Dataset, _channel);
                UpdateRange();
                GetAnnotations();
            }
        }

        /// <summary>
        /// The preferences entry is found by matching its name against the description of the
        /// sensor unit type. The preferred sub-unit is used only when PrefIndex is above 0, within
        /// Subitems, and names a Unit. When the channel's display unit is TCVoltage, only a
        /// TCVoltage preference is honoured. Otherwise the display unit is used. For pulse channels
        /// with a nonzero PulseInterval setting, whichever unit is chosen becomes a rate unit over
        /// that interval's seconds.
        /// </summary>
        public static VelleNix.Units.Unit SelectUnit(Dataset set, int channel)
        {
            var unit = Preferences.Units.FirstOrDefault(a => a.Name == set.Device.Channels[channel].SensorUnit.Type.GetDescription());

            bool isRate = set.Device.Channels[channel].SensorUnit.Base == VelleNix.Units.UnitBase.Pulses && Properties.Settings.Default.PulseInterval != 0;
            if (unit != null && unit.PrefIndex > 0 && unit.Subitems.Count > unit.PrefIndex && unit.Subitems[unit.PrefIndex] is VelleNix.Units.Unit)
            {
                var u = unit.Subitems[unit.PrefIndex] as VelleNix.Units.Unit;
                if (u.Type == VelleNix.Units.UnitType.TCVoltage || set.Device.Channels[channel].DisplayUnit.Type != VelleNix.Units.UnitType.TCVoltage)
                    return isRate ? VelleNix.Units.RateUnit.GetRateUnitFromTime(u, ((PulseInterval)Properties.Settings.Default.PulseInterval).GetSeconds())
                        : u;
            }

            return isRate ? VelleNix.Units.RateUnit.GetRateUnitFromTime(set.Device.Channels[channel].DisplayUnit, ((PulseInterval)Properties.Settings.Default.PulseInterval).GetSeconds())
                : set.Device.Channels[channel].DisplayUnit;
        }

        private static Dataset FetchDataset(SerializationInfo info, StreamingContext ctxt)
        {
            try
            {
                // The stored value is the identifier returned by StoreObject in GetObjectData. An
                // InvalidOperationException from the lookup is turned into null, which the
                // constructor treats as no dataset.
                return (ctxt.Context as ISerializerDestination).FetchDataset(info.GetInt64("DATASET"));
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Shows the reading's current note at its position: an existing entry is replaced by one
        /// with the reading's current text (a note appended to it shows both), or removed when
        /// the note was cleared. Reading numbers start at 1, so reading 5 maps to index 4.
        /// </summary>
        void reading_AnnotationChanged(VelleNix.Device.ReadingValue reading, VelleNix.Helpers.AnnotationChangedEventArgs e)
        {
            if (e.ChannelIndex == ChannelIndex)
            {
                int index = reading.Number - 1;
                if (DatasetAnnotations.ContainsKey(index))
                {
                    DatasetAnnotations.Remove(index);
                    if (string.IsNullOrEmpty(reading.ChannelValues[ChannelIndex].Annotation))
                        return;
                }
                var annot = new VSAnnotation(index, reading.ChannelValues[ChannelIndex].Annotation);
                DatasetAnnotations.Add(index, annot);
            }
        }

        protected virtual void Dataset_DataPointsAddedEvent(object sender, DataPointsAddedEventArgs e)
        {
            // Only events from the currently held dataset are accepted.
            if (sender as Dataset != Dataset) { throw new InvalidOperationException(Properties.ExceptionsRes.DatasetDoesNotMatch); }
            List<DBox> values = new List<DBox>();
            // The new readings are assumed to be the last e.Values.Count entries. For example,
            // with 10 readings and 3 new values, the loop runs for i = 7, 8 and 9.
            int start = Dataset.Readings.Count - e.Values.Count;
            DBox point;
            string note = string.Empty;
            var addAnnots = new List<VSAnnotation>();

            for (int i = start; i < Dataset.Readings.Count; i++) // for new readings added
            {
                point = new DBox(ConvertSingleReading(i, Dataset, _channel)); //added data must be added to the end of the viewstate
                UpdateRange(point);
                // A box that already exists at that position is replaced, so the length of _values
                // stays equal to the reading count.
                if (i < _values.Count)
                    _values[i] = point;
                else
                    _values.Add(point);
                values.Add(point);

                var reading = Dataset.Readings[i];
                // Each new reading gets the same note handler that the Dataset setter attaches to
                // existing readings.
                reading.AnnotationChanged += new VelleNix.Helpers.AnnotationChangedEventHandler(reading_AnnotationChanged);
                note = reading.ChannelValues[_channel].Annotation;
                if (!string.IsNullOrWhiteSpace(note))
                {
                    addAnnots.Add(new VSAnnotation(i, note));
                }
            }

            _roValues = null; //clear lazy readonly list
            OnViewPointsChanged(values);

            // Notes are added after listeners have been told about the new points.
            foreach (var annot in addAnnots)
            {
                DatasetAnnotations.Add(annot.Index, annot);
            }

            // For a state channel, the note on the reading just before the new block is re-read,
            // because its text may have changed. With start = 7, the entry at index 6 is refreshed
            // if it exists.
            if (start > 1 && Channel is VelleNix.Channels.StateChannel && ViewBaseUnit.Base == VelleNix.Units.UnitBase.State && DatasetAnnotations.ContainsKey(start - 1))
                DatasetAnnotations[start - 1].AnnotationText = Dataset.Readings[start - 1].ChannelValues[_channel].Annotation;

            // Values.Count already includes the new points. With 10 values after adding 3, a
            // selection at index 6 (the old last value) moves to 9.
            if (IsSelected && SelectedIndex == Values.Count - e.Values.Count - 1) SelectedIndex = Values.Count - 1; // if user was at end of data, move selection to new end

            Modified = true;
        }

        internal void UpdateDataset(Dataset dataset)
        {
            int selectedIndex = SelectedIndex;
            // This is captured before the swap, because Values is rebuilt for the new dataset
            // afterwards.
            bool selectedIsLast = SelectedIndex == Values.Count - 1;

            Dataset = dataset;
            _values = null; //lazy initialize to update
            _status = null;
            _alarms = null;

            OnPropertyChanged("DATASET");

            if (selectedIsLast) SelectedIndex = Values.Count - 1;
            else SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// An engineering unit whose reference is another engineering unit is checked two levels
        /// down against the sensor unit type. Otherwise its reference type must be in the sensor's
        /// ConversionTypes. A derived unit is checked through its base unit's reference type. For a
        /// plain unit, Temperature over a TCVoltage base also needs a thermocouple type that is a
        /// temperature. With no dataset, every unit is accepted.
        /// </summary>
        protected override bool ValidateUnit(VelleNix.Units.Unit newUnit)
        {
            if (newUnit is VelleNix.Units.EngineeringUnit)
            {
                if (Dataset == null) return true;

                var deviceType = Dataset.Device.Channels[_channel].SensorUnit;
                bool valid = true;

                var eu = newUnit as VelleNix.Units.EngineeringUnit;
                if (eu.ReferenceUnit is VelleNix.Units.EngineeringUnit)
                {
                    var referenceEngineeringUnit = eu.ReferenceUnit as VelleNix.Units.EngineeringUnit;
                    valid &= deviceType.Type == referenceEngineeringUnit.ReferenceUnit.Type;
                }
                else valid &= deviceType.ConversionTypes.Contains(eu.ReferenceUnit.Type);

                return valid;
            }
            else if (newUnit is VelleNix.Units.DerivedUnit)
            { return Dataset == null || Dataset.Device.Channels[_channel].SensorUnit.ConversionTypes.Contains((newUnit as VelleNix.Units.DerivedUnit).BaseUnit.ReferenceUnit.Type); }
            else
            {
                bool valid = true;
                if (newUnit.Type == VelleNix.Units.UnitType.Temperature && ViewBaseUnit.Type == VelleNix.Units.UnitType.TCVoltage && Dataset != null)
                    valid = Dataset.Device.ThermocoupleType.IsTemperature();
                return valid && (Dataset == null || Dataset.Device.Channels[_channel].SensorUnit.ConversionTypes.Contains(newUnit.Type));
            }
        }

        protected virtual void ConvertReadings(IList<DBox> values, Dataset set, int channel)
        {
            DatasetConversionHelper.ConvertChannelReadings(values, set, channel, Unit, Resolution);
        }

        protected virtual double ConvertSingleReading(int index, Dataset set, int channel)
        {
            return DatasetConversionHelper.ConvertSingleReading(index, set, channel, Unit, Resolution);
        }

        protected override void GetAnnotations()
        {
            string note = null;
            for (int i = 0; i < Dataset.Readings.Count; i++)
            {
                note = Dataset.Readings[i].ChannelValues[_channel].Annotation;
                if (!string.IsNullOrEmpty(note))
                {
                    // Existing entries, such as those restored from serialization, are kept rather
                    // than overwritten.
                    if (!DatasetAnnotations.ContainsKey(i))
                        DatasetAnnotations.Add(i, new VSAnnotation(i, note));
                }
            }
        }

        private void UpdatePrecisionResolution()
        {
            // The reading rate in seconds is passed along with the sensor unit, the channel and
            // the current unit.
            var values = GetPrecisionResolution(Channel.SensorUnit, Channel, Unit, Dataset.Device.ReadingRate.Seconds);
            Resolution = values.Resolution;
            Precision = values.Precision;
        }

        protected override void OnUnitChanged()
        {
            UpdatePrecisionResolution();
            // The existing boxes are converted again in place with the new unit, and then the
            // range is recomputed.
            ConvertReadings(Values, Dataset, _channel);
            UpdateRange();
        }

        #region ISerializable Members

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The destination stores the dataset separately. Only the returned identifier is
            // written here, and the constructor reads it back as an Int64.
            info.AddValue("DATASET", (context.Context as ISerializerDestination).StoreObject(Dataset));
            info.AddValue("CHANNEL", ChannelIndex);
            info.AddValue("COOLING_FLAGS", CoolingFlags.Values.ToArray<VSAnnotation>());
            info.AddValue("DATASET_ANNOTATIONS", DatasetAnnotations.Values.ToArray<VSAnnotation>());
            base.GetObjectData(info, context);
        }

        #endregion

        public override void OnDispose()
        {
            // Clearing the dataset goes through the setter, which detaches every handler on the
            // dataset and its readings.
            Dataset = null;
        }
    }
}
