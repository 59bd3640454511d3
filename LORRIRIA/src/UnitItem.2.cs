/*
 * Describes a unit choice with its display preferences (preferred entry index, color, min/max
 * range and scale flag) and raises change notifications when they change. The item writes named
 * values for serialization, and its deserialization constructor reads them back by name. If the
 * stored type is UnitType.Other, that constructor uses the stored name to recover a matching unit
 * type. Two multi-value converters take a channel, an optional engineering-unit status and a
 * boolean parameter. They resolve the channel's preference unit through
 * UnitConverter.GetPreferenceUnit and return that unit's label or its display resolution.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Media;
using VelleNix.Units;
using MTCommon.Extensions;

namespace LORRIRIA
{
    [Serializable]
    public class UnitItem : MTCommon.NotifyPropertyChangedBase, ISerializable
    {
        /// <summary>
        /// Fixed by the public constructor, but the deserialization constructor may replace it with
        /// a type matched by name.
        /// </summary>
        private UnitType _type;
        private int _prefIndex;
        private SolidColorBrush _color;

        private bool _applyScale;
        private double _min;
        private double _max;

        /// <summary>
        /// Not serialized; the DefaultColor getter fills it on first read and then reuses it.
        /// </summary>
        [NonSerialized]
        private SolidColorBrush _defaultColor;

        /// <summary>
        /// Creates a new UnitItem of the specified UnitType
        /// </summary>
        /// <param name="type"></param>
        public UnitItem(UnitType type)
        {
            this._type = type;
        }

        /// <summary>
        /// Reads entries by name, so missing or unknown entries are skipped and keep their
        /// defaults. PrefIndex, Color, Min, Max and ApplyScale go through their setters, which
        /// raise change notifications during construction.
        /// </summary>
        private UnitItem(SerializationInfo info, StreamingContext context)
        {
            string unitName = String.Empty;
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                switch (current.Name)
                {
                    case "Name":
                        unitName = info.GetString(current.Name);
                        break;
                    case "Type":
                        _type = (UnitType)info.GetValue(current.Name, typeof(UnitType));
                        break;
                    case "PrefIndex":
                        PrefIndex = info.GetInt32(current.Name);
                        break;
                    case "Color":
                        // The stored string comes from Color.ToString() in GetObjectData, for
                        // example "#FF0000FF", and ColorConverter parses it back into a Color.
                        Color = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString(info.GetString(current.Name)));
                        break;
                    case "Min":
                        Min = info.GetDouble(current.Name);
                        break;
                    case "Max":
                        Max = info.GetDouble(current.Name);
                        break;
                    case "ApplyScale":
                        ApplyScale = info.GetBoolean(current.Name);
                        break;
                }
            }
            // The UI culture is switched to Constants.Culture.DEFAULT while the loop runs, so
            // GetDescription returns descriptions in that culture for the comparison. The first
            // matching type wins, and the previous culture is restored afterwards.
            if (_type == UnitType.Other && !string.IsNullOrWhiteSpace(unitName))
            {
                var oldInfo = CultureInfo.CurrentUICulture;
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(Constants.Culture.DEFAULT);
                foreach (var type in VelleNix.Units.Unit.GetAvailableUnits().Keys)
                {
                    if (type.GetDescription().Equals(unitName))
                    {
                        _type = type;
                        break;
                    }
                }
                Thread.CurrentThread.CurrentUICulture = oldInfo;
            }
        }


        internal UnitType Type => _type;
        public string Name => _type.GetDescription();
        
        /// <summary>
        /// GetObjectData does not write this list, so a deserialized item has no list until one is
        /// assigned.
        /// </summary>
        private List<object> _subitems;

        public List<object> Subitems
        {
            get => _subitems;
            set { _subitems = value; }
        }

        public int PrefIndex
        {
            get => _prefIndex;
            set
            {
                // This setter and the ones below raise a notification only when the value actually
                // changes.
                if (_prefIndex == value)
                    return;

                _prefIndex = value;
                OnPropertyChanged("PrefIndex");
            }
        }

        public SolidColorBrush DefaultColor
        {
            get
            {
                // Computed once and cached. The first Unit among Subitems decides the color, and
                // black is used when there is none. Any temperature unit takes TemperatureC's
                // color. FromRgb drops the source alpha and yields an opaque brush.
                if (_defaultColor == null)
                {
                    var firstUnit = (from m in Subitems where m is Unit select m).FirstOrDefault() as Unit;
                    if (firstUnit == null)
                    {
                        _defaultColor = Brushes.Black;
                    }
                    else
                    {
                        if (firstUnit.Type == UnitType.Temperature)
                        {
                            System.Drawing.Color clr = ((Unit)TemperatureC.Instance).Color;
                            _defaultColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(clr.R, clr.G, clr.B));
                        }
                        else
                        {
                            System.Drawing.Color clr = firstUnit.Color;
                            _defaultColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(clr.R, clr.G, clr.B));
                        }
                    }
                    // A frozen brush can no longer be modified, so the cached instance can be
                    // shared.
                    _defaultColor.Freeze();
                }
                return _defaultColor;
            }
        }

        public SolidColorBrush Color
        {
            get => _color;
            set
            {
                // This is a reference comparison, so a new brush with an equal color still counts
                // as a change.
                if (_color == value)
                    return;

                _color = value;
                // Freezes the brush the caller passed in, so the caller can no longer modify it
                // either.
                _color.Freeze();
                OnPropertyChanged("Color");
            }
        }

        public bool ApplyScale
        {
            get => _applyScale;
            set
            {
                if (_applyScale == value)
                    return;

                _applyScale = value;
                OnPropertyChanged("ApplyScale");
            }
        }

        public double Min
        {
            get => _min;
            set
            {
                if (_min == value)
                    return;

                _min = value;
                OnPropertyChanged("Min");
            }
        }

        public double Max
        {
            get => _max;
            set
            {
                if (_max == value)
                    return;

                _max = value;
                OnPropertyChanged("Max");
            }
        }

        internal Unit GetUnit()
        {
            // With exactly two entries, index 1 is returned whatever PrefIndex holds. Otherwise
            // PrefIndex selects the entry, and the result is null if that entry is not a Unit.
            if (Subitems.Count == 2)
                return Subitems[1] as Unit;

            return Subitems[PrefIndex] as Unit;
        }

        internal UnitItem Clone()
        {
            // The new list holds the same elements, and the frozen Color brush is shared. The
            // DefaultColor cache is not copied and is recomputed on demand.
            return new UnitItem(this._type)
            {
                PrefIndex = this.PrefIndex,
                Subitems = new List<object>(this.Subitems),
                Color = this.Color,
                ApplyScale = this.ApplyScale,
                Min = this.Min,
                Max = this.Max
            };
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Name is written next to Type so the deserialization constructor can resolve
            // UnitType.Other by description.
            info.AddValue("Name", Name);
            info.AddValue("Type", this._type);
            info.AddValue("PrefIndex", PrefIndex);
            info.AddValue("Color", Color.Color.ToString());
            info.AddValue("Min", Min);
            info.AddValue("Max", Max);
            info.AddValue("ApplyScale", ApplyScale);
        }
    }

	public sealed partial class UnitToPrefUnitLabelConverter : System.Windows.Data.IMultiValueConverter
	{
		/// <summary>
		/// A single shared instance is exposed through Instance.
		/// </summary>
		private static readonly UnitToPrefUnitLabelConverter instance = new UnitToPrefUnitLabelConverter();

		public static UnitToPrefUnitLabelConverter Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// values[0] should be a Channel, and values[1] may be an EngineeringUnitStatus whose
		/// Enabled flag is passed on. parameter must parse as a bool, for example "True", which
		/// becomes isChannel. Any unresolved input yields an empty string.
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values[0] == null)
				return String.Empty;

			VelleNix.Channels.Channel unit = values[0] as VelleNix.Channels.Channel;

			bool isChannel = false;
			bool setting = false;

			if (values.Length >= 2)
			{
				if (values[1] != null && values[1] is VelleNix.Configuration.EngineeringUnitStatus)
					setting = (values[1] as VelleNix.Configuration.EngineeringUnitStatus).Enabled;
			}

			// A parameter such as "yes" fails bool.TryParse and yields an empty string.
			if (unit == null || parameter == null || !bool.TryParse(parameter.ToString(), out isChannel))
				return String.Empty;

			VelleNix.Units.Unit prefUnit = UnitConverter.GetPreferenceUnit(unit, isChannel, setting);
			if (prefUnit == null)
				return String.Empty;

			return prefUnit.Label;
		}
	}

	public sealed partial class UnitToPrefUnitResolutionConverter : System.Windows.Data.IMultiValueConverter
	{
		private static readonly UnitToPrefUnitResolutionConverter instance = new UnitToPrefUnitResolutionConverter();

		public static UnitToPrefUnitResolutionConverter Instance
		{
			get { return instance; }
		}

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values[0] == null)
				return String.Empty;
			VelleNix.Channels.Channel unit = values[0] as VelleNix.Channels.Channel;


			bool isChannel = false;
			bool setting = false;
			// This is the fallback result whenever the channel, parameter or preference unit
			// cannot be resolved.
			double resolution = .001;
			if (values.Length >= 2)
			{
				if (values[1] != null && values[1] is VelleNix.Configuration.EngineeringUnitStatus)
					setting = (values[1] as VelleNix.Configuration.EngineeringUnitStatus).Enabled;
			}

			if (unit == null || parameter == null || !bool.TryParse(parameter.ToString(), out isChannel))
				return resolution; // Should never happen, but return .001 as a default;

			VelleNix.Units.Unit prefUnit = UnitConverter.GetPreferenceUnit(unit, isChannel, setting);
			if (prefUnit == null)
				return resolution; // Should never happen, but return .001 as a default;

			// Without a conversion, the step comes from the preference unit's rounding:
			// RoundDigits 2 gives 10^-2 = 0.01. With a conversion, the channel's resolution is
			// scaled by the relative gain, so 0.1 with a gain of 1.8 gives 0.18.
			if (!(unit.DisplayUnit.ConversionTypes.Contains(prefUnit.Type)))
			{
				resolution = Math.Pow(10.0, prefUnit.RoundDigits * -1);
			}
			else
			{
				resolution = unit.Resolution * unit.DisplayUnit.GetRelativeGain(prefUnit);
			}
			return resolution;
		}
	}
}
