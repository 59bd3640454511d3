/*
 * Names an R2 two-RTD model, then caps index 0 at 260 and index 1 at 350, both from -200.
 */
namespace VelleNix.Definitions.Series1000
{
	class HiTemp140X2_TD_PTR2 : HiTemp140X2R2
	{
		internal HiTemp140X2_TD_PTR2(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		protected override void InitializeName()
		{
			// Sets Description and DefaultID before Name is fixed here.
			base.InitializeName();
			Name = VelleNix.HidCommunication.Names.HiTemp140X2_TD_PT;
		}

		protected override void DefineChannels()
		{
			// The base must add the channels before indices 0 and 1 exist.
			base.DefineChannels();
			MeasurementChannels[0].SetSensorRange(-200, 260);
			MeasurementChannels[1].SetSensorRange(-200, 350);
		}
	}
}
