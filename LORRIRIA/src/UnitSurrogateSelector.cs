/*
 * Picks serialization surrogates for unit types: exact matches on three unit classes get this
 * selector's own surrogates, and other types go to surrogates registered on the base selector.
 */
using VelleNix.Units;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using System;
using System.Runtime.Serialization;

internal sealed class UnitSurrogateSelector : SurrogateSelector
{
    public override ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
    {
        if (type == typeof(EngineeringUnit))
        {
            selector = this;
            return new EngineeringUnitSerializationSurrogate();
        }
        if (type == typeof(DerivedUnit))
        {
            selector = this;
            return new LORRIRIA.DerivedUnitSurrogate();
        }
        if (type == typeof(RateUnit))
        {
            selector = this;
            return new LORRIRIA.RateUnitSurrogate();
        }

        // Types without an exact match use the surrogates registered through the base selector.
        ISerializationSurrogate result = base.GetSurrogate(type, context, out selector);

        // When nothing is registered for a Unit subclass, it falls back to a surrogate registered
        // for Unit itself, if there is one.
        if (result == null)
            if (type != typeof(EngineeringUnit) && type != typeof(DerivedUnit) && type != typeof(RateUnit) && type.IsSubclassOf(typeof(VelleNix.Units.Unit)))
                result = base.GetSurrogate(typeof(VelleNix.Units.Unit), context, out selector);

        return result;
    }
}
