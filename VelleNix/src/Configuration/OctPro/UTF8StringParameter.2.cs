/*
 * Stores a string as UTF-8 bytes, padded with spaces on the way out and trimmed on the way in.
 */
using System.Text;

namespace VelleNix.Configuration.OctPro
{
    /// <summary>
    /// Configuration parameter for a <see cref="string"/> that uses <see cref="Encoding.UTF8"/> to encode/decode.
    /// </summary>
    internal partial class UTF8StringParameter : ConfigurationParameter<string>
    {
        internal UTF8StringParameter(string description, int location, int length)
            : base(description, location, length)
        {
        }

        #region Methods
        protected override void TranslateToBytes()
        {
            // Null is written as a field of spaces.
            string val = Value ?? string.Empty;
            // PadRight counts characters, not bytes. With Length 4, "ab" gives four bytes, but a
            // non-ASCII character takes two or more bytes, and a longer string is not cut.
            ConfigBytes = Encoding.UTF8.GetBytes(val.PadRight(Length));
        }

        protected override void TranslateToParameter(byte[] b)
        {
            // Trim also drops any leading or trailing whitespace that was part of the value.
            Value = Encoding.UTF8.GetString(b).Trim();
        }

        internal override ConfigurationParameter Clone()
        {
            var result = new UTF8StringParameter(_descriptionResource, 
                this.Location, this.Length)
            {
                Value = this.Value
            };
            return result;
        }
        #endregion
    }
}
