/*
 * Serializes engineering units through the unit's own GetObjectData and serialization constructor.
 * On reading, it returns the equal instance already in Preferences.EngineeringUnits when there is
 * one.
 */
using System.Runtime.Serialization;
using VelleNix.Units;
using LORRIRIA;

internal sealed class EngineeringUnitSerializationSurrogate : ISerializationSurrogate
{
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
        EngineeringUnit unit = obj as EngineeringUnit;
        unit.GetObjectData(info, context);
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        EngineeringUnit unit = new EngineeringUnit(info, context);
        if (!Preferences.EngineeringUnits.Contains(unit))
        {
            // Rate units are returned but not added to the preference list, so a later equal rate
            // unit becomes a separate instance.
            if (!(unit is RateUnit))
                Preferences.EngineeringUnits.Add(unit);

            return unit;
        }
        else
        {
            return Preferences.EngineeringUnits[Preferences.EngineeringUnits.IndexOf(unit)];
        }
    }
}
