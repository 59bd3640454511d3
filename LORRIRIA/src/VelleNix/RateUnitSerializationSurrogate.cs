/*
 * Lets a serialization formatter save and restore RateUnit objects by passing the work to
 * RateUnit's own GetObjectData method and its (info, context) constructor.
 */
using System;
using VelleNix.Units;
using System.Runtime.Serialization;
using System.Windows;

namespace VelleNix
{
    sealed class RateUnitSerializationSurrogate : ISerializationSurrogate
    {
        #region Methods
        public void GetObjectData(Object obj, SerializationInfo info, StreamingContext context)
        {
            RateUnit rateUnit = obj as RateUnit;
            rateUnit.GetObjectData(info, context);
        }
        public Object SetObjectData(Object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            // The obj passed in is ignored; a new RateUnit is built from the stored values and
            // returned, and the formatter uses it in that object's place.
            RateUnit rateUnit = new RateUnit(info, context);
            return rateUnit;
        }
        #endregion
    }
}
