using System.Runtime.Serialization;

namespace PRIRONOR.Cloud.Common.AspApi
{
    /// <summary>
    /// Account records as the basic web API returns them; ServerResultData builds its own
    /// AccountInfo, BillingInfo and ContactInfo from these.
    /// </summary>
    public class BasicResultData
    {
        /// <summary>
        /// Only the nested classes are data contracts; the outer class just groups them. Member
        /// names are the field names, so renaming a field changes the name expected in the
        /// service's data.
        /// </summary>
        [DataContract]
        public class AcctFlags
        {
            [DataMember]
            public bool Active;
            [DataMember]
            public bool Basic;
            [DataMember]
            public bool BasicPlus;
            [DataMember]
            public bool Demo;
        }

        [DataContract]
        public class ContactInfoFull
        {
            [DataMember]
            public int ContactInfoId;
            [DataMember]
            public string Address1;
            [DataMember]
            public string Address2;
            [DataMember]
            public string Address3;
            [DataMember]
            public string City;
            [DataMember]
            public string State;
            [DataMember]
            public string Zip;
            [DataMember]
            public string Country;
            [DataMember]
            public string Phone;
            [DataMember]
            public string Email;
            [DataMember]
            public string Company;
            [DataMember]
            public string Sms;
        }

        [DataContract]
        public class BillingInfoFull
        {
            [DataMember]
            public int BillingInfoId;
            [DataMember]
            public ContactInfoFull ContactInfo;
            [DataMember]
            public long jsmsLastBill;
            [DataMember]
            public long jsmsFreeUntil;
            [DataMember]
            public double AcctBalance;
            [DataMember]
            public string CCToken;
            [DataMember]
            public string CCLastFour;
            [DataMember]
            public short CCExpiryYr;
            [DataMember]
            public byte CCExpiryMo;
            [DataMember]
            public string CCBrand;
            [DataMember]
            public int MaxAllowedLoggers;
            [DataMember]
            public int MaxBilledLoggers;
            [DataMember]
            public int MaxUsers;
        }

        [DataContract]
        public class AccountInfoFull
        {
            [DataMember]
            public int AccountId;
            [DataMember]
            public string AcctName;
            [DataMember]
            public string UniqueID;
            [DataMember]
            public long Created;
            [DataMember]
            public AcctFlags AcctFlags;
            [DataMember]
            public BillingInfoFull BillingInfo;
            [DataMember]
            public ContactInfoFull ContactInfo;
            /// <summary>
            /// Members absent from the received data keep their defaults: null for strings, arrays
            /// and nested records, and zero for numbers.
            /// </summary>
            [DataMember]
            public int[] LoggerIds;
            [DataMember]
            public int[] RelayIds;
        }
    }
}
