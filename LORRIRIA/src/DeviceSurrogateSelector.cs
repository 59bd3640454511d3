/*
 * Surrogate selector that falls back to the surrogate registered for Device when a type derived
 * from Device has none of its own. One registration then covers every device subclass.
 */
using VelleNix;
using System.Runtime.Serialization;

namespace LORRIRIA
{
    internal sealed class DeviceSurrogateSelector : SurrogateSelector
    {
        public override ISerializationSurrogate GetSurrogate(System.Type type, StreamingContext context, out ISurrogateSelector selector)
        {
            ISerializationSurrogate surrogate = base.GetSurrogate(type, context, out selector);
            if (surrogate == null)
            {
                // IsSubclassOf is false for Device itself, which the base lookup already tried.
                if (type.IsSubclassOf(typeof(Device)))
                {
                    surrogate = base.GetSurrogate(typeof(Device), context, out selector);
                }
            }

            return surrogate;
        }
    }
}
