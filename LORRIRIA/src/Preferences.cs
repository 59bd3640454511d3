/*
 * Holds the application's stored preferences as lazily loaded static values, each backed by one
 * file in a preferences directory that the static constructor resolves. Each getter reads its file
 * through LoadFile on first use and caches the result. Most setters replace the cache and write it
 * at once through SaveFile, which deletes the file when given null. The grid layout setters only
 * change the cache, and SaveGridColumnInfo writes them later. Unit preferences are rebuilt by
 * merging the per-category defaults built at startup, the engineering units from their own file
 * and the saved per-category choices.
 */
using VelleNix.Units;
using MTCommon.Extensions;
using LORRIRIA.Alarming;
using LORRIRIA.Cloud;
using LORRIRIA.Email;
using LORRIRIA.Helper_Classes;
using LORRIRIA.PrivateLabel;
using LORRIRIA.Printing;
using LORRIRIA.Properties;
using LORRIRIA.Realtime;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Alarms;
using LORRIRIA.Reports.Statistics.StatTypes;
using LORRIRIA.Workflows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace LORRIRIA
{
	public static class Preferences
	{
		/// <summary>
		/// File paths are built by plain concatenation as PrefDir + name, so this value must end
		/// with a separator; the default built in the static constructor does.
		/// </summary>
		public static readonly string PrefDir;
		public const string DBName = "FileStore";
		private const string logSubfolderName = "AlarmLog";
		private static CoolingFlagCollection coolingFlags = null; //so it is only loaded when needed
		private static ObservableCollection<UnitItem> units = null;
		/// <summary>
		/// Built once in the static constructor with one item per unit category; ReloadUnits adds a
		/// Clone of each item rather than the item itself.
		/// </summary>
		private static List<UnitItem> defaultUnits = null;
		private static ObservableCollection<Contact> contacts = null;
		private static ObservableCollection<AlarmRule> alarmRules = null;
		private static ObservableCollection<EngineeringUnit> engUnits = null;
		private static ObservableCollection<Statistic> defaultStats = null;
		private static ObservableCollection<WorkFlow> workflows = null;
		private static ObservableCollection<AlarmAcknowledgementCommentTemplate> alarmCommentTemplates = null;
		private static CloudConfiguration cloudConfiguration = null;
		private static ReportPrintOptions printSettings = null;
		private static EmailTestNotificationSettings emailTestSettings = null;
		private static EmailTestInformation emailTestTimes = null;
		private static List<AlarmLogDialogEntry> alarmLogCacheEntries = null;
		private static WorkflowSettings defaultWorkflowSettings = null;
		private const string coolingFlagsFile = "cflags.mpref";
		private const string unitsFile = "units.mpref";
		private const string contactsFile = "contacts.mpref";
		private const string alarmRulesFile = "alarms.mpref";
		private const string engUnitsFile = "engUnits.mpref";
		private const string deviceGridLayoutFile = "devgrid.mt";
		private const string dsGridLayoutFile = "dsgrid.mt";
		private const string reportGridLayoutFile = "rptgrid.mt";
		private const string defaultStatsFile = "stats.mpref";
		private const string workflowsfile = "workflows.mpref";
		private const string alarmCommentTemplatesFile = "alarmacktemp.mpref";
		private const string cloudConfigFile = "cloud.mpref";
		private const string defaultWorkflowSettingsFile = "workflowsettings.mpref";
		private const string printSettingFile = "printsettings.mpref";
		private const string emailTestSettingsFile = "emailtestsettings.mpref";
		private const string emailTestTimesFile = "emailtesttimes.mt";
		private const string alarmLogCacheFile = "alarmlog.tmp";
		
		internal static bool SaveLayoutOnExit { get; set; } = true;

		public static CoolingFlagCollection CoolingFlags
		{
			get
			{
				if (coolingFlags == null)
				{
					coolingFlags = LoadFile<CoolingFlagCollection>(coolingFlagsFile);
				}
				return coolingFlags;
			}
			set
			{
				// Assigning the same instance skips the write; the other setters save even when
				// handed the instance they already hold.
				if (ReferenceEquals(coolingFlags, value))
				{
					return;
				}
				coolingFlags = value;
				SaveFile(coolingFlagsFile, coolingFlags);
			}
		}

		public static ObservableCollection<UnitItem> Units
		{
			get
			{
				if (units == null)
				{
					ReloadUnits();
				}
				return units;
			}
			set
			{
				units = value;
				SaveFile(unitsFile, units);

				// Cleared before ReloadUnits so that the saved color of every category is copied
				// from the file just written.
				Properties.Settings.Default.ResetCO2Color = false;
				// Rebuilds units from the defaults, the engineering units and the file just saved,
				// so the field ends up holding new items rather than the collection passed in.
				ReloadUnits();
			}
		}

		public static ObservableCollection<Contact> Contacts
		{
			get
			{
				if (contacts == null)
				{
					contacts = LoadFile<ObservableCollection<Contact>>(contactsFile);
				}
				return contacts;
			}
			set
			{
				contacts = value;
				SaveFile(contactsFile, contacts);
			}
		}

		public static ObservableCollection<AlarmRule> AlarmRules
		{
			get
			{
				if (alarmRules == null)
				{
					alarmRules = LoadFile<ObservableCollection<AlarmRule>>(alarmRulesFile);
				}
				return alarmRules;
			}
			set
			{
				alarmRules = value;
				SaveFile(alarmRulesFile, alarmRules);
			}
		}

		internal static ObservableCollection<EngineeringUnit> EngineeringUnits
		{
			get
			{
				if (engUnits == null)
				{
					// LoadFile never returns null, so the Where below always has a collection to
					// scan.
					engUnits = LoadFile<ObservableCollection<EngineeringUnit>>(engUnitsFile);

					// Units with no reference base and no type are turned into Celsius temperature
					// units. The file is saved once, and only if any were changed.
					IEnumerable<EngineeringUnit> invalidUnits = engUnits.Where(a => a.ReferenceUnit.Base == UnitBase.None && a.Type == UnitType.None);

					if (invalidUnits.Any())
					{
						foreach (Unit unit in invalidUnits)
						{
							// Label and Description are captured before Base and Type change and
							// written back afterwards, so they come out as they went in even if
							// those setters alter them.
							string desc = unit.Description;
							string label = unit.Label;
							unit.Base = UnitBase.DegreesC;
							unit.Type = UnitType.Temperature;
							unit.Label = label;
							unit.Description = desc;
                        }
						
						SaveEngineeringUnits();
					}
				}
				return engUnits;
			}
		}

		/// <summary>
		/// Gets and Sets the list of <see cref="AlarmLogDialogEntry" />s that have been cached but not written to a log CSV
		/// </summary>
		internal static List<AlarmLogDialogEntry> AlarmLogCacheEntries
		{
			get
			{
				if (alarmLogCacheEntries == null)
				{
					// Loaded with serializeUnits set to true, the same flag SaveAlarmLogCache
					// passes, so reading and writing use matching settings.
					alarmLogCacheEntries = LoadFile<List<AlarmLogDialogEntry>>(alarmLogCacheFile, true);
				}
				return alarmLogCacheEntries;
			}
			set
			{
				alarmLogCacheEntries = value;
				SaveAlarmLogCache();
			}
		}

		/// <summary>
		/// Saves the list of <see cref="AlarmLogDialogEntry" />s that have been cached but not written to a log CSV 
		/// </summary>
		public static void SaveAlarmLogCache()
		{
			// Writes the field without loading it first; if nothing has read AlarmLogCacheEntries
			// yet, the field is null and SaveFile deletes the cache file.
			SaveFile(alarmLogCacheFile, alarmLogCacheEntries, true);
		}

		public static ObservableCollection<Statistic> DefaultStatistics
		{
			get
			{
				if (defaultStats == null)
				{
					// With no statistics file yet, the six built-in statistics below are the
					// default; they reach disk only when the setter runs.
					if (File.Exists(PrefDir + defaultStatsFile))
					{
						defaultStats = LoadFile<ObservableCollection<Statistic>>(defaultStatsFile, true);
					}
					else
					{
						defaultStats = new ObservableCollection<Statistic>
						{
							new CountStatistic(),
							new MaxStatistic(),
							new MinStatistic(),
							new AvgStatistic(),
							new DurationStatistic(),
							new StdDevStatistic()
						};
					}
				}
				return defaultStats;
			}
			set
			{
				defaultStats = value;
				SaveFile(defaultStatsFile, defaultStats, true);
			}
		}

		public static ObservableCollection<WorkFlow> Workflows
		{
			get
			{
				if (workflows == null)
				{
					workflows = LoadFile<ObservableCollection<WorkFlow>>(workflowsfile);
				}
				return workflows;
			}
			set
			{
				workflows = value;
				SaveFile(workflowsfile, workflows);
			}
		}

		public static ObservableCollection<AlarmAcknowledgementCommentTemplate> AlarmCommentTemplates
		{
			get
			{
				if (alarmCommentTemplates == null)
				{
					alarmCommentTemplates = LoadFile<ObservableCollection<AlarmAcknowledgementCommentTemplate>>(alarmCommentTemplatesFile);
				}
				return alarmCommentTemplates;
			}
			set
			{
				alarmCommentTemplates = value;
				SaveFile(alarmCommentTemplatesFile, alarmCommentTemplates);
			}
		}

		public static CloudConfiguration CloudConfiguration
		{
			get
			{
				if (cloudConfiguration == null)
				{
					cloudConfiguration = LoadFile<CloudConfiguration>(cloudConfigFile);
				}
				return cloudConfiguration;
			}
			set
			{
				cloudConfiguration = value;
				SaveFile(cloudConfigFile, cloudConfiguration);
			}
		}

		internal static WorkflowSettings DefaultWorkflowSettings
        {
			get 
            { 
				if (defaultWorkflowSettings == null)
				{
					defaultWorkflowSettings = LoadFile<WorkflowSettings>(defaultWorkflowSettingsFile);
				}
				return defaultWorkflowSettings;
			}
			set
            { 
				defaultWorkflowSettings = value;
				SaveFile(defaultWorkflowSettingsFile, defaultWorkflowSettings);
			}
        }

		public static ReportPrintOptions PrintSettings
		{
			get
			{
				if (printSettings == null)
				{
					printSettings = LoadFile<ReportPrintOptions>(printSettingFile);
				}
				return printSettings;
			}
			set
			{
				printSettings = value;
				SaveFile(printSettingFile, printSettings);
			}
		}

		public static EmailTestNotificationSettings EmailTestSettings
		{
			get
			{
				if (emailTestSettings == null)
				{
					emailTestSettings = LoadFile<EmailTestNotificationSettings>(emailTestSettingsFile);
				}
				return emailTestSettings;
			}
			set
			{
				emailTestSettings = value;
				SaveFile(emailTestSettingsFile, emailTestSettings);
			}
		}

		public static EmailTestInformation EmailTestTimes
		{
			get
			{
				if (emailTestTimes == null)
				{
					emailTestTimes = LoadFile<EmailTestInformation>(emailTestTimesFile);
				}
				return emailTestTimes;
			}
			set
			{
				emailTestTimes = value;
				SaveFile(emailTestTimesFile, emailTestTimes);
			}
		}

		public static void SaveEngineeringUnits()
		{
			SaveFile(engUnitsFile, engUnits);
		}
				
		/// <summary>
		/// Rewrites sub-item 0 of every category, the no-preference entry the static constructor
		/// puts first, with the current resource text; reading Units loads them if needed.
		/// </summary>
		public static void UpdateNoPrefText()
		{
			foreach (UnitItem unit in Units)
			{
				unit.Subitems[0] = Resources.NoPreference;
			}
		}

		/// <summary>
		/// Makes EngineeringUnits match newUnits in place, keeping the same collection instance.
		/// Contains relies on each type's equality. Example: current {A,B} and new {B,C} give
		/// {A,B,C} after the first loop and {B,C} after the second. It then saves and refreshes the
		/// unit lists.
		/// </summary>
		internal static void UpdateAndSaveEngineeringUnits(IEnumerable<EngineeringUnit> newUnits)
		{
			foreach (EngineeringUnit newUnit in newUnits)
			{
				if (!EngineeringUnits.Contains(newUnit))
				{
					EngineeringUnits.Add(newUnit);
				}
			}

			// ToArray takes a snapshot so items can be removed from the collection while looping.
			foreach (EngineeringUnit engUnit in EngineeringUnits.ToArray())
			{
				if (!newUnits.Contains(engUnit))
				{
					EngineeringUnits.Remove(engUnit);
				}
			}

			SaveEngineeringUnits();
			RepopulateEngineeringUnitsPreferences();
		}

		//column info for device, dataset, and report grids
		private static ObservableCollection<ColumnInfo> deviceGridColumnInfo = null;
		private static ObservableCollection<ColumnInfo> datasetGridColumnInfo = null;
		private static ObservableCollection<ColumnInfo> reportGridColumnInfo = null;

		/// <summary>
		/// layout info for the device grid
		/// </summary>
		internal static ObservableCollection<ColumnInfo> DeviceGridColumnInfo
		{
			get
			{
				if (deviceGridColumnInfo == null)
				{
					deviceGridColumnInfo = LoadFile<ObservableCollection<ColumnInfo>>(deviceGridLayoutFile);
				}
				return deviceGridColumnInfo;
			}
			// Only updates the cache; SaveGridColumnInfo writes it to disk.
			set { deviceGridColumnInfo = value; }
		}
		/// <summary>
		/// layout info for the dataset grid
		/// </summary>
		internal static ObservableCollection<ColumnInfo> DatasetGridColumnInfo
		{
			get
			{
				if (datasetGridColumnInfo == null)
				{
					datasetGridColumnInfo = LoadFile<ObservableCollection<ColumnInfo>>(dsGridLayoutFile);
				}
				return datasetGridColumnInfo;
			}
			set { datasetGridColumnInfo = value; }
		}
		/// <summary>
		/// Layout info for the report grid
		/// </summary>
		internal static ObservableCollection<ColumnInfo> ReportGridColumnInfo
		{
			get
			{
				if (reportGridColumnInfo == null)
				{
					reportGridColumnInfo = LoadFile<ObservableCollection<ColumnInfo>>(reportGridLayoutFile);
				}
				return reportGridColumnInfo;
			}
			set { reportGridColumnInfo = value; }
		}
		/// <summary>
		/// saves all three grid's column layout info
		/// </summary>
		internal static void SaveGridColumnInfo()
		{
			// Through the properties, so a grid not shown this session keeps its saved layout.
			SaveFile(deviceGridLayoutFile, DeviceGridColumnInfo);
			SaveFile(dsGridLayoutFile, DatasetGridColumnInfo);
			SaveFile(reportGridLayoutFile, ReportGridColumnInfo);
		}

		/// <summary>
		/// Parsed once from a JSON string in the application settings when the class initializes,
		/// ignoring null values; later changes to that setting are not picked up.
		/// </summary>
		internal static IEnumerable<BootCountWarnSettings> BootCountWarnSettings { get; } = JsonConvert.DeserializeObject<List<BootCountWarnSettings>>(Properties.Settings.Default.BootCountWarnSettings, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

		/// <summary>
		/// Runs before any member is first used. A blank PrefDir setting is replaced by a folder
		/// under local application data, saved back to settings and created. A blank AlarmLogDir
		/// setting likewise defaults to a subfolder of PrefDir. It then builds defaultUnits and
		/// loads workflows.
		/// </summary>
		static Preferences() 
		{ 
			PrefDir = Properties.Settings.Default.PrefDir;
			if (string.IsNullOrWhiteSpace(PrefDir))
			{
				// Ends in a backslash because every file path elsewhere is PrefDir + name.
				Properties.Settings.Default.PrefDir = PrefDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\" + PrivateLabel.PrivateLabel.LabelingInformation.DirectoryRelativePath + @"\";
				Properties.Settings.Default.Save();

				if (!Directory.Exists(PrefDir))
				{
					Directory.CreateDirectory(PrefDir);
				}
			}
			if (string.IsNullOrWhiteSpace(Properties.Settings.Default.AlarmLogDir))
			{
				Properties.Settings.Default.AlarmLogDir = Path.Combine(PrefDir, logSubfolderName);
				Properties.Settings.Default.Save();
			}

			defaultUnits = new List<UnitItem>();
			//building the default unit options from available bundle units
			//adds a 'no preference' item to the list, then all the available units for that category afterwards
			foreach (KeyValuePair<UnitType, List<Unit>> pair in Unit.GetAvailableUnits().OrderBy(a => (int)a.Key))
			{
				// Each category's Subitems become [no-preference text, its units...], so index 0
				// means no preference and index n is the nth unit.
				UnitItem newItem = new UnitItem(pair.Key);
				//add the list of units in this unit category
				newItem.Subitems = new List<object> { Resources.NoPreference };
				newItem.Subitems.AddRange(pair.Value.ToArray());
				// Relative humidity gets a fixed color; every other category takes its first
				// unit's color, so each category needs at least one unit.
				System.Drawing.Color itemColor = pair.Value[0].Type == UnitType.RelativeHumidity ? System.Drawing.Color.FromArgb(215, 99, 99) : pair.Value[0].Color;
				// Converts the System.Drawing color to a fully opaque WPF brush, replacing the
				// source alpha with 255.
				newItem.Color = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, itemColor.R, itemColor.G, itemColor.B));
				newItem.PrefIndex = 0; //default to no preference

				//add to defaults
				defaultUnits.Add(newItem);
			}

			// Loaded here, before any read, so the Workflows getter finds the field already
			// filled.
			workflows = LoadFile<ObservableCollection<WorkFlow>>(workflowsfile);
		}

		/// <summary>
		/// Rebuilds units in three passes. It adds copies of the default categories, then appends
		/// each engineering unit to the category whose name matches its reference unit type's
		/// description. Finally it applies the saved choices, matched by category name. A category
		/// with no saved entry keeps its defaults.
		/// </summary>
		private static void ReloadUnits()
		{
			units = new ObservableCollection<UnitItem>();
			foreach (var item in defaultUnits)
			{
				units.Add(item.Clone());
			}

			//add the engineering units from the database to the lists of units
			foreach (UnitItem item in units)
			{
				item.Subitems.AddRange(EngineeringUnits.Where(eu => (eu.ReferenceUnit.Type).GetDescription() == item.Name));
			}

			// load in user's priority selection	
			var unitPrefs = LoadFile<ObservableCollection<UnitItem>>(unitsFile);
			if (unitPrefs.Count > 0)
			{
				for (int i = 0; i < units.Count; i++)
				{
					var item = unitPrefs.FirstOrDefault(a => a.Name.Equals(units[i].Name));
					//if the user has saved settings for a unit category, apply them
					if (item != null)
					{
						// A saved index outside the current list falls back to 0. For example, 5
						// when the category now has 4 sub-items (valid 0 to 3) becomes no
						// preference.
						if (item.PrefIndex < 0 || item.PrefIndex > units[i].Subitems.Count - 1)
						{
							units[i].PrefIndex = 0;
						}
						else
						{
							units[i].PrefIndex = item.PrefIndex;
						}

						//apply the scale factor user saved for this unit
						units[i].ApplyScale = item.ApplyScale;
						units[i].Min = item.Min;
						units[i].Max = item.Max;
						//copy color value to unit
						if (!Properties.Settings.Default.ResetCO2Color || (units[i].Name.Equals(((Percent.Instance).Type).GetDescription()) && item.Color.Color != Colors.Black))
						{
							units[i].Color = item.Color;
						}
					}
				}
			}
		}

        /// <summary>
        /// Swaps each category's engineering units for the current set while keeping the selection
        /// on the same object. Example: PrefIndex 5 selects unit E; after the swap E sits at 7, so
        /// PrefIndex becomes 7; if E is gone, IndexOf gives -1 and PrefIndex becomes 0. A PrefIndex
        /// of 0 or out of range is left unchanged.
        /// </summary>
        private static void RepopulateEngineeringUnitsPreferences()
        {
			foreach (var item in Units)
			{
                object currentUnit = null;
				if ((item.PrefIndex > 0) && (item.PrefIndex < item.Subitems.Count))
				{
					currentUnit = item.Subitems[item.PrefIndex];
				}
				else
				{
					currentUnit = null;
				}
            
				item.Subitems.RemoveAll(a => a is EngineeringUnit);
                item.Subitems.AddRange(EngineeringUnits.Where(eu => (eu.ReferenceUnit.Type).GetDescription() == item.Name));

				if (currentUnit != null)
				{
					int index = item.Subitems.IndexOf(currentUnit);

					if (index < 0)
					{
						item.PrefIndex = 0;
					}
					else
					{
						item.PrefIndex = index;
					}
				}
			}
        }

		//for loading an existing wpf preferences file
		private static T LoadFile<T>(string file, bool serializeUnits = false)
		{
			// Returns a new instance from T's parameterless constructor whenever deserializing
			// yields null. Before reading, it creates PrefDir if needed. A file of the same name
			// in the working directory is moved into PrefDir unless PrefDir already has one.
			if (!Directory.Exists(PrefDir))
			{
				Directory.CreateDirectory(PrefDir);
			}

			//to retain preferences stored in the working directory
			if (File.Exists(file) && !File.Exists(PrefDir + file))
			{
				//move the file into the preferences directory
				File.Move(file, PrefDir + file);
			}

			if (File.Exists(PrefDir + file))
			{
				// Permissions are reset only on a file that exists; the deserializer is called
				// either way.
				Helpers.ResetFilePermissions(PrefDir + file);
			}
			T ret = (T)SerializerHelper.DeserializePreferencesFile(PrefDir + file, serializeUnits);

			if (ret == null)
			{
				ret = (T)Activator.CreateInstance(typeof(T));
			}

			return ret;
		}

		//for saving a wpf preferences file
		private static void SaveFile<T>(string file, T prefSettings, bool serializeUnits = false)
		{
			string fullFileName = PrefDir + file;
			// A null value deletes the file rather than writing anything; otherwise
			// SerializerHelper writes the object with the given serializeUnits flag.
			if (prefSettings == null)
			{
				if (File.Exists(fullFileName))
					File.Delete(fullFileName);
				return;
			}
			SerializerHelper.SerializePreferencesFile(fullFileName, prefSettings, serializeUnits);
		}
	}
}
