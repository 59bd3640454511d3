using System.Runtime.Serialization;

namespace PRIRONOR.Cloud.Common.DB
{
    /// <summary>
    /// Id of a database row, read from its text form (as carried in a sign-in token); text that
    /// is not a number gives 0, which no row has.
    /// </summary>
    [DataContract]
    public class RecordId
    {
        public RecordId(string id)
        {
            Value = id.ToInt(0);
        }

        [DataMember]
        public int Value { get; private set; }
    }
}
