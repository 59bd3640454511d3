using System.Globalization;
using System.Windows.Data;

namespace ObdaLio
{
    /// <summary>
    /// A binding that formats and converts with the current culture rather than WPF's default
    /// en-US, so numbers and dates follow the user's settings.
    /// </summary>
    public class CultureAwareBinding : Binding
    {
        public CultureAwareBinding()
        {
            ConverterCulture = CultureInfo.CurrentCulture;
        }

        public CultureAwareBinding(string path)
            : base(path)
        {
            ConverterCulture = CultureInfo.CurrentCulture;
        }
    }
}
