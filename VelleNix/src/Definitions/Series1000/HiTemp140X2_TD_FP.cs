/*
 * Names a trigger-enabled HiTemp140X2 model and, once the base has added its channels, caps
 * indices 0 and 1 at -200..260.
 */
namespace VelleNix.Definitions.Series1000
{
    class HiTemp140X2_TD_FP : HiTemp140X2
    {
		internal HiTemp140X2_TD_FP(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		protected override void InitializeName()
		{
			base.InitializeName();
			Name = VelleNix.HidCommunication.Names.HiTemp140X2_TD_FP;
		}

		protected override void DefineChannels()
        {
            // Must run first; both indices 0 and 1 are then capped at 260.
            base.DefineChannels();
            MeasurementChannels[0].SetSensorRange(-200, 260);
            // With TCPresent set, index 1 is the TC channel rather than RTD 2.
            MeasurementChannels[1].SetSensorRange(-200, 260);
        }
    }
}
