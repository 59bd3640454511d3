/*
 * Exposes one shared, static CoalesceConverter through the Instance property so that bindings can
 * reuse it.
 */
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed partial class CoalesceConverter : IMultiValueConverter
    {
        private static readonly CoalesceConverter instance = new CoalesceConverter();

        public static CoalesceConverter Instance
        {
            get { return instance; }
        }
    }
}
