using ByteExtends = MTCommon.Extensions.BinaryExtensions;
using VelleNix.Channels;
using VelleNix.Units;

namespace VelleNix
{
    /// <summary>
    /// QuadRTD2000
    /// </summary>
    class QuadRTD2000 : MultichannelR4Device
    {
        internal QuadRTD2000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Specifies the model name  
        /// </summary>
        protected override void InitializeName()
        {
            Name = "QuadRTD2000";
            Description = "RTD";
            TotalChannels = 4;

            // Kept as written, spaces included.
            DefaultID = "AE0 14 0D00";
        }

        /// <summary>
        /// Defines the specific measuring channels supported by this model (Type3 RTD 
        /// inputs) and adds them to the collection of measuring channels.
        /// </summary>
        protected override void DefineChannels()
        {
            Channel channel;
            int i;

            ReadingByteLength = 0;
            NameableChannels = 0;
            
            // A clear subtype bit 1 means high resolution; RFOT models test the same bit the same
            // way.
            bool isHighResolution = !ByteExtends.BitTest( (byte)ModelInformation.Subtype, 1 );

            var lower = 18.0;
            var upper = 400.0;
            // All four channels share these limits. In high resolution both go through
            // TempOhms.ToRtdTemp with a step of 0.01; otherwise 18 and 400 are used unchanged.
            if( isHighResolution ) // scale updated for high resolution
            {
                lower = TempOhms.ToRtdTemp( lower, 0.01 );
                upper = TempOhms.ToRtdTemp( upper, 0.01 );
            }

            for (i = 0; i < TotalChannels; ++i)
            {
                channel = new HighResolutionType3RTDChannel( isHighResolution );
                channel.SetSensorRange( lower, upper );
                channel.Nameable = true;
                channel.IsNumbered = true;
                channel.Number = i + 1;
                NameableChannels++;
                channel.CanBeDisabled = true;
                channel.FCalculation = true;
                ReadingByteLength += channel.Length;

                MeasurementChannels.Add(channel);
            }
        }
    }
}
