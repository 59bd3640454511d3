/*
 * Builds the revision-3 temperature and humidity logger on top of MicroTempR4, supporting only
 * revision 3.0.0. It keeps the inherited temperature channel narrowed to 0–60, appends a humidity
 * channel and replaces the power-status parameter. Its own InitializeName overrides the name
 * MicroTempR4 would build.
 */
using System.Linq;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;

namespace VelleNix
{
    internal partial class MicroRHTempR3 : MicroTempR4
    {
        internal MicroRHTempR3(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
        }

        #region Protected Methods

        protected override void InitializeName()
        {
            Name = "MicroRHTemp";
            Description = "Micro RH-/T-";
            DefaultID = "MicroRHTemp-";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.MicroRHTemp;
        }

        protected override void DefineChannels()
        {
            base.DefineChannels();

            // Index 0 is the temperature channel from base.DefineChannels, and this narrows its
            // range.
            MeasurementChannels[0].SetSensorRange(0, 60);

            Channel newChannel = new BTempHumidityChannel();
            ReadingByteLength += newChannel.Length;
            MeasurementChannels.Add(newChannel);
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            // Runs after the base call, so this replaces any power-status parameter the base put
            // under that key.
            ConfigParameters[ConfigTypes.PowerStatus] = new MicroRHTempR3PowerStatusConfigParameter(8);
        }

        #endregion Protected Methods

        #region Public Methods

        public override bool IsCompatibleWithDevice(Device device)
        {
            // Checks only the model, so MicroTempR4's odd/even major test does not apply here.
            return CompatibleModels.Contains(device.ModelInformation.Model);
        }

        #endregion Public Methods
    }
}
