/*
 * Surrogate that hands serialization to RateUnit's own GetObjectData and its serialization
 * constructor. This lets RateUnit go through a surrogate selector.
 */
using VelleNix.Units;
using System.Runtime.Serialization;

namespace LORRIRIA
{
    internal sealed class RateUnitSurrogate : ISerializationSurrogate
    {
        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            RateUnit rateUnit = obj as RateUnit;
            rateUnit.GetObjectData(info, context);
        }

        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            // Ignores obj and returns a newly built instance, which the formatter uses in its
            // place.
            return new RateUnit(info, context);
        }
    }
}
