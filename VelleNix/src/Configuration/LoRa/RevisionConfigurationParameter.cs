/*
 * Wraps a four-byte model revision, parsing the bytes with ModelRevision.Parse and writing back
 * the bytes the revision holds.
 */
namespace VelleNix.Configuration.LoRa {
    internal partial class RevisionConfigurationParameter : ConfigurationParameter<ModelRevision> {
        internal RevisionConfigurationParameter(string description, int location)
            : base(description, location, 4)
        {
        }

        protected override void TranslateToParameter(byte[] b) {
            Value = ModelRevision.Parse(b);
        }

        protected override void TranslateToBytes() {
            // When no revision is set, ConfigBytes keeps whatever it held before.
            if (Value != null) {
                ConfigBytes = Value.Bytes;
            }
        }

        internal override ConfigurationParameter Clone() {
            // The clone reuses the description resource and location, then takes a copy of the
            // current configuration through Update.
            RevisionConfigurationParameter parameter =
                new RevisionConfigurationParameter(_descriptionResource, Location);
            parameter.Update(GetConfigClone());
            return parameter;
        }
    }
}
