/*
 * A serializable, change-notifying preference entry for one unit type: which of its Subitems is
 * preferred (PrefIndex), a colour, and an optional Min/Max scale. Custom serialization writes the
 * name, type, index, colour as text, range and scale flag. The deserialization constructor reads
 * these back and, when no usable Type is found, matches the saved name against unit type
 * descriptions. Subitems is not serialized, so it has to be assigned before DefaultColor, GetUnit
 * or Clone is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using MTCommon.Extensions;

namespace LORRIRIA
{
    [Serializable]
    public class UnitItem : VelleNix.Helpers.NotifyPropertyChangedBase, System.Runtime.Serialization.ISerializable
    {
        private VelleNix.Units.UnitType _type;
        private int _prefIndex;
        private SolidColorBrush _color;
        private bool _applyScale;
        private double _min;
        private double _max;

        /// <summary>
        /// Built lazily from Subitems and excluded from serialization, so it is rebuilt after
        /// loading.
        /// </summary>
        [NonSerialized]
        private SolidColorBrush _defaultColor;

        public UnitItem(VelleNix.Units.UnitType type)
        {
            _type = type;
        }

        /// <summary>
        /// Reads entries by name in whatever order they arrive. Unknown names are ignored, and
        /// missing ones keep their default values.
        /// </summary>
        private UnitItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            string legacyName = string.Empty;
            System.Globalization.CultureInfo currentCulture;

            foreach (System.Runtime.Serialization.SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case "Type":
                        this._type = (VelleNix.Units.UnitType)info.GetValue(entry.Name, typeof(VelleNix.Units.UnitType));
                        break;
                    case "Name":
                        legacyName = info.GetString(entry.Name);
                        break;
                    case "PrefIndex":
                        this.PrefIndex = info.GetInt32(entry.Name);
                        break;
                    case "Color":
                        // The colour is stored as the text from Color.ToString() and parsed back
                        // through ColorConverter.
                        this.Color = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString(info.GetString(entry.Name)));
                        break;
                    case "Min":
                        this.Min = info.GetDouble(entry.Name);
                        break;
                    case "Max":
                        this.Max = info.GetDouble(entry.Name);
                        break;
                    case "ApplyScale":
                        this.ApplyScale = info.GetBoolean(entry.Name);
                        break;
                }
            }

            // A Type of None with a saved name is resolved by name. The UI culture is switched to
            // en-US so that descriptions are compared in that language, and the previous culture
            // is restored afterwards.
            if (_type == VelleNix.Units.UnitType.None && !string.IsNullOrWhiteSpace(legacyName))
            {
                currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
                foreach (VelleNix.Units.UnitType unitType in VelleNix.Units.Unit.GetAvailableUnits().Keys)
                {
                    if (unitType.GetDescription().Equals(legacyName))
                    {
                        _type = unitType;
                        break;
                    }
                }
                System.Threading.Thread.CurrentThread.CurrentUICulture = currentCulture;
            }
        }

        internal VelleNix.Units.UnitType Type => _type;

        /// <summary>
        /// Derived from the type, and written by GetObjectData so the name-based path in the
        /// constructor has something to match.
        /// </summary>
        public string Name => _type.GetDescription();

        public List<object> Subitems { get; set; }

        public int PrefIndex
        {
            get { return _prefIndex; }
            set
            {
                // The equality guards in these setters raise PropertyChanged only when the value
                // really changes.
                if (_prefIndex == value) return;
                _prefIndex = value;

                OnPropertyChanged("PrefIndex");
            }
        }

        /// <summary>
        /// Computed once and cached, so later changes to Subitems don't affect it. Temperature
        /// always takes the Celsius colour, and a list with no Unit gives black.
        /// </summary>
        public SolidColorBrush DefaultColor
        {
            get
            {
                if (_defaultColor == null)
                {
                    VelleNix.Units.Unit unit = Subitems.FirstOrDefault(a => a is VelleNix.Units.Unit) as VelleNix.Units.Unit;
                    if (unit != null)
                    {
                        if (unit.Type == VelleNix.Units.UnitType.Temperature)
                        {
                            System.Drawing.Color color = VelleNix.Units.TemperatureC.Instance.Color;
                            _defaultColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(color.R, color.G, color.B));
                        }
                        else
                        {
                            System.Drawing.Color color = unit.Color;
                            _defaultColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(color.R, color.G, color.B));
                        }
                    }
                    else
                    {
                        _defaultColor = Brushes.Black;
                    }

                    // Freezing makes the brush immutable, and WPF allows frozen brushes to be
                    // shared across threads.
                    _defaultColor.Freeze();
                }

                return _defaultColor;
            }
        }

        public SolidColorBrush Color
        {
            get { return _color; }
            set
            {
                if (_color == value) return;
                _color = value;
                // Frozen for the same reason as DefaultColor, so the stored brush can't be changed
                // afterwards.
                _color.Freeze();

                OnPropertyChanged("Color");
            }
        }

        public bool ApplyScale
        {
            get { return _applyScale; }
            set
            {
                if (_applyScale == value) return;
                _applyScale = value;

                OnPropertyChanged("ApplyScale");
            }
        }

        public double Min
        {
            get { return _min; }
            set
            {
                if (_min == value) return;
                _min = value;
                OnPropertyChanged("Min");
            }
        }
        public double Max
        {
            get { return _max; }
            set
            {
                if (_max == value) return;
                _max = value;
                OnPropertyChanged("Max");
            }
        }

        /// <summary>
        /// With exactly two subitems the second is returned whatever PrefIndex is. Otherwise the
        /// PrefIndex entry is returned, null if it isn't a Unit, and an out-of-range index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal VelleNix.Units.Unit GetUnit()
        {
            if (Subitems.Count == 2)
            {
                return Subitems[1] as VelleNix.Units.Unit;
            }

            return Subitems[PrefIndex] as VelleNix.Units.Unit;
        }

        /// <summary>
        /// Subitems is copied into a new list that holds the same element objects. DefaultColor is
        /// not copied and is rebuilt lazily.
        /// </summary>
        internal UnitItem Clone()
        {
            UnitItem item = new UnitItem(_type);
            item.PrefIndex = PrefIndex;
            item.Subitems = new List<object>(Subitems);
            item.Color = Color;
            item.ApplyScale = ApplyScale;
            item.Min = Min;
            item.Max = Max;
            return item;
        }

        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
                throw new System.ArgumentNullException("info");

            info.AddValue("Name", this.Name);
            info.AddValue("Type", this._type);
            info.AddValue("PrefIndex", this.PrefIndex);
            info.AddValue("Color", this.Color.Color.ToString());
            info.AddValue("Min", this.Min);
            info.AddValue("Max", this.Max);
            info.AddValue("ApplyScale", this.ApplyScale);
        }
    }
}
