/*
 * Keeps print options per report type, plus a legend flag, and carries them through .NET runtime
 * serialization. A new instance holds only a landscape setting for graph reports; other types get
 * a fresh portrait setting when asked for. GetObjectData flattens the map into an array of
 * type/settings pairs, the serialization constructor reads that array back, and OnDeserialized
 * merges it into the map over the defaults. A separate holder class adds a Thickness property that
 * reports its changes.
 */
using LORRIRIA.Reports;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Printing;
using System.Runtime.Serialization;
using System.Windows;
namespace LORRIRIA.Printing
{
    [Serializable]
    public class ReportPrintOptions : ISerializable
    {
        private const string GraphSettingsSerializationName = "GraphSettings";
        private const string GridSettingsSerializationName = "GridSettings";
        private const string StatisticsSettingsSerializationName = "StatisticsSettings";
        private const string SettingsSerializationName = "Settings";
        private const string ShowLegendSerializationName = "ShowLegend";
        private Dictionary<ReportType, PrintOptions> _settings;
        /// <summary>
        /// Holds the pairs read during deserialization until OnDeserialized merges them; it stays
        /// null when the stream had no Settings entry.
        /// </summary>
        private ReportSettingsItem[] _deserializedSettings;
        public ReportPrintOptions()
        { 
            _settings = new Dictionary<ReportType, PrintOptions>();

            var graphPrintOptions = new PrintOptions();
            graphPrintOptions.PrintTicket.PageOrientation = PageOrientation.Landscape;
            _settings.Add(ReportType.Graph, graphPrintOptions);

            ShowLegend = true;
        }
        /// <summary>
        /// Chaining to this() first seeds the graph default and ShowLegend = true, so a stream
        /// lacking either entry keeps those values; entries with any other name are skipped.
        /// </summary>
        private ReportPrintOptions(SerializationInfo info, StreamingContext context) : this()
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();

            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;

                switch (entry.Name)
                {
                    case SettingsSerializationName:
                        _deserializedSettings = (ReportSettingsItem[])info.GetValue(entry.Name, typeof(ReportSettingsItem[]));
                        break;

                    case ShowLegendSerializationName:
                        ShowLegend = info.GetBoolean(entry.Name);
                        break;
                }
            }
        }
        public bool ShowLegend { get; set; }
        /// <summary>
        /// A type with no entry gets a new portrait PrintOptions that is not added to the map, so
        /// changes to it last only if they are passed to UpdateSettings.
        /// </summary>
        public PrintOptions GetSettings(ReportType type)
        {
            PrintOptions options;
            if (!_settings.TryGetValue(type, out options))
            {
                options = new PrintOptions();
                options.PrintTicket.PageOrientation = PageOrientation.Portrait;
            }             
                
            return options;
        }
        /// <summary>
        /// Adds the type or replaces its entry, so the last call for a type wins.
        /// </summary>
        public void UpdateSettings(ReportType type, PrintOptions settings)
        { 
            if (_settings.ContainsKey(type))
            {
                _settings[type] = settings;
            }  
            else   
            {
                _settings.Add(type, settings);
            }
        }

        /// <summary>
        /// Runs once the whole object graph has been deserialized, so the saved pairs are complete
        /// here; they are applied in array order and replace the constructor's defaults, and with
        /// no saved array the defaults stand.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_deserializedSettings == null)
                return;

            foreach (var reportSettings in _deserializedSettings)
            {
                UpdateSettings(reportSettings.Type, reportSettings.Settings);
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A default instance yields one pair, Graph with landscape orientation; the entry
            // names written here must match the cases in the serialization constructor.
            var settings = _settings.Select((kvp) => new ReportSettingsItem { Type = kvp.Key, Settings = kvp.Value }).ToArray();
            
            info.AddValue(SettingsSerializationName, settings);
            info.AddValue(ShowLegendSerializationName, ShowLegend);
        }

        [Serializable]
        private sealed class ReportSettingsItem
        {
            public ReportType Type { get; set; }
            public PrintOptions Settings { get; set; }
        }
    }
    public class ThicknessITHolder : IconAndTextHolder
    {
        private Thickness _Thickness;

        public Thickness Thickness
        {
            get { return _Thickness; }
            set
            {
                // Equal values return early, so change handlers hear only real changes.
                if (value == _Thickness)
                    return;
                _Thickness = value;
                OnPropertyChanged("Thickness");
            }
        }
    }
}
