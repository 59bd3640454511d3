/*
 * TriState101A model on Device_BoardR with supported revision 3, 0, 0. It has one TriState
 * channel, no calibration bytes, a fastest reading rate index of 1, and real-time features built
 * from 900, 1 and true.
 */
using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// TriState101A.
    /// </summary>
    internal class TriState101A : Device_BoardR
    {
        internal TriState101A(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 0), false, true)
        {
        }

        #region Override Methods

		protected override void InitializeName()
		{
			Name = TriState + "101A";
			Description = "TriState" + o + "101A External Triaxial Sensor " + ButtonLogger;
		}

		protected override void IntializeSupportedReadingRates()
        {
			LoadReadingRates(1);
		}

        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        protected override void DefineChannels()
		{
			var channel = new TriStateChannel();
			// The channel copies Features.HasEngineeringUnits at this moment, so a later change to
			// Features will not reach it.
			channel.HasEngineeringUnits = Features.HasEngineeringUnits;
			this.ReadingByteLength = channel.Length;
			this.MeasurementChannels.Add(channel);

			// Set to zero because this model carries no calibration data.
			this.CalibrationByteLength = 0;
		}

        #endregion
    }
}
