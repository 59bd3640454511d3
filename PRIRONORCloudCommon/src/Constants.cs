/*
 * Static lookup tables that tie the database's UnitTypeGroup values to VelleNix UnitType and
 * UnitBase enums, plus display strings, setting keys and colours used elsewhere. UnitTypeGroups
 * pairs each group with the UnitTypes it covers and the UnitBases it may be shown in; Temperature
 * is the one group spanning three UnitTypes. UnitTypeColor has entries for nine UnitTypes only, so
 * an indexer lookup for any other, such as GagePressure, Shock or pH, throws KeyNotFoundException
 * and callers should use TryGetValue. The nested static classes only group string values and are
 * never instantiated.
 */
using VelleNix.Units;
using System.Collections.Generic;

namespace PRIRONOR.Cloud.Common
{
    // use static so 'namespace accessible'
    public static class Constants
    {
        /// <summary>
        /// One row of UnitTypeGroups. Its fields are public and mutable, and the rows in the static
        /// list are shared process-wide, so changing UnitTypes or UnitBases on a row taken from
        /// UnitTypeGroups changes it for every caller; readonly on the list guards only the list
        /// reference.
        /// </summary>
        public class UnitTypeGroupInfo
        {
            public DB.ModelDefs.UnitTypeGroup UnitTypeGroup;
            public List<UnitType> UnitTypes;
            public List<UnitBase> UnitBases;

            /// <summary>
            /// Leaves all three fields null, so code reading UnitTypes or UnitBases from an
            /// instance built this way must check for null first.
            /// </summary>
            public UnitTypeGroupInfo()
            {
            }

            /// <summary>
            /// Stores the given lists by reference without copying, so the caller's list and this
            /// row's field are the same object.
            /// </summary>
            public UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup utg, List<UnitType> uts, List<UnitBase> ubs)
            {
                UnitTypeGroup = utg;
                UnitTypes = uts; // some groups encompass mujltiple units (eg fahrenheit and celcius)
                UnitBases = ubs;
            }

        }

        // mapping GatewayXRef.UnitTypeGroup with VelleNix.Common.UnitType
        public static readonly List<UnitTypeGroupInfo> UnitTypeGroups = new List<UnitTypeGroupInfo>
        {
           new UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup.AbsolutePressure, new List<UnitType> { UnitType.AbsolutePressure }, new List<UnitBase> { UnitBase.BarsA, UnitBase.PSIA, UnitBase.PascalsA, UnitBase.KiloPascalsA, UnitBase.MegaPascalsA }),
           new UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup.CO2, new List<UnitType> { UnitType.CO2 }, new List<UnitBase> { UnitBase.PPM }),
           new UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup.Current, new List<UnitType> { UnitType.Current }, new List<UnitBase> { UnitBase.Amperes, UnitBase.Milliamperes }),
           new UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup.GaugePressure, new List<UnitType> { UnitType.GagePressure }, new List<UnitBase> { UnitBase.BarsG, UnitBase.PSIG, UnitBase.PascalsG, UnitBase.KiloPascalsG, UnitBase.MegaPascalsG }),
           new UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup.Humidity, new List<UnitType> { UnitType.RelativeHumidity }, new List<UnitBase> { UnitBase.PercentRH }),
           new UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup.pH, new List<UnitType> { UnitType.pH }, new List<UnitBase> { UnitBase.pH }),
           new UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup.pHVoltage, new List<UnitType> { UnitType.pHVoltage }, new List<UnitBase> { UnitBase.pHVolts, UnitBase.pHMillivolts }),
           new UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup.Pulses, new List<UnitType> { UnitType.Pulses }, new List<UnitBase> { UnitBase.Pulses }),
           new UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup.Shock, new List<UnitType> { UnitType.Shock }, new List<UnitBase> { UnitBase.Gravities }),
           new UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup.State, new List<UnitType> { UnitType.State }, new List<UnitBase> { UnitBase.State }),
           new UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup.Temperature, new List<UnitType> { UnitType.Temperature, UnitType.TCVoltage, UnitType.TemperatureResistance }, new List<UnitBase> { UnitBase.DegreesC, UnitBase.DegreesF }),
           new UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup.WaterLevel, new List<UnitType> { UnitType.WaterLevel }, new List<UnitBase> { UnitBase.WaterFeet }),
           new UnitTypeGroupInfo(DB.ModelDefs.UnitTypeGroup.Voltage, new List<UnitType> { UnitType.Voltage }, new List<UnitBase> { UnitBase.Volts, UnitBase.Millivolts })
        };

        // https://htmlcolorcodes.com/
        public static readonly Dictionary<VelleNix.Units.UnitType, string> UnitTypeColor = new Dictionary<VelleNix.Units.UnitType, string>
        {
           { UnitType.AbsolutePressure, "#ada385" },
           { UnitType.CO2, "#3d0329" },
           { UnitType.Current, "#bfab00" },
           { UnitType.RelativeHumidity, "#1988c9" },
           { UnitType.Pulses, "#e07e27" },
           { UnitType.Temperature, "#d76363" },
           { UnitType.TCVoltage, "#a83e51" },
           { UnitType.TemperatureResistance, "#a83e51" },
           { UnitType.Voltage, "#e39b3f" }
        };

        public static class Relay
        {
            /// <summary>
            /// A const, so its value is compiled into every assembly that reads it and changing it
            /// needs those rebuilt, unlike the static string fields here, which are read at run
            /// time.
            /// </summary>
            public const int DisconnectedTimeout = 300;
            public static string SN_MT4 = "MT4";

            public static class Update
            {
                public static string VERSION_JSON = "version.json";
            }
        }

        /// <summary>
        /// Hand-written display names that often differ from the enum member beside them, e.g.
        /// RelativeHumidity is "Humidity" and AbsolutePressure is "Pressure", so compare against
        /// these strings, not against UnitType.ToString().
        /// </summary>
        public static class MtUnitTypes
        {
            // careful: some of these hand-coded strings are not equal to velleNix's computed ones
            public static string Temperature = "Temperature";
            public static string RelativeHumidity = "Humidity";
            public static string AbsolutePressure = "Pressure";
            public static string CO2 = "CO2";
            public static string TCVoltage = "TC Temp";
            public static string TemperatureResistance = "RTD Temp"; // yikes that's not what they compute
            public static string Voltage = "Voltage";
            public static string Pulses = "Pulses";
            public static string Current = "Current";
        }

        /// <summary>
        /// Values marked y or n match ShortBool.Yes and ShortBool.No, which bool.YN() in
        /// ExtensionMethods produces.
        /// </summary>
        public static class UserSettingKeys
        {
            public static string loggers = "loggers"; // begins with a logger settings array
            public static string chn = "chn"; // channel
            public static string show = "show"; // y or n
            public static string includeInBulkDownload = "includeInBulkDownload"; // y or n
            public static string usesn = "usesn"; // use logger sn instead of -Chn1 etc if present (gateway)

            public static string prefs = "prefs"; // name of json element with user settings for user prefs
            public static string units = "units"; // name of setting in user settings in xml format as it's saved in db
            public static string formats = "formats"; // name of setting in user settings in xml format as it's saved in db
            public static string time = "time"; // name of setting in user settings in xml format as it's saved in db
        }

        /// <summary>
        /// Single-letter booleans for stored y/n settings; YN() maps true to Yes and false to No,
        /// so changing these changes what gets written and what older stored values compare
        /// against.
        /// </summary>
        public static class ShortBool
        {
            public static string Yes = "y";
            public static string No = "n";
        }

        /// <summary>
        /// Display name and short UI label per UnitBase. Only Celsius, Fahrenheit, %RH, the
        /// absolute-pressure bases, pulses, current, ppm and voltage have entries; gauge-pressure,
        /// pH, shock, state and water-level bases have none.
        /// </summary>
        public static class MtUnitBaseTypes
        {
            /// <summary>
            /// uiunit here holds a degree sign, so anything writing it out must use an encoding
            /// that keeps non-ASCII characters.
            /// </summary>
            public static class DegreesC { public static string name = "Degrees Celsius"; public static string uiunit = "°C"; }
            public static class DegreesF { public static string name = "Degrees Fahrenheit"; public static string uiunit = "°F"; }

            public static class PercentRH { public static string name = "Relative Humidity"; public static string uiunit = "%RH"; }

            /// <summary>
            /// The pressure labels carry no absolute marker, so psi, bar, Pa, kPa and MPa read the
            /// same as they would for gauge pressure.
            /// </summary>
            public static class PSIA { public static string name = "PSI"; public static string uiunit = "psi"; }
            public static class BarsA { public static string name = "Bar"; public static string uiunit = "bar"; }
            public static class PascalsA { public static string name = "Pascals"; public static string uiunit = "Pa"; }
            public static class KiloPascalsA { public static string name = "Kilopascals"; public static string uiunit = "kPa"; }
            public static class MegaPascalsA { public static string name = "Megapascals"; public static string uiunit = "MPa"; }

            public static class Pulses { public static string name = "Pulses"; public static string uiunit = "Pulses"; }

            public static class Amperes { public static string name = "Amperes"; public static string uiunit = "A"; }
            public static class Milliamperes { public static string name = "Milliamperes"; public static string uiunit = "mA"; }


            public static class PPM { public static string name = "Parts per million"; public static string uiunit = "ppm"; }

            public static class Volts { public static string name = "Volts"; public static string uiunit = "V"; }
            public static class Millivolts { public static string name = "Millivolts"; public static string uiunit = "mV"; }
        }
    }
}
