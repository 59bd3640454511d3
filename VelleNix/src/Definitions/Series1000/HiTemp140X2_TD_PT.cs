/*
 * HiTemp140X2 variant that sets its own Name after the base description and default ID. Once
 * base.DefineChannels has built the list, it sets the first entry to -200..260 and the second to
 * -200..350.
 */
namespace VelleNix.Definitions.Series1000
{
    class HiTemp140X2_TD_PT : HiTemp140X2
    {
		internal HiTemp140X2_TD_PT(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		protected override void InitializeName()
		{
			base.InitializeName();
			Name = VelleNix.HidCommunication.Names.HiTemp140X2_TD_PT;
		}

		protected override void DefineChannels()
        {
            base.DefineChannels();
            MeasurementChannels[0].SetSensorRange(-200, 260);
            MeasurementChannels[1].SetSensorRange(-200, 350);
        }
    }
}
