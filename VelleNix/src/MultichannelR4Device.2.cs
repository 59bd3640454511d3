using System.Linq;
using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon.Extensions;

namespace VelleNix
{
    internal abstract class MultichannelR4Device : Device_2000Series
    {
        /// <summary>
        /// Substituted into the description's format placeholder; set by each concrete model.
        /// </summary>
        protected int TotalChannels { get; set; }

        /// <summary>
        /// Gets the device description
        /// </summary>
        public override string Description
        {
            // The stored description is a format string whose {0} receives the channel count, e.g.
            // "{0} Channel Logger" with 8 channels reads "8 Channel Logger".
            get { return string.Format(base.Description, GetChannelCount()); }
            protected set { base.Description = value; }
        }

        /// <summary>
        /// Gets the count of total channels
        /// </summary>
        protected virtual int GetChannelCount()
        {
            return TotalChannels;
        }

        /// <summary>
        /// Loads the supported reading rates
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            // 0.25 is the base reading rate handed to LoadReadingRates for every model of this
            // family.
            LoadReadingRates(0.25);
        }

        /// <summary>
        /// Initializes the display feature
        /// </summary>
        protected override void InitializeDisplayFeature()
        {
            // Shifting right by 24 leaves the top byte, so bit 7 of that byte is bit 31 of
            // Subtype.
            Features.HasDisplay = ((byte)(ModelInformation.Subtype >> 24)).BitTest(7); //bit 31
            Features.HasConfigurableDisplaySettings = false;
        }

        /// <summary>
        /// Used to initially configure <see cref="ConfigParameterCollection"/>
        /// </summary>
        protected override void LoadConfigParameters()
        {
            // Base parameters come first so the engineering-unit entries below are added to an
            // already built collection.
            base.LoadConfigParameters();

            if (Features.HasEngineeringUnits)
            {
                // The status parameter and every channel's unit parameter share the address 0x16B.
                ConfigParameters[ConfigTypes.EngineeringUnitsStatus] = new EngineeringUnitStatusConfigParameter(0x16B);

                foreach (Channel channel in MeasurementChannels.Where(b => b.HasEngineeringUnits))
                {
                    // Only channels that support engineering units get a parameter; the others
                    // keep none.
                    channel.EngineeringUnitConfigParameter = new EngineeringUnitParameter(0x16B, 17, ConfigParameters, channel.DisplayUnit);
                }
            }
        }
    }
}
