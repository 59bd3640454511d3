/*
 * Wraps a ModelRevision that is parsed from raw bytes and written back through its Bytes
 * unchanged.
 */
namespace VelleNix.Configuration.LoRa
{
    internal class RevisionConfigurationParameter : ConfigurationParameter<ModelRevision>
    {
        protected override void TranslateToParameter(byte[] erg)
        {
            this.Value = ModelRevision.Parse(erg);
        }

        protected override void TranslateToBytes()
        {
            // With no value, ConfigBytes keeps whatever it held before.
            if (this.Value != null)
                ConfigBytes = this.Value.Bytes;
        }

        internal override ConfigurationParameter Clone()
        {
            // Passes the description and location along, then copies state through the byte form.
            ConfigurationParameter clone = new RevisionConfigurationParameter(this._descriptionResource, this.Location);
            clone.Update(this.GetConfigClone());
            return clone;
        }
    }

}
