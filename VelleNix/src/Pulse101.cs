using System.ComponentModel;
using System.Drawing;
using MTCommon.Extensions;
using VelleNix.Channels;
using VelleNix.Properties;
using VelleNix.Units;

namespace VelleNix
{
    //-----------------------------------------------------------------------------
    /// <summary>class Pulse101</summary>
    //-----------------------------------------------------------------------------
    class Pulse101 : Device_Standard64
    {
        internal Pulse101(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Sets up the model name.
        /// </summary>
        //-----------------------------------------------------------------------------
        protected override void InitializeName()
        {
            // Only Name and Description are overridden by Pulse110, so DefaultID "Pulse101A" is
            // inherited by that model too.
            Name = "Pulse101";
            Description = "Pulse Data Logger";
            DefaultID = "Pulse101A";
        }
    
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Sets up the image used to represent this model.
        /// </summary>
        //-----------------------------------------------------------------------------
        protected override void InitializeIcon()
        {
            Icon = Resources._101;
        }
    
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Sets up the measurement channels for this model.
        /// </summary>
        //-----------------------------------------------------------------------------
        protected override void DefineChannels()
        {
            // Big-endian here, while Pulse101A reads its pulse channel little-endian; each must
            // match the byte order that model stores.
            Channel channel = new PulseChannel( Endianness.BigEndian );
            channel.HasEngineeringUnits = true;
            // A reading is exactly one pulse channel, so the reading length is that channel's
            // length; adding a channel would need a running sum as in the Quad models.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add( channel );
    
            // This model keeps no calibration bytes, so nothing is reserved after the readings for
            // calibration.
            CalibrationByteLength = 0;
        }
    
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Creates the collection of supported reading rates and adds it to the 
        /// configuration parameters.
        /// </summary>
        //-----------------------------------------------------------------------------
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates( 0.0 );
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Sets the default engineering unit for each channel and defines conversions
        /// between configurable and non-configurable engineering units.
        /// </summary>
        //-----------------------------------------------------------------------------
        protected override void InitializeDefaultEngineeringUnits()
        {
            EngineeringUnitStatus.Enabled = true; // Pulse 101 has supplementary engineering unit support
            // Assumes the channel list already holds the pulse channel at index 0. The default
            // unit uses a gain of 0.1 with no offset; Pulse110 uses 0.01.
            MeasurementChannels[0].EngineeringUnit = new EngineeringUnit( false ) { Description = "Pulses", Label = "pulses", Gain = 0.1, Offset = 0.0 };
        }
    }

    //-----------------------------------------------------------------------------
    /// <summary>class Pulse101A</summary>
    //-----------------------------------------------------------------------------
    class Pulse101A : Device_BoardR
    {
        // The factory hands this class the older boards of its model by major revision, so
        // the logger's own revision is the one supported.
        internal Pulse101A(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor), false, true)
        {
        }

        //-----------------------------------------------------------------------------
        /// <summary>Specifies the model name</summary>
        //-----------------------------------------------------------------------------
        protected override void InitializeName()
        {
            Name = "Pulse101A";
            Description = "Pulse Data Logger";
        }
    
        //-----------------------------------------------------------------------------
        /// <summary>Specifies the real-time features supported by this model.</summary>
        //-----------------------------------------------------------------------------
        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures( 900.0, 1.0, true );
        }

        /// <summary>
        /// Specifies whether the alarm with delay or alarm with cumulative delay settings 
        /// are supported for this model.
        /// </summary>
        /// <param name="isAlarmDelayEnabled">
        /// A value of true sets the model to the alarm with delay setting.
        /// A value of false sets the model to the alarm with cumulative delay setting.
        /// </param>

        protected override void InitializeAlarmFeatures(bool isAlarmDelayEnabled)
        {
            // Alarms are turned off whatever isAlarmDelayEnabled says; the argument is not read.
            Features.AlarmFeatures.HasAlarm = false;
        }
        
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Specifies whether this model supports the use of engineering units.
        /// </summary>
        //-----------------------------------------------------------------------------
        protected override void InitializeEngineeringUnitsFeature()
        {
            this.Features.HasEngineeringUnits = true;
        }
        
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Defines the specific measuring channels supported by this model 
        /// and stores them in a collection.
        /// </summary>
        //-----------------------------------------------------------------------------
        protected override void DefineChannels()
        {
            // Subtype bit 8 picks the counter width: set gives a 2-byte count, clear gives a
            // 4-byte count, and ReadingByteLength follows that choice.
            bool is16bit = ModelInformation.Subtype.BitTest( 8 );
            var channel = new PulseChannel( Endianness.LittleEndian, is16bit ? 2 : 4 );
            // Copies the flag as it is now; a later change to Features.HasEngineeringUnits does
            // not reach this channel.
            channel.HasEngineeringUnits = this.Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add( channel );
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Converts the status byte from a model-specific format to the standard format used 
        /// by the API.
        /// </summary>
        /// <param name="bytes">The array containing the status bytes</param>
        /// <param name="startIndex">The starting index of the status byte to retrieve.</param>
        /// <param name="length">The length of the status byte.</param>
        /// <returns>Standard device status information</returns>
        //-----------------------------------------------------------------------------
        protected override Device.ReadingStatus DecodeStatusBytes(byte[] bytes, int startIndex, int length)
        {
            // Status bytes are never inspected, so every reading from this model is reported as
            // OK.
            return Device.ReadingStatus.OK;
        }
    }

    //-----------------------------------------------------------------------------
    /// <summary>class Pulse110</summary>
    //-----------------------------------------------------------------------------
    class Pulse110 : Pulse101
    {
        internal Pulse110(ModelInformation info) : base(info)
        {
            // These assignments run after the base constructor, so they replace any device type or
            // packet size set there.
            Features.DeviceType = SpecialDeviceType.PulseLockout;
            
            MinPacketSize = 1024;
        }
        
        protected override void InitializeName()
        {
            // The base call sets Description and DefaultID; only Name is replaced, so DefaultID
            // stays "Pulse101A".
            base.InitializeName();        
            
            Name = "Pulse110";
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        /// Sets up the image used to represent this model.
        /// </summary>
        //-----------------------------------------------------------------------------
        protected override void InitializeIcon()
        {
            Icon = Resources._110;
        }
        
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Defines the specific measuring channels supported by this model 
        /// and stores them in a collection.
        /// </summary>
        //-----------------------------------------------------------------------------
        protected override void DefineChannels()
        {
            // The channel layout is identical to Pulse101's: one big-endian pulse channel and no
            // calibration bytes.
            base.DefineChannels();        
        }

        protected override void InitializeDefaultEngineeringUnits()
        {
            EngineeringUnitStatus.Enabled = true; // Pulse 110 has supplementary engineering unit support
            // Same single channel as Pulse101, but the default unit is pulses per minute with a
            // gain of 0.01 instead of 0.1.
            MeasurementChannels[0].EngineeringUnit = new EngineeringUnit(false) { Description = "Pulses/minute", Label = "pulses/min", Gain = 0.01, Offset = 0.0 };
        }
    }
}
