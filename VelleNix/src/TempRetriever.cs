/*
 * Builds on TransiTempEC and narrows its temperature channel to -40 to 80. It also picks default
 * calibration by model and sets a default alarm. TempRetrieverRH keeps that temperature channel at
 * index 0 and adds a humidity channel after it. It then gives each channel its own calibration
 * block, placed one after another in device memory.
 */
using System;

using VelleNix;
using VelleNix.Channels;

namespace VelleNix
{
    class TempRetriever : TransiTempEC
    {
        internal TempRetriever(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Initializations

        /// <summary>
        /// Sets Name, Description, DefaultID of device
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Temp Retriever";
            Description = "High Accuracy Temperature";
            DefaultID = "HSE15";
        }

        /// <summary>
        /// Sets the Icon of this device
        /// </summary>
        protected override void InitializeIcon()
        { 
            Icon = global::VelleNix.Properties.Resources._101A;
        }

        /// <summary>
        /// Defines Channels of this device
        /// </summary>
        protected override void DefineChannels()
        {
            base.DefineChannels();
            // Index 0 is the temperature channel the base class defined. This call replaces the
            // base sensor range.
            MeasurementChannels[0].SetSensorRange(-40, 80);
        }
        protected override void InitializeDefaultCalibration()
        {
            // Only these two models get offset -0.1 and gain 1 here. Every other model keeps
            // whatever defaults TransiTempEC sets.
            if (ModelInformation.Model == DeviceModel.SergeantTemp || ModelInformation.Model == DeviceModel.RHSergeantTemp)
            {
                CalibrationInfo calInfo = MeasurementChannels[0].Calibration;
                calInfo[0] = -0.1;
                calInfo[1] = 1;
            }
            else
                base.InitializeDefaultCalibration();
        }
        /// <summary>
        /// Only channel 0 gets alarm defaults: enabled, low 0, high 50, and a 180-second delay.
        /// </summary>
        protected override void InitializeDefaultAlarmSettings()
        {
            AlarmSettings alarmSettings = MeasurementChannels[0].AlarmSettings;

            alarmSettings.Status.IsEnabled = true;
            alarmSettings.AlarmSetpoint.Low = 0;
            alarmSettings.AlarmSetpoint.High = 50;
            alarmSettings.Delay = TimeSpan.FromSeconds(180);
        }

        #endregion
    }

    class TempRetrieverRH : TempRetriever
    {
        internal TempRetrieverRH(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Initializations

        /// <summary>
        /// Sets Name, Description, DefaultID of device
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Temp Retriever RH";
            Description = "High Accuracy Temperature/RH";
            DefaultID = "HSC40";
        }

        /// <summary>
        /// Defines Channels of this device
        /// </summary>
        protected override void DefineChannels()
        {
            // The base runs first, so temperature stays at index 0 and humidity goes to index 1.
            // ReadingByteLength then grows by the humidity length, so a reading covers both
            // channels.
            base.DefineChannels();

            // Initialize humidity channel
            Channel humidityChannel = new SensirionHumidityChannel();
            humidityChannel.SetSensorRange(0, 95);

            // Add channel(s) to collection
            ReadingByteLength += humidityChannel.Length;
            MeasurementChannels.Add(humidityChannel);
        }

        /// <summary>
        /// Defines Calibration of this device
        /// </summary>
        /// <param name="calibrationAddress">Calibration Address</param>
        protected override void DefineCalibration(int calibrationAddress)
        {
            Endianness endian = Endianness.BigEndian;

            // Reset to zero because the loop adds to it once per channel.
            CalibrationByteLength = 0;
            // This relies on DefineChannels having filled MeasurementChannels. With no channels,
            // no calibration is built and the length stays 0.
            foreach (Channel ch in MeasurementChannels)
            {
                ch.Calibration = new CalibrationInfo(calibrationAddress, ConfigParameters);
                ch.Calibration.AddParameter(new OffsetTypeCxFF(calibrationAddress + 2, endian));
                ch.Calibration.AddParameter(new GainTypeCxFF(calibrationAddress, endian));

                CalibrationByteLength += ch.Calibration.ByteLength;
                // Moves the address to the next block. If the address starts at 100 and each block
                // is 4 bytes: temperature gain is at 100 and offset at 102, then humidity gain is
                // at 104 and offset at 106.
                calibrationAddress += ch.Calibration.ByteLength;
            }
        }

        #endregion
    }
}
