/*
 * Describes a two-channel thermocouple device on Device_BoardR: a CJC RTD channel followed by a
 * thermocouple channel, with a fixed feature set chosen in the constructor. Its configuration
 * positions differ from the base board. Supported revisions are narrowed to the device's major
 * revision, and one alarm settings object is shared by all channels. GetDisplayImage asks the
 * device for its screen contents and unpacks them bit by bit into a bitmap.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon.Extensions;
using System.Drawing;
using System.Linq;

namespace VelleNix.Definitions
{
    class VFC2000 : Device_BoardR
    {
        /// <summary>
        /// Two revisions are accepted, 3.0.1 and 4.0.1. InitializeCompatibleRevisions later keeps
        /// only the one whose major revision matches the device.
        /// </summary>
        public VFC2000(ModelInformation model) : base(model, new ModelInformation.SupportedRevisions(new ModelInformation.SupportedRevision[]
        {
            new ModelInformation.SupportedRevision(3,0,1),
            new ModelInformation.SupportedRevision(4,0,1)
        }), false, false)
        {
            MinPacketSize = 8064;

            Features.HasPassword = false;
            Features.DeviceType = SpecialDeviceType.Thermocouple;
            Features.UsesTCLowMVCal = true;

            // This range matches the sensor range later given to the CJC channel, -20 to 60.
            Features.OperatingRange = new Range(-20.0, 60.0);

            Features.AlarmFeatures.HasAlarm = true;
            Features.AlarmFeatures.HasAlarmDelay = true;
            Features.AlarmFeatures.HasCumulativeAlarmDelay = true;
        }

        protected override bool HasTriggerSettings => false;

        internal override BootloaderBase Bootloader
        {
            get
            {
                return new BootloaderBoardW(Stream);
            }
        }

        #region MT Com Methods

        protected override void InitializeCompatibleRevisions(ModelInformation.SupportedRevisions revisions)
        {
            // A device reporting major revision 4 ends up with only 4.0.1 in CompatibleRevisions.
            // A major revision that isn't listed adds nothing.
            CompatibleRevisions.AddRange(from ModelInformation.SupportedRevision c in revisions
                                         where c.SupportedMajorRevision == ModelInformation.Revision.Major
                                         select c);
        }

        protected override void InitializeName()
        {
            Name = "RF2000A Series Thermocouple";

            Description = $"The {ModelName} device is designed for direct measurement of the thermocouple wire “T” type, " +
                $"without the need for a compensating wire. It has a built-in stainless steel 0.3048m (1') probe for the thermocouple, " +
                $"and recommended operating range is -20 to 60°C {Extensions.DegreeCelsius}.";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.RF2000A_Series_icon;
        }

        protected override void DefineChannels()
        {
            Channel rtdChannel = new RealTempRTDChannel("CJC");//CJC
            rtdChannel.SetSensorRange(-20.0, 60.0);
            // Plain assignment resets ReadingByteLength to the CJC channel's length before the
            // thermocouple length is added. A reading therefore holds the CJC bytes first and the
            // thermocouple bytes right after.
            ReadingByteLength = rtdChannel.Length;
            MeasurementChannels.Add(rtdChannel);

            Type4ThermocoupleChannel tcChannel = new Type4ThermocoupleChannel(null, "Temperature") { FCalculation = true };
            ReadingByteLength += tcChannel.Length;
            MeasurementChannels.Add(tcChannel);
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(1.0);
        }

        #endregion

        #region BoardR Methods 

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();

            ConfigParameters[ConfigTypes.DisplayStatus] = new DisplayBoardWStatusConfigParameter(4, true);
            ConfigParameters[ConfigTypes.HardwareRevision] = new HardwareRevisionConfigParameter(236);
        }

        protected override void SetPowerStatusParameter()
        {
            ConfigParameters[ConfigTypes.PowerStatus] = new BoardWPowerStatusConfigParameter(8);
        }

        protected override void SetAlarmConfigParameter()
        {
            // One alarm settings object at 192 covers every channel, and each channel is pointed
            // at that same object.
            BoardWAlarmSettingsParameter alarmSettings = new BoardWAlarmSettingsParameter(192, Channels);
            ConfigParameters[ConfigTypes.AlarmSettings] = alarmSettings;

            foreach(var channel in Channels)
            {
                channel.AlarmSettingsConfigParameter = alarmSettings;
            }
        }

        protected override void SetTriggerConfigParameter()
        {
            // no trigger settings for this type
        }

        protected override void SetEngineeringUnitsParameters()
        {
            // Position 88 is used both for the unit status and for the unit parameter of the first
            // channel with engineering units.
            ConfigParameters[ConfigTypes.EngineeringUnitsStatus] = new Rev2EngineeringUnitStatusConfigParameter(88);
            Channel tc = MeasurementChannels.Where(x => x.HasEngineeringUnits).FirstOrDefault();
            if(tc != null)
                tc.EngineeringUnitConfigParameter = new Rev2EngineeringUnitParameter(88, ConfigParameters, tc.DisplayUnit);
        }

        protected override void InitializeDisplayFeature()
        {
            Features.HasDisplay = true;
            Features.HasConfigurableDisplaySettings = true;
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = false;
        }

        #endregion

        #region Device Methods

        /// <summary>
        /// The status argument is ignored; the device is only woken.
        /// </summary>
        protected override void ToggleConfiguration(bool status)
        {
            Wake();
        }

        public override Bitmap GetDisplayImage()
        {
            byte[] display = null;

            if(COMConnected)
                Stream.SendCommandCollectResponse((CommandSet as Command2000Series).GetDisplayImageThermAlertTest(), out display);

            // Returns null when not connected or when the device sends back nothing.
            if(display == null || display.Length == 0)
                return null;

            // The screen is unpacked as 168 columns of 144 pixels. Bits are used in order, one
            // column at a time from left to right, and within a column from the bottom row upward,
            // so 168 × 144 = 24192 bits are read. Only set bits are painted black; the rest keep
            // the bitmap's initial pixels.
            Bitmap image = new Bitmap(168, 144);
            int j = 0;
            int i = 0;
            int position = 0;

            for(i = 0; i < image.Width; ++i)
            {
                for(j = 0; j < image.Height; ++j)
                {
                    if(display.BitTest(position++, true))
                    {
                        image.SetPixel(i, image.Height - j - 1, Color.Black);
                    }
                }
            }

            return image;
        }

        #endregion
    }
}
