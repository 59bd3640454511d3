using System;
using System.Runtime.Serialization;
using VelleNix.Units;

namespace VelleNix
{
    /// <summary>
    /// Surrogate used for serializing and deserializing the Unit class.
    /// </summary>
    sealed class UnitSerializationHelper : ISerializationSurrogate
    {
        /// <summary>
        /// Only the unit's Base id is written, so no gain, label or colour ends up in the
        /// serialized stream.
        /// </summary>
        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Base", ((Unit)obj).Base);
        }

        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            // Resolves the id back to the shared instance instead of filling in obj, so code that
            // compares units by reference keeps working after deserialization.
            return Unit.GetUnitFromBase((UnitBase)info.GetValue("Base", typeof(UnitBase)));
        }
    }

    /// <summary>
    /// Surrogate selector for the Unit class.
    /// </summary>
    class UnitSurrogateSelector : SurrogateSelector
    {
        /// <summary>
        /// Lets any Unit subclass reuse the single surrogate registered for Unit, so the subclasses
        /// do not each need their own registration.
        /// </summary>
        public override ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
        {
            ISerializationSurrogate ss = base.GetSurrogate(type, context, out selector);
            // EngineeringUnit and DerivedUnit are left out so they do not go through the Base-only
            // path.
            if (ss == null && type != typeof(EngineeringUnit) && type != typeof(DerivedUnit) && type.IsSubclassOf(typeof(Unit)))
            {
                // Attempt to retrieve a surrogate assigned to Unit.
                ss = base.GetSurrogate(typeof(Unit), context, out selector);
            }
            return ss;
        }
    }
}
