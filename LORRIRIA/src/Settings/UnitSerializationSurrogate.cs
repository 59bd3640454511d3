using VelleNix.Units;
using System.Runtime.Serialization;

namespace LORRIRIA.Settings
{
    class UnitSerializationSurrogate : ISerializationSurrogate
    {
        /// <summary>
        ///Populates the specified <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="obj">The object to populate the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with data. </param><param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data. </param><param name="context">The destination for this serialization. </param>
        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            info.AddValue(LORRIRIA.Properties.SerializationVals.UnitSurrogateUnit, ((Unit)obj).Base);
        }

        /// <summary>
        ///Populates the object using the information in the <see cref="T:System.Runtime.Serialization.SerializationInfo"/>.
        /// </summary>
        /// <param name="obj">The object to populate.</param><param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate the data from.</param><param name="context">The context for the deserialization.</param><param name="selector">The <see cref="T:System.Runtime.Serialization.ISurrogateSelector"/> to use, if chaining surrogates together.</param>
        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            UnitBase unitBase = (UnitBase) info.GetValue(LORRIRIA.Properties.SerializationVals.UnitSurrogateUnit, typeof (UnitBase));
            return unitBase == UnitBase.None ? None.Instance : Unit.GetUnitFromBase(unitBase);
        }
    }
}
