/*
 * Keeps print settings per report type plus a legend flag, and carries them through custom
 * ISerializable serialization. The default constructor seeds Graph reports with landscape
 * orientation, and GetSettings falls back to a new portrait PrintOptions for any other type. On
 * save, GetObjectData flattens the dictionary into an array of type/settings pairs. On load, the
 * serialization constructor holds that array and OnDeserialized merges it into the defaults once
 * the object graph is complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Runtime.Serialization;

using LORRIRIA.Reports;

namespace LORRIRIA.Printing
{
	/// <summary>
	/// Represents the report type specific print settings for the Options custom page
	/// </summary>
	[Serializable]
	public class ReportPrintOptions : ISerializable
	{
		/// <summary>
		/// Entries handed out by GetSettings are these same instances, so changes to a returned
		/// object change the stored settings.
		/// </summary>
		private Dictionary<ReportType, PrintOptions> _settings;
		/// <summary>
		/// Holds the saved pairs between the serialization constructor and OnDeserialized; it stays
		/// null when the stream had no Settings entry.
		/// </summary>
		private ReportSettingsItem[] _deserializedSettings;

		/// <summary>
		/// Initializes a new instance of the <see cref="ReportPrintOptions"/> class.
		/// </summary>
		public ReportPrintOptions()
		{
			this._settings = new Dictionary<ReportType, PrintOptions>();

			this._settings.Add(ReportType.Graph, new PrintOptions()
			{
				PrintTicket = { PageOrientation = PageOrientation.Landscape }
			});
            ShowLegend = true;
		}

		#region Serialization

		private const string GraphSettingsSerializationName = "GraphSettings";
		private const string GridSettingsSerializationName = "GridSettings";
		private const string StatisticsSettingsSerializationName = "StatisticsSettings";
		private const string SettingsSerializationName = "Settings";
        private const string ShowLegendSerializationName = "ShowLegend";

		/// <summary>
		/// Chaining to this() puts the Graph landscape default and ShowLegend = true in place
		/// first, so values missing from the stream keep those defaults; entries with other names
		/// are skipped.
		/// </summary>
		private ReportPrintOptions(SerializationInfo info, StreamingContext context)
			: this()
		{
			SerializationInfoEnumerator infoEnumerator = info.GetEnumerator();
			while (infoEnumerator.MoveNext())
			{
				SerializationEntry entry = infoEnumerator.Current;
				switch (entry.Name)
				{
					case ReportPrintOptions.SettingsSerializationName:
						// The array is only stored here and not merged, because objects nested in
						// the serialized graph may not be fully deserialized while this
						// constructor runs.
						this._deserializedSettings = (ReportSettingsItem[])info.GetValue(entry.Name, typeof(ReportSettingsItem[]));
						break;

					case ReportPrintOptions.ShowLegendSerializationName:
						this.ShowLegend = info.GetBoolean(entry.Name);
						break;

					default:
						break;
				}
			}
		}

        public bool ShowLegend { get; set; }

		/// <summary>
		/// A type with no entry gets a fresh portrait instance that is not added to the dictionary,
		/// so edits to it are kept only if passed back through UpdateSettings.
		/// </summary>
		public PrintOptions GetSettings(ReportType type)
		{
			PrintOptions settings;
			if(!this._settings.TryGetValue(type, out settings))
			{
				//default to portrait otherwise
				settings = new PrintOptions()
				{
					PrintTicket = { PageOrientation = PageOrientation.Portrait }
				};
			}

			return settings;
		}

		public void UpdateSettings(ReportType type, PrintOptions settings)
		{
			if(this._settings.ContainsKey(type))
				this._settings[type] = settings;
			else
				this._settings.Add(type, settings);
		}

		[Serializable]
		private sealed class ReportSettingsItem
		{
			public ReportType Type { get; set; }
			public PrintOptions Settings { get; set; }
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			if (this._deserializedSettings == null)
				return;

			// Saved pairs overwrite the constructor defaults, so a saved Graph entry replaces the
			// landscape default.
			foreach(ReportSettingsItem item in this._deserializedSettings)
			{
				this.UpdateSettings(item.Type, item.Settings);
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			ReportSettingsItem[] settingsItems = this._settings.Select(kv => new ReportSettingsItem()
			{
				Type = kv.Key,
				Settings = kv.Value
			}).ToArray();

			info.AddValue(ReportPrintOptions.SettingsSerializationName, settingsItems);
			info.AddValue(ReportPrintOptions.ShowLegendSerializationName, this.ShowLegend);
		}

		#endregion
	}
}
