/*
 * Holds a serializable, change-notifying list of named cooling thresholds, the temperature unit
 * they are expressed in, and a flag saying whether they are shown. Changing the unit rewrites
 * every threshold into the new unit before the unit itself changes, so the stored numbers keep
 * matching the current unit. DeepCopy builds an independent copy through a private constructor.
 * Custom serialization stores the unit as its base form and rebuilds it on load.
 */
using MTCommon;
using VelleNix.Units;
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace LORRIRIA.Reports
{
    [Serializable]
    public sealed class CoolingFlagCollection : NotifyPropertyChangedBase, System.Runtime.Serialization.ISerializable
    {
        #region Private Fields

        private Unit _unit;
        private bool _displayFlags;
        private ObservableCollection<CoolingFlag> _flags;

        #endregion Private Fields

        #region Constructors

        public CoolingFlagCollection(Temperature unit)
        {
            _displayFlags = true;
            _unit = unit;
        }

        // Used for deep copying
        private CoolingFlagCollection(CoolingFlagCollection collection)
        {
            // Unit is assigned through the property while the new list is still empty, so the
            // conversion loop in ConvertValues has nothing to touch and never reads the still-null
            // source unit; adding flags first would break this.
            this.Unit = collection.Unit;
            this.DisplayFlags = collection.DisplayFlags;

            foreach (CoolingFlag flag in collection.Flags)
            {
                // Each flag is rebuilt from its name and threshold, so edits to the copy leave the
                // source flags unchanged.
                this.Flags.Add(new CoolingFlag(flag.Name, flag.Threshold));
            }
        }

        // Used for deserialization
        private CoolingFlagCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            System.Runtime.Serialization.SerializationInfoEnumerator enumerator = info.GetEnumerator();

            while (enumerator.MoveNext())
            {
                System.Runtime.Serialization.SerializationEntry entry = enumerator.Current;

                // Entries are matched by name and unknown names are ignored; a missing Flags entry
                // leaves the list null until the Flags getter creates an empty one.
                switch (entry.Name)
                {
                    case "DisplayFlags":
                        this._displayFlags = info.GetBoolean(entry.Name);
                        break;
                    case "Unit":
                        VelleNix.Units.UnitBase uBase = (UnitBase)info.GetValue(entry.Name, typeof(UnitBase));
                        this._unit = VelleNix.Units.Unit.GetUnitFromBase(uBase);
                        break;
                    case "Flags":
                        this._flags = (ObservableCollection<CoolingFlag>)info.GetValue(entry.Name, typeof(ObservableCollection<CoolingFlag>));
                        break;
                }
            }
        }

        #endregion Constructors

        #region Public Properties

        public Unit Unit
        {
            get { return _unit; }
            set
            {
                if (_unit == value)
                    return;

                // Conversion must happen before _unit is replaced, because ConvertValues uses the
                // old unit as the source of each conversion.
                ConvertValues(value);
                _unit = value;
                OnPropertyChanged("Unit");
                // Flags is also announced because every threshold value has just changed.
                OnPropertyChanged("Flags");
            }
        }

        public bool DisplayFlags
        {
            get { return _displayFlags; }
            set
            {
                if (_displayFlags == value)
                    return;
                _displayFlags = value;
                OnPropertyChanged("DisplayFlags");
            }
        }

        public ObservableCollection<CoolingFlag> Flags
        {
            get
            {
                if (_flags == null)
                    _flags = new ObservableCollection<CoolingFlag>();
                return _flags;
            }
            set
            {
                if (_flags == value)
                    return;
                _flags = value;
                OnPropertyChanged("Flags");
            }
        }

        #endregion Public Properties

        #region Private Methods

        private void ConvertValues(Unit unit)
        {
            foreach (CoolingFlag flag in Flags)
            {
                flag.Threshold = _unit.Convert(flag.Threshold, unit);
            }
        }

        public CoolingFlagCollection DeepCopy()
        {
            CoolingFlagCollection copy = new CoolingFlagCollection(this);
            return copy;
        }

        // Used for serialization
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("DisplayFlags", this._displayFlags);
            // Only the unit's base is written; the deserializing constructor turns it back into a
            // unit with GetUnitFromBase.
            info.AddValue("Unit", _unit.Base);
            info.AddValue("Flags", this.Flags);
        }

        #endregion Private Methods
    }
}
