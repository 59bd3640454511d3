namespace VelleNix
{
    using VelleNix.Units;
    using System;
    using System.Drawing;

    internal class Process110 : Process101
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="Process110"/> class.
        /// </summary>
        internal Process110(ModelInformation modelInfo) : base(modelInfo)
        {
            //Set Address and Wrap Byte lengths for extended memory rollover support
            if (ModelInformation.Memory > UInt16.MaxValue)
            { 
                // Memory above 65535 bytes cannot be addressed with two bytes, so a third address
                // byte and a wrap byte are used.
                this.AddressByteLength = 3; 
                this.WrapByteLength = 1; 
            }

            this.MinPacketSize = 1024;
        }

        /// <summary>
        /// Initializes the device name.
        /// </summary>
        protected override void InitializeName()
        {
            base.InitializeName();
            // Set after the base call so this name replaces whatever the base assigns.
            this.Name = "RHTEMP-101A";
        }

        /// <summary>
        /// Initializes the device icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            this.Icon = Properties.Resources._110;
        }

        /// <summary>
        /// Applies the calibration constant to each of the device's channels.
        /// </summary>
        /// <param name="startPosition">The index position of the first calibration value in the response.</param>
        protected override void DefineCalibration(int startPosition)
        {
            MeasurementChannels[0].Calibration = new CalibrationInfo(startPosition, ConfigParameters);
            // Gain occupies the first two bytes at startPosition and offset the next two, both
            // read big-endian.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeC(startPosition + 2, Endianness.BigEndian));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeC(startPosition, Endianness.BigEndian));
        }
        
        /// <summary>
        /// Sets the IsEnabled property in the custom engineering units on a device-specific basis.
        /// </summary>
        protected override void InitializeDefaultEngineeringUnits()
        {
            EngineeringUnitStatus.Enabled = true;
            // A raw 4 gives 4 × 6.25 − 25 = 0 RH and 20 gives 100 RH, assuming gain multiplies
            // before offset is added.
            this.MeasurementChannels[0].EngineeringUnit = new EngineeringUnit(preventModification: false) { Description = "RH", Label = "RH", Gain = 6.25, Offset = -25 };
        }
    }
}
