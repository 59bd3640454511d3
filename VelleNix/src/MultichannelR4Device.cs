/*
 * Base for multichannel 2000-series loggers whose description embeds a channel count, whose
 * reading rates load from 0.25, and whose display flag comes from the model subtype. When the
 * device has engineering units, config loading adds a status parameter and gives each capable
 * channel its own unit parameter bound to the shared collection.
 */
#region

using System.Linq;
using VelleNix.Configuration;
using MTCommon.Extensions;

#endregion

namespace VelleNix
{
    internal abstract class MultichannelR4Device : Device_2000Series
    {
        // The models on this board come in several firmware majors (a TCTempX of major 6 or above
        // reads at the 0.5 rates), so the logger's own revision is the one supported.
        internal MultichannelR4Device(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor))
        {
        }

        #region Members

        private int _totalChannels;

        protected int TotalChannels
        {
            get => _totalChannels;
            set => _totalChannels = value;
        }

        #endregion

        #region Message Values

        public override string Description
        {
            // base.Description acts as a format string whose {0} receives GetChannelCount(); if
            // TotalChannels is never set, the count formats as 0.
            get => string.Format(base.Description, GetChannelCount());
            protected set => base.Description = value;
        }

        #endregion

        #region Properties

        protected virtual int GetChannelCount() { return TotalChannels; }

        #endregion

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }

        protected override void InitializeDisplayFeature()
        {
            // Shifting Subtype right by 24 and casting to byte keeps bits 24–31, and bit 7 of that
            // byte decides HasDisplay.
            Features.HasDisplay = ((byte)(ModelInformation.Subtype >> 24)).BitTest(7);
            Features.HasConfigurableDisplaySettings = false;
        }

        protected override void LoadConfigParameters()
        {
            // Base loading runs first so that ConfigParameters and Features are populated before
            // the engineering-unit entries are written.
            base.LoadConfigParameters();

            if (Features.HasEngineeringUnits)
            {
                ConfigParameters[ConfigTypes.EngineeringUnitsStatus] =
                    new EngineeringUnitStatusConfigParameter(363);

                foreach (var channel in MeasurementChannels.Where(b => b.HasEngineeringUnits))
                {
                    channel.EngineeringUnitConfigParameter = new EngineeringUnitParameter(
                        363, 17, ConfigParameters, channel.DisplayUnit);
                }
            }
        }
    }
}
