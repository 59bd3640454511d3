/*
 * Returns a new surrogate for three unit types and otherwise defers to surrogates registered on
 * the base SurrogateSelector, trying the Unit registration when a Unit subclass has none of its
 * own.
 */
using System;
using System.Runtime.Serialization;
using VelleNix.Units;

namespace LORRIRIA.Settings
{
    /// <summary>
    /// Selects the serialization surrogate for unit types.
    /// </summary>
    internal sealed class UnitSurrogateSelector : SurrogateSelector
    {
        public override ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
        {
            if (type == typeof(EngineeringUnit))
            {
                // Reports this selector as the one that found the surrogate.
                selector = this;
                return new EngineeringUnitSerializationSurrogate();
            }
            if (type == typeof(DerivedUnit))
            {
                selector = this;
                return new DerivedUnitSerializationSurrogate();
            }
            if (type == typeof(RateUnit))
            {
                selector = this;
                return new RateUnitSerializationSurrogate();
            }

            ISerializationSurrogate surrogate = base.GetSurrogate(type, context, out selector);
            // A Unit subclass with no registration gets whatever is registered for Unit; a
            // non-Unit type with no registration yields null.
            if (surrogate == null && type.IsSubclassOf(typeof(Unit)))
            {
                // Any other unit type falls back to the surrogate of the base unit type
                surrogate = base.GetSurrogate(typeof(Unit), context, out selector);
            }
            return surrogate;
        }
    }
}
