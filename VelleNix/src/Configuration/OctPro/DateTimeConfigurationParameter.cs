/*
 * Stores a date and time as eight bytes. Writing converts the value to UTC, encodes it with
 * DateTime.ToBinary and emits it in BitConverter byte order; reading reverses these steps.
 */
using System;
using System.Text;

namespace VelleNix.Configuration.OctPro {
    internal partial class DateTimeConfigurationParameter : ConfigurationParameter<DateTime> {
        internal DateTimeConfigurationParameter(string name, int location) : base(name, location, sizeof(long)) {
        }

        /// <summary>
        /// Same as the two-argument form, but also sets the command the parameter is tied to.
        /// </summary>
        internal DateTimeConfigurationParameter(string name, int location, COMCommand command) : this(name, location) {
            AssociatedCommand = command;
        }

        protected override void TranslateToBytes() {
            long time;
            DateTime dt = Value;
            // ToUniversalTime treats an Unspecified kind as local time, so such values are shifted
            // by the local offset before they are stored.
            dt = dt.ToUniversalTime();
            time = dt.ToBinary();
            ConfigBytes = BitConverter.GetBytes(time);
        }

        protected override void TranslateToParameter(byte[] raw) {
            long time = BitConverter.ToInt64(raw, 0);
            // SpecifyKind marks the result as Utc whatever kind the stored bits carried, matching
            // the UTC conversion done on write.
            Value = DateTime.SpecifyKind(DateTime.FromBinary(time), DateTimeKind.Utc);
        }

        internal override ConfigurationParameter Clone() {
            DateTimeConfigurationParameter parameter = new DateTimeConfigurationParameter(_descriptionResource, Location);
            parameter.Update(GetConfigClone());
            return parameter;
        }
    }
}
