/*
 * Defines a thermocouple data logger with a display, built on Device_BoardR. The constructor sets
 * its features and the revisions it accepts, and DefineChannels adds an RTD channel followed by a
 * thermocouple channel. The overrides place power, display, alarm, engineering-unit and
 * hardware-revision settings at this model's configuration offsets. GetDisplayImage asks the
 * device for its screen contents and unpacks the returned bits into a bitmap.
 */
using System;
using System.Collections.Generic;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon;
using MTCommon.Extensions;
using System.Drawing;
using System.Linq;

namespace VelleNix.Definitions
{
    internal class VFC2000 : Device_BoardR
    {
        /// <summary>
        /// Accepts revisions 3.0.1 and 4.0.1; InitializeCompatibleRevisions later keeps only those
        /// whose major number matches the connected model.
        /// </summary>
        public VFC2000(ModelInformation modelInformation) : base(modelInformation, new ModelInformation.SupportedRevisions(new[]
                                                                 {
                                                                     new ModelInformation.SupportedRevision(3, 0, 1), 
                                                                     new ModelInformation.SupportedRevision(4, 0, 1)
                                                                 }), false, false)
        {
            MinPacketSize = 8064;
            Features.HasPassword = false;
            Features.DeviceType = SpecialDeviceType.Thermocouple;
            Features.UsesTCLowMVCal = true;
            Features.OperatingRange = new Range(-20, 60);
            Features.AlarmFeatures.HasAlarm = true;
            Features.AlarmFeatures.HasAlarmDelay = true;
            Features.AlarmFeatures.HasCumulativeAlarmDelay = true;
        }

        #region Protected Methods

        protected override bool HasTriggerSettings => false;

        protected override void InitializeCompatibleRevisions(ModelInformation.SupportedRevisions modelRev)
        {
            // For a model with major revision 4, only 4.0.1 stays compatible.
            CompatibleRevisions.AddRange(modelRev.Where(b => b.SupportedMajorRevision == ModelInformation.Revision.Major));
        }
        protected override void InitializeName()
        {
            Name = "RF2000" + 'A';
            Description = "RFThermocouple1DataLogger" + "Desc";
        }
        protected override void InitializeIcon()
        {
            this.Icon = Properties.Resources.RF2000A_Series_icon;
        }
        protected override void DefineChannels()
        {
            Channel channel = new RealTempRTDChannel("rfRTDChannel");
            channel.SetSensorRange(-20.0, 60.0);
            // ReadingByteLength ends up as the sum of both channel lengths, counted in the order
            // the channels are added.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
            Type4ThermocoupleChannel thermocoupleChannel = new Type4ThermocoupleChannel(null, "rfThermocoupleChannel");
            thermocoupleChannel.FCalculation = true;
            ReadingByteLength += thermocoupleChannel.Length;
            MeasurementChannels.Add(thermocoupleChannel);
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(1);
        }

        protected override void LoadConfigParameters()
        {
            // These are assigned after the base call, so both entries replace whatever the base
            // registered under the same keys.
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
            // One alarm settings object at offset 192 covers all channels and is shared by each of
            // them.
            BoardWAlarmSettingsParameter alarmSettings = new BoardWAlarmSettingsParameter(192, Channels);
            ConfigParameters[ConfigTypes.AlarmSettings] = alarmSettings;

            foreach (Channel c in Channels)
            {
                c.AlarmSettingsConfigParameter = alarmSettings;
            }
        }
        /// <summary>
        /// No trigger settings are registered, in line with HasTriggerSettings returning false.
        /// </summary>
        protected override void SetTriggerConfigParameter() { }
        protected override void SetEngineeringUnitsParameters()
        {
            //Load Engineering Unit Status Configuration Parameters
            ConfigParameters[ConfigTypes.EngineeringUnitsStatus] = new Rev2EngineeringUnitStatusConfigParameter(88);
            Channel engineeringUnitChannel = MeasurementChannels
                .Where(b => b.HasEngineeringUnits)
                .FirstOrDefault();

            //Load Rev 2 Engineering Units Configuration Parameter
            if (engineeringUnitChannel != null)
                engineeringUnitChannel.EngineeringUnitConfigParameter = new Rev2EngineeringUnitParameter(88, ConfigParameters, engineeringUnitChannel.DisplayUnit);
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
        protected override void ToggleConfiguration(bool wake)
        {
            // The wake argument is ignored; Wake is always called.
            Wake();
        }
        public override Bitmap GetDisplayImage()
        {
            byte[] data = null;
            if (COMConnected)
            {
                // The cast throws InvalidCastException if CommandSet is not a Command2000Series.
                Stream.SendCommandCollectResponse(((Command2000Series)CommandSet).GetDisplayImageThermAlertTest(),
                                                  out data);
            }

            // Returns null when the device is not connected or sent no data.
            if (data == null || data.Length == 0)
            {
                return null;
            }

            // 168 × 144 pixels need 24192 bits, which is 3024 bytes.
            Bitmap bitmap = new Bitmap(168, 144);
            int height = 0;
            int width = 0;
            int index = 0;
            // Bits fill the image column by column, each column from the bottom row up: bit index
            // x × 144 + h lands on pixel (x, 143 − h), so bit 0 is (0, 143) and bit 144 is (1,
            // 143).
            for (width = 0; width < bitmap.Width; width++)
            {
                for (height = 0; height < bitmap.Height; height++)
                {
                    if (data.BitTest(index++, true))
                    {
                        // Set bits become black pixels; clear bits leave the pixel at the new
                        // bitmap's initial value.
                        bitmap.SetPixel(width, bitmap.Height - height - 1, Color.Black);
                    }
                }
            }

            return bitmap;
        }
        #endregion
        #region Internal Properties
        /// <summary>
        /// A new BoardW bootloader is created on every access.
        /// </summary>
        internal override BootloaderBase Bootloader => new BootloaderBoardW(Stream);
        #endregion
    }
}
