using System;
using System.Text;

namespace VelleNix.Configuration.OctPro
{
    internal class UTF8StringParameter : ConfigurationParameter<string>
    {
        protected override void TranslateToBytes()
        {
            // A null value is written as all spaces.
            string str = Value ?? string.Empty;
            ConfigBytes = Encoding.UTF8.GetBytes(str.PadRight(Length));
        }

        protected override void TranslateToParameter(byte[] b)
        {
            // Trim drops the padding added on write, and with it any leading or trailing spaces in
            // the text.
            Value = Encoding.UTF8.GetString(b).Trim();
        }

        internal override ConfigurationParameter Clone()
        {
            return new UTF8StringParameter(_descriptionResource, Location, Length)
            {
                Value = this.Value
            };
        }
    }
}
