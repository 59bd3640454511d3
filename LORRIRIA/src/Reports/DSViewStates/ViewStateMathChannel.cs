/*
 * Builds a derived series from one or more input channels, each taken from a dataset. `_Datasets`
 * and `channelIndices` are parallel lists, kept in step by `AddDataset`, `RemoveDataset` and the
 * deserializing constructor. New input points arrive through `set_DataPointAdded`, which hands
 * them to the subclass's `OnDataPointAdded`, refreshes precision and range, and then reports only
 * the trailing values. Unit changes and `PrepareValues` run `Recalculate`, which rebuilds the
 * whole series through `ClearAndRecalculate`. Subclasses write results with `AddPoint`, which
 * keeps `_values`, `times`, `status` and `_alarms` aligned by point index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using VelleNix;
using VelleNix.Channels;
using VelleNix.Units;
using LORRIRIA.Reports.Alarms;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using static VelleNix.Device;

namespace LORRIRIA.Reports.DSViewStates
{
    public abstract class ViewStateMathChannel : ViewStateBase
    {
        #region Variables/Properties

        /// <summary>
        /// Holds one timestamp per computed point, at the same index that `AddPoint` uses for
        /// `_values`.
        /// </summary>
        protected List<DateTime> times = new List<DateTime>();
        /// <summary>
        /// Maps a point index to its reading status. The `Status` property exposes it through a
        /// lazily created `IteratorHelper` that is given `GetSetLength`.
        /// </summary>
        protected Dictionary<int, VelleNix.Device.ReadingStatus> status = new Dictionary<int, VelleNix.Device.ReadingStatus>();
        private IteratorHelper<VelleNix.Device.ReadingStatus> _statusHelper;
        /// <summary>
        /// Gets one entry per appended point, and that entry is always `AlarmTypes.None`;
        /// `GetAnnotations` never changes it.
        /// </summary>
        private IList<AlarmTypes> _alarms = new List<AlarmTypes>();
        /// <summary>
        /// Entry i is the channel read from `_Datasets[i]`. Both lists must stay the same length
        /// and order, because every loop pairs them by index.
        /// </summary>
        protected List<int> channelIndices = new List<int>();
        /// <summary>
        /// Can hold null slots when a serialized key was negative. Such a slot keeps its channel
        /// index, but it is skipped by precision updates and matches no event.
        /// </summary>
        protected ObservableCollection<Dataset> _Datasets = new ObservableCollection<Dataset>();
        private ReadOnlyObservableCollection<Dataset> _ROSets;
        public abstract string Description { get; }
        public abstract int MaxAllowedChannels { get; }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Gives the number of computed points. `set_DataPointAdded` does nothing when it is zero
        /// and uses it to pick which trailing values to report.
        /// </summary>
        protected abstract int GetSetLength();

        protected abstract void OnDataPointAdded(Dataset sender, DataPointsAddedEventArgs e);

        protected abstract void ClearAndRecalculate();

        #endregion

        #region Constructors

        /// <summary>
        /// Starts with a non-null `_values`, so `Recalculate` and `RemoveDataset` do proceed to
        /// rebuild the series.
        /// </summary>
        public ViewStateMathChannel()
        {
            Title = MathChannelRes.MathChannelTitle;
            _values = new Collection<DBox>();
        }

        /// <summary>
        /// Restores the datasets and channels used by this math channel from serialized data
        /// </summary>
        protected ViewStateMathChannel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads two same-length arrays written by `GetObjectData`: dataset keys and the
            // channel index for each.
            long[] keys = (long[])info.GetValue("Datasets", typeof(long[]));
            int[] channelKeys = (int[])info.GetValue("channelKeys", typeof(int[]));
            for (int i = 0; i < keys.Length; i++)
            {
                long key = keys[i];
                int channelKey = channelKeys[i];
                // A negative key is the -1 written for a null dataset. The slot is kept so that
                // later indices still line up with `channelIndices`.
                if (key < 0)
                {
                    _Datasets.Add(null);
                    channelIndices.Add(channelKey);
                }
                else
                {
                    // Goes through `AddDataset`, so the restored input passes the same duplicate,
                    // limit and unit checks, gets its event subscription, and throws
                    // `MathChannelException` if rejected.
                    AddDataset((context.Context as ISerializerDestination).FetchDataset(key), channelKey);
                }
            }
            // Clears the `Modified` flag once the restore loop has finished.
            Modified = false;
        }

        #endregion

        #region Public Properties

        public override IList<DateTime> Time
        {
            get
            {
                return times;
            }
        }
        public override IList<VelleNix.Device.ReadingStatus> Status
        {
            get
            {
                if (_statusHelper == null)
                {
                    // Built once and then reused. It receives `GetSetLength` as a delegate rather
                    // than a fixed count.
                    _statusHelper = new IteratorHelper<VelleNix.Device.ReadingStatus>(status, GetSetLength);
                }
                return _statusHelper;
            }
        }
        public override IList<AlarmTypes> Alarms
        {
            get { return _alarms; }
        }
        public override string ChannelHeaderText
        {
            get { return Resources.ChannelHeaderMath; }
        }
        public ReadOnlyObservableCollection<Dataset> Datasets
        {
            get
            {
                if (_ROSets == null)
                {
                    // Wraps the live `_Datasets` collection, so callers see later adds and removes
                    // but cannot change it themselves.
                    _ROSets = new ReadOnlyObservableCollection<Dataset>(_Datasets);
                }
                return _ROSets;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true if the dataset is already being used by this graph
        /// </summary>
        public bool HasDataset(Dataset set, int channel)
        {
            return CheckForDuplicateDataset(set, channel);
        }

        /// <summary>
        /// Checks if this dataset should allowed to be added to this graph. The dataset and channel must not be used yet, the channel limit must not be reached, and all channels must use the same sensor unit
        /// </summary>
        protected virtual bool CanAddChannel(Dataset d, int channel)
        {
            // Rejects a repeated dataset/channel pair or a full list. For example, with
            // `MaxAllowedChannels` 2 and two inputs already present, the result is false.
            if (CheckForDuplicateDataset(d, channel) || _Datasets.Count >= MaxAllowedChannels)
                return false;

            // The first input sets the unit. Every later input must have a `SensorUnit` equal to
            // `ViewBaseUnit`.
            if (_Datasets.Count > 0 &&
                ViewBaseUnit != d.Device.Channels[channel].SensorUnit) // Only allow 1 type of sensor unit, no mixing.
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds a new dataset which can be used as input to this series. 
        /// </summary>
        public void AddDataset(Dataset set, int channel)
        {
            if (!CanAddChannel(set, channel))
            {
                throw new MathChannelException(ExceptionsRes.CannotAddChannel);
            }
            _Datasets.Add(set);
            channelIndices.Add(channel);
            // subscript to event handler
            set.DataPointsAdded += new EventHandler<DataPointsAddedEventArgs>(set_DataPointAdded);
            
            // The sensor unit and the unit chosen for display are passed to `UpdateUnit`. When it
            // reports no change, for example because this is a second input, `OnUnitChanged`
            // recalculates so the series includes the new input.
            Unit baseUnit = set.Device.Channels[channel].SensorUnit;
            Unit viewUnit = DatasetViewState.SelectUnit(set, channel);
            if (!UpdateUnit(baseUnit, viewUnit))
            {
                OnUnitChanged();
            }
        }

        protected virtual bool UpdateUnit(Unit baseUnit, Unit viewUnit)
        {
            // True only for the first input whose units differ from the current ones. With one
            // dataset and `ViewBaseUnit` None, a sensor unit in °C gives true.
            bool changeUnit = _Datasets.Count == 1 && (ViewBaseUnit != baseUnit || Unit != viewUnit);
            if (changeUnit)
            {
                ViewBaseUnit = baseUnit;
                Unit = viewUnit;
            }
            return changeUnit;
        }

        /// <summary>
        /// Removes a dataset from the collection of datasets
        /// </summary>
        public void RemoveDataset(Dataset set, int channel)
        {
            // Matches on both the dataset reference and the channel, so a null slot never matches
            // a non-null set.
            for (int i = 0; i < _Datasets.Count; i++)
            {
                if (_Datasets[i] == set && channelIndices[i] == channel)
                {
                    // unsubscribe from event handler
                    set.DataPointsAdded -= new EventHandler<DataPointsAddedEventArgs>(set_DataPointAdded);
                    channelIndices.RemoveAt(i);
                    _Datasets.RemoveAt(i);
                }
            }

            // Rebuilds the series from the remaining inputs before the units are reset below.
            if (_values != null)
                OnUnitChanged();
            // With no inputs left, both units return to None, so the next added dataset sets them
            // again through `UpdateUnit`.
            if (_Datasets.Count == 0)
            {
                Unit = None.Instance;
                ViewBaseUnit = None.Instance;
            }
        }
        #endregion

        #region Event Handlers

        protected void set_DataPointAdded(object sender, DataPointsAddedEventArgs e)
        {
            int setLength = GetSetLength();
            if (setLength == 0)
                return;

            // `sender` is cast to `Dataset`; a sender of any other type reaches `OnDataPointAdded`
            // as null.
            OnDataPointAdded(sender as Dataset, e);
            UpdatePrecisionResolution();
            UpdateRange();
            // Reports values from index `setLength - 1` onward. With 5 computed points, that
            // starts at the fifth value.
            OnViewPointsChanged(_values.Skip(setLength - 1).ToArray());
        }

        #endregion

        #region Private and protected methods
        /// <summary>
        /// Returns true if we already have dataset+channel. This prevents duplicate datasets being used which would cause duplicate data on graph
        /// </summary>
        private bool CheckForDuplicateDataset(Dataset set, int channel)
        {
            for (int i = 0; i < _Datasets.Count; i++)
            {
                if (_Datasets[i] == set && channelIndices[i] == channel) // Dont allow adding the same dataset and channel twice
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The alarm color can never be set for a graph. It must be set on the Channel 
        /// </summary>
        protected override void GetAnnotations()
        {
            // dont do anything
        }

        protected override void PrepareValues()
        {
            // Replaces any earlier values with an empty collection and then rebuilds through
            // `Recalculate`.
            _values = new ObservableCollection<DBox>();
            OnUnitChanged();
        }

        protected override void OnUnitChanged()
        {
            Recalculate();
        }

        protected override bool ValidateUnit(Unit newUnit)
        {
            // Accepts every unit, since inputs are already limited to one sensor unit when they
            // are added.
            return true;
        }

        protected void Recalculate()
        {
            // Does nothing until `_values` exists.
            if (_values == null)
                return;

            // Precision is refreshed before the values are rebuilt, and the range after, so the
            // range reflects the new values.
            UpdatePrecisionResolution();
            ClearAndRecalculate();
            UpdateRange();

            OnViewPointsChanged();
        }

        protected void AddPoint(double value, VelleNix.Device.ReadingStatus readingStatus, DateTime time, int index)
        {
            // An index at or past the end appends to all four lists. An existing index overwrites
            // its value, time and status in place and leaves its alarm entry unchanged.
            if (_values.Count <= index)
            {
                _values.Add(new DBox(value));
                times.Add(time);
                status.Add(index, readingStatus);
                _alarms.Add(AlarmTypes.None);
            }
            else
            {
                _values[index].Value = value;
                times[index] = time;
                status[index] = readingStatus;
            }
        }

        public override string ToString()
        {
            return Title;
        }

        protected virtual void UpdatePrecisionResolution()
        {
            // Starts at 1, so the result is never coarser than 1. Inputs of 0.1 and 0.01 give a
            // minimum of 0.01.
            double validValue = 1;
            for (int i = 0; i < Datasets.Count; i++)
            {
                Dataset set = Datasets[i];
                if (set != null)
                {
                    // Each input's precision is worked out from its own sensor unit and reading
                    // rate, converted into this series' `Unit`.
                    Channel channel = set.Device.Channels[channelIndices[i]];
                    double val = GetPrecisionResolution(channel.SensorUnit, channel, Unit, set.Device.ReadingRate.Seconds).AsDouble();
                    validValue = Math.Min(validValue, val);
                }
            }
            Precision = validValue.GetPrecision();
            // The resolution is one step in the last kept decimal: a `Precision` of 2 gives 0.01.
            Resolution = Math.Pow(10, -Precision);
        }

        #endregion

        #region Serialization

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // A null slot is stored as -1, which the deserializing constructor turns back into a
            // null slot.
            long[] keys = Datasets.Select(x => x == null ? -1 : (context.Context as ISerializerDestination).StoreObject(x)).ToArray();
            info.AddValue("Datasets", keys);
            // Channel indices are saved in the same order as the keys, one for each.
            info.AddValue("channelKeys", channelIndices.ToArray());
        }

        public virtual ViewStateMathChannel Clone()
        {
            // Creates a fresh instance of the concrete type through its parameterless constructor,
            // so the copy starts with no datasets.
            return Activator.CreateInstance(GetType()) as ViewStateMathChannel; // Dont use MemberwiseClone, it copies the pointers for Datasets
        }

        /// <summary>
        /// This is used when switching between different Math Channel types. It is used to try and match
        /// existing datasets. If a match is found, we can change the type. We don't want to destroy the axis
        /// </summary>
        public virtual bool IsSimilarTo(ViewStateMathChannel other)
        {
            // A null `other` gives false, because `other?.GetType()` is null and never equals
            // `GetType()`.
            if (GetType() != other?.GetType() || _Datasets.Count != other._Datasets.Count)
                return false;

            for (int i = 0; i < _Datasets.Count; i++)
            {
                // Inputs are compared by device serial number and channel rather than by dataset
                // reference. Each entry is searched for independently across `other`, and a null
                // slot matches another null slot on the same channel.
                string serialNumber = _Datasets[i]?.Device.SerialNumber;
                int channel = channelIndices[i];
                bool foundMatch = false;
                for (int j = 0; j < other._Datasets.Count; j++)
                {
                    if (other._Datasets[j]?.Device.SerialNumber == serialNumber && other.channelIndices[j] == channel)
                    {
                        foundMatch = true;
                        break;
                    }
                }
                if (!foundMatch)
                    return false;
            }

            return true;
        }
        #endregion
    }
}
