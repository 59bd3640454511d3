/*
 * Stores a DateTime as the 8-byte result of ToBinary, converting to UTC on write and marking it
 * UTC on read.
 */
using System;
using System.Text;

namespace VelleNix.Configuration.OctPro
{
    /// <summary>
    /// Configuration parameter in DateTime format
    /// </summary>
    internal class DateTimeConfigurationParameter : ConfigurationParameter<DateTime>
    {
        /// <summary>
        /// Takes the write command from the caller; Clone passes it on unchanged.
        /// </summary>
        internal DateTimeConfigurationParameter(string descriptionResource, int location, COMCommand setCommand)
            : base(descriptionResource, location)
        {
            AssociatedCommand = setCommand;
        }

        protected override void TranslateToBytes()
        {
            // ToUniversalTime treats an Unspecified value as local, and converting first makes
            // ToBinary store UTC ticks with the UTC kind.
            long launchBytes = Value.ToUniversalTime().ToBinary();
            ConfigBytes = BitConverter.GetBytes(launchBytes);
        }

        protected override void TranslateToParameter(byte[] converted)
        {
            long timeBytes = BitConverter.ToInt64(converted, 0);
            // FromBinary restores the kind held in the top bits, and SpecifyKind then forces Utc
            // even if the bytes carry another kind.
            this.Value = DateTime.SpecifyKind(DateTime.FromBinary(timeBytes), DateTimeKind.Utc);
        }

        internal override ConfigurationParameter Clone()
        {
            ConfigurationParameter clone = new DateTimeConfigurationParameter(this._descriptionResource, this.Location, this.AssociatedCommand);
            clone.Update(this.GetConfigClone());
            return clone;
        }
    }
}
