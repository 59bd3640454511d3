/*
 * Stores text as UTF-8 in a fixed-width field of Length bytes. On write, the text is cut at a
 * character boundary and padded with spaces; on read, it is trimmed.
 */
using System;
using System.Text;

namespace VelleNix.Configuration.OctPro
{
    internal class UTF8StringParameter : ConfigurationParameter<string>
    {
        protected override void TranslateToBytes()
        {
            string str = Value ?? string.Empty;
            byte[] text = Encoding.UTF8.GetBytes(str);
            int count = Math.Min(text.Length, Length);
            // Cut only between whole characters.
            while (count > 0 && count < text.Length && (text[count] & 0xC0) == 0x80)
            {
                // text[count] is the first byte left out, and a continuation byte there means the
                // cut would split a character; for example, Length 5 and "abcdé" (é is two bytes)
                // go back from 5 to 4 and store "abcd ".
                count--;
            }
            byte[] bytes = new byte[Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)' ';
            }
            Array.Copy(text, bytes, count);
            ConfigBytes = bytes;
        }

        protected override void TranslateToParameter(byte[] b)
        {
            // Trim removes the padding, but it also removes any leading or trailing whitespace the
            // value had, so such text does not come back unchanged.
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
