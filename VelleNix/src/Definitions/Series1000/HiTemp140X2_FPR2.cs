/*
 * HiTemp140X2R2 variant that sets its own Name after the base description and default ID. Once
 * base.DefineChannels has built the list, it narrows the first two entries to -200..260.
 */
namespace VelleNix.Definitions.Series1000
{
	class HiTemp140X2_FPR2 : HiTemp140X2R2
	{
		internal HiTemp140X2_FPR2(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		protected override void InitializeName()
		{
			base.InitializeName();
			Name = VelleNix.HidCommunication.Names.HiTemp140X2_FP;
		}

		protected override void DefineChannels()
		{
			base.DefineChannels();
			MeasurementChannels[0].SetSensorRange(-200, 260);
			MeasurementChannels[1].SetSensorRange(-200, 260);
		}
	}
}
