namespace VelleNix
{
    /// <summary>
    /// A class that represents a DataTracker.
    /// </summary>
    /// <remarks>
    /// The DataTracker is a handheld, shower profiling unit that tracks individual showers,
    /// especially those taken by shift workers. This portable and durable device is optimized for 
    /// short recording times to capture profile events.
    /// </remarks>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// using VelleNix;
    /// using System;
    ///      
    ///public class Example
    ///{
    ///    public static void Main()
    ///    {
    ///        string serialNum = "DT123456";
    ///        string templateFile = @"C:\Example\DataTracker\Template.mtt";
    ///        string dataFile = @"C:\Example\DataTracker\DataFile.mtd";
    ///
    ///        // Initialize device
    ///        DataTracker deviceInfo = DeviceFactory.GetDevice(serialNum) as DataTracker;
    ///        if (deviceInfo == null)
    ///        {
    ///            Console.WriteLine("Device not detected.");
    ///            Console.Read();
    ///            return;
    ///        }
    ///        Console.WriteLine($"
    ///            SerialNumber: { deviceInfo.SerialNumber }
    ///            Device Date/Time: { deviceInfo.IsStarted }
    ///            Connection Type: { deviceInfo.CommunicationInterface }
    ///        ");
    ///
    ///        //Configure log mode
    ///        deviceInfo.LogMode = LogModeType.Extended;
    ///
    ///        //Configure temperature channel
    ///        deviceInfo.TemperatureChannel.AlarmSettings.RangeStart = deviceInfo.TemperatureChannel.ConvertYValue(10.25);
    ///        deviceInfo.TemperatureChannel.AlarmSettings.RangeEnd = deviceInfo.TemperatureChannel.ConvertYValue(35.5);
    ///        deviceInfo.TemperatureChannel.AlarmSettings.EnableAlarmWarning = true;
    ///        deviceInfo.TemperatureChannel.AlarmSettings.EnableAlarmMessage = true;
    ///
    ///        //Configure showerhead channel
    ///        deviceInfo.ShowerheadChannel.AlarmSettings.RangeStart = deviceInfo.ShowerheadChannel.ConvertYValue(10);
    ///        deviceInfo.ShowerheadChannel.AlarmSettings.RangeEnd = deviceInfo.ShowerheadChannel.ConvertYValue(45);
    ///        deviceInfo.ShowerheadChannel.AlarmSettings.EnableAlarmWarning = true;
    ///        deviceInfo.ShowerheadChannel.AlarmSettings.EnableAlarmMessage = true;
    ///        
    ///        //Save template
    ///        deviceInfo.Template.CreationDateTime = DateTime.Now;
    ///        deviceInfo.Template.IdentifierText = "This is an example of the identifier text.";
    ///        deviceInfo.Template.DeviceId = "ExampleDataTracker";
    ///        deviceInfo.Template.TemplateName = "ExampleDataTracker.mtt";
    ///
    ///        if (deviceInfo.SaveTemplate(templateFile))
    ///        {
    ///            Console.WriteLine("Saving template to ", templateFile);
    ///        }
    ///        
    ///        //Start device
    ///        deviceInfo.Start(templateFile);
    ///        deviceInfo.Stop();
    ///    
    ///        //Verify template
    ///        if (deviceInfo.VerifyTemplate(templateFile))
    ///        {
    ///            Console.WriteLine("Template {0} matches device", templateFile);
    ///        }
    ///
    ///        //Download data
    ///        deviceInfo.DownloadData(dataFile);
    ///        Console.WriteLine("Downloading data to {0}", dataFile);
    ///    }
    ///}
    /// ]]>
    /// </code>
    /// </example>
    class DataTracker : InstrumentationDevice
    {
        #region Initialize device

        //initialize the device name 
        protected override void InitializeName()
        {
            // Localized for Strings.Culture. No DefaultID is set here.
            Name = Program.GetString("DeviceNameDataTracker", Strings.Culture);
            Description = Program.GetString("DeviceDescriptionDataTracker", Strings.Culture);
        }

        //initialize the device identifier
        protected override void LoadConfigParameters()
        {
            // The device ID starts at 45. The probe type follows at 61, which is 16 bytes later
            // and matches the second argument. Changing that length would overlap the probe type.
            ConfigParameters.Add(ConfigTypes.DeviceID, new Configuration.StringConfigParameter(45, 16));
            // One byte each: the probe type at 61 and the log mode at 62. Thermocouple and
            // Extended are the defaults used when nothing else is set.
            ConfigParameters.Add(ConfigTypes.ProbeType, new EnumConfigurationParameter<ProbeType>(61, ProbeType.Thermocouple));
            ConfigParameters.Add(ConfigTypes.LogModeType, new EnumConfigurationParameter<LogModeType>(62, LogModeType.Extended));
            ConfigParameters.Add(ConfigTypes.LaunchButtonEnabled, new Configuration.LaunchButtonEnabledConfigParameter(389, 91));
            ConfigParameters.Add(ConfigTypes.HasMinuteResolution, new Configuration.HasMinuteResolutionConfigParameter(85));

            // Registers the alarm and engineering-unit parameters with 11 and 12 as their
            // locations.
            InitializeAlarmEngineeringUnitsConfigParameters(11, 12);
        }

        //classes inherited from InstrumentationDevice must define the ChannelCollection field in InitializeChannels()
        protected override void DefineChannels()
        {
            // initialize the ReadingByteLength to zero and then add each channels byte length to the ReadingByteLength
            ReadingByteLength = 0;

            // The temperature channel comes first and the showerhead second. If each were 2 bytes,
            // a reading would be 4 bytes.
            TemperatureChannel = new Channels.ExternalTemperatureChannel(temperatureTranslator);
            ReadingByteLength += TemperatureChannel.Length;
            TemperatureChannel.HasEngineeringUnits = Features.HasEngineeringUnits;
            MeasurementChannels.Add(TemperatureChannel);

            // The showerhead channel keeps its constructor default for HasEngineeringUnits.
            ShowerheadChannel = new Channels.ShowerheadChannel();
            ReadingByteLength += ShowerheadChannel.Length;
            MeasurementChannels.Add(ShowerheadChannel);
        }

        #endregion
    }
}
