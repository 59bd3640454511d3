using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using VelleNix.Channels;
using DeviceModel = VelleNix.Device.DeviceModel;
using VelleNix.Units;

using MTCommon;
using VelleNix.Helpers;
using MTCommon.Extensions;

namespace LORRIRIA.Alarming
{
	/// <summary>
	/// Describes an alarm that a device's channel can trigger
	/// </summary>
	/// <seealso cref="VelleNix.Helpers.NotifyPropertyChangedBase" />
	/// <seealso cref="System.Runtime.Serialization.ISerializable" />
	[System.Serializable]
	public class AlarmCondition : NotifyPropertyChangedBase, IAlarmPart, ISerializable
	{
		private ConditionDevice _conditionDevice;
		private int _conditionIndex;
		private AlarmRuleThreshold _threshold;
		private double _reading;
		/// <summary>
		/// A condition starts as 1 of the default interval until Amount is set.
		/// </summary>
		private int _amount = 1;
		private Unit _unit;
		private AlarmRuleThresholdInterval _interval;

		/// <summary>
		/// Gets or sets the channel units that are available to measure against
		/// </summary>
		[NonSerialized]
		private ObservableCollection<Unit> _channelUnits;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmCondition"/> class.
        /// </summary>
        public AlarmCondition()
        {
            // ChannelUnits is not saved, so it starts empty and is rebuilt by UpdateUnits once a
            // device and a valid channel index are known.
            ChannelUnits = new ObservableCollection<Unit>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmCondition"/> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        private AlarmCondition(SerializationInfo info, StreamingContext context)
            : this()
        {

            // These defaults are used when an entry is absent from the stream.
            DeviceModel model = DeviceModel.Unknown;
            string serial = string.Empty;
            bool convertable = false;
            Unit unit = null;
            UnitBase unitBase = UnitBase.None;

            string name;
            // Entries are walked rather than fetched by name, so absent names do not throw and
            // unknown names are ignored.
            foreach (SerializationEntry entry in info)
            {
                name = entry.Name;
                switch (name)
                {
                    // The device is stored as its model under this name, with its serial stored
                    // separately. Both are combined after the loop.
                    case nameof(ConditionDevice):
                        model = (DeviceModel)info.GetValue(entry.Name, typeof(DeviceModel));
                        break;
                    case nameof(ConditionDevice.Serial):
                        serial = info.GetString(entry.Name);
                        break;
                    case nameof(ConditionIndex):
                        // ConditionDevice is still null here, so this setter's UpdateUnits call
                        // does nothing.
                        ConditionIndex = info.GetInt32(entry.Name);
                        break;
                    case nameof(Unit):
                        unit = (Unit)info.GetValue(entry.Name, typeof(Unit));
                        break;
                    // This name must match the key written in GetObjectData.
                    case "IsTempUnit":
                        convertable = info.GetBoolean(entry.Name);
                        break;
                    case nameof(UnitBase):
                        unitBase = (UnitBase)info.GetValue(entry.Name, typeof(UnitBase));
                        break;
                    case nameof(Threshold):
                        Threshold = (AlarmRuleThreshold)info.GetValue(entry.Name, typeof(AlarmRuleThreshold));
                        break;
                    case nameof(Reading):
                        Reading = info.GetDouble(entry.Name);
                        break;
                    case nameof(Amount):
                        Amount = info.GetInt32(entry.Name);
                        break;
                    case nameof(Interval):
                        Interval = (AlarmRuleThresholdInterval)info.GetValue(entry.Name, typeof(AlarmRuleThresholdInterval));
                        break;
                }
            }

            // The device setter runs UpdateUnits with no unit yet, which selects the channel's
            // display unit. It also resets an out-of-range index to 0.
            ConditionDevice = new ConditionDevice(model, serial);

            // Engineering and derived units are stored whole. Other units are rebuilt from their
            // base. With neither entry, the display unit chosen above stays.
            if (unit != null && convertable)
            {
                UpdateUnits(unit);
            }
            else if (unitBase != UnitBase.None)
            {
                UpdateUnits(Unit.GetUnitFromBase(unitBase));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is no readings check.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is no readings check; otherwise, <c>false</c>.
        /// </value>
        public bool IsNoReadingsCheck => ConditionDevice != null && this._conditionIndex == this.ConditionDevice.Device.Channels.Count;
        
        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // An index one past the last channel marks a "no readings" check, which is described
            // only by amount and interval.
            if (IsNoReadingsCheck)
            {
                return String.Format(Properties.Resources.NoReadingsReceivedFormat, _amount, _interval);
            }

            return String.Format(Properties.Resources.AlarmConditionFormat, this._conditionDevice != null ? this._conditionDevice.Serial : Properties.Resources.Unknown, _threshold.GetDescription(), _reading, _unit);
        }

        /// <summary>
        /// Gets or sets the selected device
        /// </summary>
        public ConditionDevice ConditionDevice
        {
            get => _conditionDevice;
            set
            {
                // Null is ignored, so a device once set cannot be cleared through this property.
                if (value == null)
                {
                    return;
                }

                _conditionDevice = value;

                OnPropertyChanged(nameof(ConditionDevice));
                // This runs with the current index. If the index is out of range for the new
                // device it does nothing, and the reset below runs it again with index 0.
                UpdateUnits(this._unit);

                // Channels.Count itself is allowed because it is the "no readings" slot. Anything
                // beyond it falls back to the first channel.
                if (ConditionIndex < 0 || ConditionIndex > _conditionDevice.Device.Channels.Count)
                {
                    ConditionIndex = 0;
                }
                else
                {
                    // Raised even though the index is unchanged, so bindings re-read the channel
                    // for the new device.
                    OnPropertyChanged(nameof(ConditionIndex));
                }

            }
        }

        /// <summary>
        /// Gets or sets the selected channel
        /// </summary>
        public int ConditionIndex
        {
            get => _conditionIndex;
            set
            {
                this._conditionIndex = value;
                OnPropertyChanged(nameof(ConditionIndex));
                // The current unit is kept when the new channel offers an equal one. Otherwise the
                // channel's display unit is used.
                UpdateUnits(this._unit);
            }
        }

        /// <summary>
        /// Gets or sets the threshold amount
        /// </summary>
        public AlarmRuleThreshold Threshold
        {
            get => _threshold;
            set
            {
                _threshold = value;
                OnPropertyChanged(nameof(Threshold));
            }
        }

        /// <summary>
        /// Gets or sets the reading to check threshold against
        /// </summary>
        public double Reading
        {
            get => _reading;
            set
            {
                _reading = value;
                OnPropertyChanged(nameof(Reading));
            }
        }

        /// <summary>
        /// Gets or sets the amount of time the threshold must stay exceeded before an alarm is triggered
        /// </summary>
        public int Amount
        {
            get => _amount;
            set
            {
                _amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }

        /// <summary>
        /// Gets or sets the channel units available to select
        /// </summary>
        public ObservableCollection<Unit> ChannelUnits
        {
            get => _channelUnits;
            set
            {
                _channelUnits = value;
                OnPropertyChanged(nameof(ChannelUnits));
            }
        }

        /// <summary>
        /// Gets or sets the unit to check the reading against
        /// </summary>
        public Unit Unit
        {
            get => _unit;
            set
            {
                _unit = value;
                OnPropertyChanged(nameof(Unit));
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="AlarmRuleThresholdInterval"/> for the threshold amount
        /// </summary>
        public AlarmRuleThresholdInterval Interval
        {
            get => _interval;
            set
            {
                _interval = value;
                OnPropertyChanged(nameof(Interval));
            }
        }

        /// <summary>
        /// Updates the units.
        /// </summary>
        /// <param name="unit">The unit.</param>
        private void UpdateUnits(Unit unit)
        {
            // Only real channels (0 to Count-1) have units. For the "no readings" slot,
            // ChannelUnits and Unit are left as they were.
            if (this.ConditionDevice != null && this.ConditionDevice.Device != null && ConditionIndex > -1 && ConditionIndex < ConditionDevice.Device.Channels.Count)
            {
                Channel ch = this.ConditionDevice.Device.Channels[ConditionIndex];
                ChannelUnits = new ObservableCollection<Unit>(ch.SensorUnit.AllConversionsEU());

                // The matching instance from the list is assigned, so the selected unit refers to
                // an item of ChannelUnits.
                Unit tempUnit = ChannelUnits.FirstOrDefault(a => a.Equals(unit));
                if (unit != null && tempUnit != null)
                {
                    Unit = tempUnit;
                }
                else
                {
                    Unit = ch.DisplayUnit;
                }
            }
        }

        /// <summary>
        /// Gets the alarm condition threshold time in seconds.
        /// </summary>
        /// <returns></returns>
        public double GetTimeThresholdInSeconds()
        {
            // For example, 5 Minutes gives 300 and 2 Hours gives 7200. Any other interval is
            // treated as seconds.
            switch (_interval)
            {
                case AlarmRuleThresholdInterval.Seconds:
                    return _amount;
                case AlarmRuleThresholdInterval.Minutes:
                    return _amount * 60;
                case AlarmRuleThresholdInterval.Hours:
                    return _amount * 60 * 60;
                default:
                    return _amount;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj is AlarmCondition tempCondition)
            {
                bool tempCondNull = tempCondition.ConditionDevice == null;
                bool condNull = this.ConditionDevice == null;
                // Device presence, device null-ness, device equality and channel index must all
                // agree before any values are compared.
                if (tempCondNull != condNull //different null values
                    || (!tempCondNull && this.ConditionDevice.Device == null) != (!condNull && tempCondition.ConditionDevice.Device == null) //one null, one not null
                    || (!tempCondNull && !condNull && !this.ConditionDevice.Equals(tempCondition.ConditionDevice))
                    || tempCondition.ConditionIndex != this.ConditionIndex) // different conditionIndex
                {
                    return false;
                }

                // Conditions without a device, and "no readings" checks, compare only amount and
                // interval.
                if (tempCondNull || this.ConditionIndex == this.ConditionDevice.Device.Channels.Count)
                {
                    return (this.Amount == tempCondition.Amount && this.Interval == tempCondition.Interval);
                }
                else
                {
                    // && binds tighter than ||. For ChangesBy thresholds amount and interval are
                    // ignored; other thresholds must match them as well.
                    return this.Threshold == tempCondition.Threshold
                        && this.Reading == tempCondition.Reading
                        && this.Unit == tempCondition.Unit
                        && (tempCondition.Threshold == AlarmRuleThreshold.ChangesBy
                        || this.Amount == tempCondition.Amount && this.Interval == tempCondition.Interval);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

		#region IAlarmPart

		/// <summary>
		/// Gets the basic clone.
		/// </summary>
		/// <returns>
		/// A basic clone of the alarm part.
		/// </returns>
		public IAlarmPart GetBasicClone()
		{
			AlarmCondition aTemp = new AlarmCondition();
			// A device with an ID is rebuilt from the device itself; otherwise it is rebuilt from
			// model and serial. A null device leaves the clone's device unset.
			aTemp.ConditionDevice = this.ConditionDevice == null
				? null
				: !string.IsNullOrWhiteSpace(this.ConditionDevice.ID)
				? new ConditionDevice(this.ConditionDevice.Device)
				: new ConditionDevice(this.ConditionDevice.Device.ModelInformation.Model, this.ConditionDevice.Serial);

			aTemp.ChannelUnits = new ObservableCollection<Unit>(this.ChannelUnits);
			// Reading and Amount are not copied, so the clone has Reading 0 and Amount 1. The
			// index is set after the device so its unit refresh sees the new device.
			aTemp.ConditionIndex = this.ConditionIndex;
			// Unit is assigned last so it overrides whatever UpdateUnits chose.
			aTemp.Unit = this.Unit;
			aTemp.Threshold = this.Threshold;
			aTemp.Interval = this.Interval;
			return aTemp;
		}

		#endregion IAlarmPart

		#region ISerializable Members

		/// <summary>
		/// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext" />) for this serialization.</param>
		/// <exception cref="System.ArgumentNullException">info</exception>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // ConditionDevice and its Device must be non-null here. Only the model is written, not
            // the device itself.
            info.AddValue(nameof(ConditionDevice), ConditionDevice.Device.ModelInformation.Model);
            info.AddValue(nameof(ConditionDevice.Serial), ConditionDevice.Serial);
            info.AddValue(nameof(ConditionIndex), ConditionIndex);
            info.AddValue(nameof(Threshold), Threshold);
            info.AddValue(nameof(Reading), Reading);
            info.AddValue(nameof(Amount), Amount);
            info.AddValue(nameof(Interval), Interval);

            // With no unit, no unit entries are written, and on load the channel's display unit is
            // used.
            if (Unit != null)
            {
                // Engineering and derived units are written whole. Other units are written only as
                // their base and rebuilt with Unit.GetUnitFromBase.
                bool isTempUnit = Unit is EngineeringUnit || Unit is DerivedUnit;
                info.AddValue("IsTempUnit", isTempUnit);
                if (isTempUnit)
                {
                    info.AddValue(nameof(Unit), Unit);
                }
                else
                {
                    info.AddValue(nameof(UnitBase), Unit.Base);
                }
            }
		}

		#endregion ISerializable Members
	}
}
