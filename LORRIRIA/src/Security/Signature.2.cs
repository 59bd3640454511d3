using System;
using System.Runtime.Serialization;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA.Security
{
    /// <summary>
    /// Contains the necessary informations to override eventual Moredata locks.
    /// </summary>
    [Serializable]
    public class Signature : ISerializable
    {
        #region Serialization fields

        /// <summary>
        /// These names are written into the stored bytes. Renaming one means existing records no
        /// longer fill that property, because the loop silently skips the old key.
        /// </summary>
        private const string USERNAME = "UserName";
        private const string FIRSTNAME = "FirstName";
        private const string LASTNAME = "LastName";
        private const string COMMENT = "Comment";
        private const string USERID = "UserID";
        private const string SIGNTIME = "SignTime";
        private const string ISLOCKED = "IsLocked";
        private const string CHANGESACCEPTED = "ChangesAccepted";

        #endregion

        #region Deserialization constructor

        /// <summary>
        /// The formatter calls this constructor during deserialization, so its parameters must stay
        /// as they are even though it is private.
        /// </summary>
        private Signature(SerializationInfo info, StreamingContext context)
        {
            // Reads only the entries that are actually stored, so a record lacking a key leaves
            // that property at its default instead of throwing, and unknown keys are ignored.
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var keyValuePair = enumerator.Current;
                string key = keyValuePair.Name;
                switch (key)
                {
                    case ISLOCKED:
                        IsLocked = info.GetBoolean(ISLOCKED);
                        break;
                    case LASTNAME:
                        LastName = info.GetString(LASTNAME);
                        break;
                    case USERNAME:
                        UserName = info.GetString(USERNAME);
                        break;
                    case FIRSTNAME:
                        FirstName = info.GetString(FIRSTNAME);
                        break;
                    case COMMENT:
                        Comment = info.GetString(COMMENT);
                        break;
                    case USERID:
                        UserID = info.GetInt64(USERID);
                        break;
                    case SIGNTIME:
                        // Pairs with the UTC conversion in GetObjectData; the property always
                        // holds local time after a round trip.
                        SignTime = info.GetDateTime(SIGNTIME).ToLocalTime();
                        break;
                    case CHANGESACCEPTED:
                        ChangesAccepted = info.GetBoolean(CHANGESACCEPTED);
                        break;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The user account name.
        /// </summary>
        public string UserName { get; private set; }
        /// <summary>
        /// Firstname of the user.
        /// </summary>
        public string FirstName { get; private set; }
        /// <summary>
        /// Lastname of the user.
        /// </summary>
        public string LastName { get; private set; }
        /// <summary>
        /// Comment line, if any.
        /// </summary>
        public string Comment { get; private set; }
        /// <summary>
        /// Local UserID.
        /// </summary>
        private long UserID { get; set; }
        /// <summary>
        /// Creation time.
        /// </summary>
        public DateTime SignTime { get; private set; }
        /// <summary>
        /// Returns Firstname + ' ' + Lastname
        /// </summary>
        public string FullName => string.Format("{0} {1}", FirstName, LastName);

        /// <summary>
        /// Checks if the <see cref="Signature" /> object has the override flag.
        /// </summary>
        public bool IsLocked { get; private set; }

        /// <summary>
        /// Checks if the <see cref="Signature" /> has the accept changes flag.
        /// </summary>
        public bool ChangesAccepted { get; private set; }

        #endregion

        #region Internal functions

        /// <summary>
        /// Lock the signature to prevent unauthorized changes.
        /// </summary>
        internal void Lock()
        {
            IsLocked = true;
        }

        /// <summary>
        /// Unlock the signature.
        /// </summary>
        internal void Unlock()
        {
            IsLocked = false;
        }

        #endregion

        #region ISerializable region

        /// <inheritdoc />
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(USERNAME, UserName);
            info.AddValue(FIRSTNAME, FirstName);
            info.AddValue(LASTNAME, LastName);
            // Persisted even though the property is private, so it survives a round trip.
            info.AddValue(USERID, UserID);
            info.AddValue(COMMENT, Comment);
            info.AddValue(SIGNTIME, SignTime.ToUniversalTime());
            info.AddValue(ISLOCKED, IsLocked);
            info.AddValue(CHANGESACCEPTED, ChangesAccepted);
        }

        #endregion

        #region Serialization Helper Functions

        /// <summary>
        /// Serialize this <see cref="Signature" /> to a byte[].
        /// </summary>
        /// <returns>A serialized byte[] of the current <see cref="Signature" /> object.</returns>
        public byte[] Serialize()
        {
            return SerializerHelper.SerializeToDB(this);
        }

        /// <summary>
        /// Deserialize a byte[] representing a serialized object to a <see cref="Signature" /> object.
        /// </summary>
        /// <param name="datas">Data to deserialize to a <see cref="Signature" /> object.</param>
        /// <returns>A <see cref="Signature" /> representing the byte[] given as a parameter. <see langword="null" /> if byte[] = <see langword="null" />!</returns>
        public static Signature Deserialize(byte[] datas)
        {
            // Null in gives null out, matching Serialize(Signature) for empty database values.
            if (datas == null) return null;
            // Bytes that hold a different type produce null rather than an exception.
            return SerializerHelper.DeserializeFromDB(datas) as Signature;
        }

        /// <summary>
        /// Serialize a given <see cref="Signature"/> to a byte[]. Will check if the given <see cref="Signature"/> is <see langword="null"/>.
        /// </summary>
        /// <param name="toSerialize"><see cref="Signature"/> to serialize to a byte[].</param>
        /// <returns>A serialized byte[] of the given <see cref="Signature"/>. Returns <see langword="null"/> if the given <see cref="Signature"/> = <see langword="null"/>.</returns>
        public static byte[] Serialize(Signature toSerialize)
        {
            // Null gives null, so a missing signature can be stored as an empty value.
            if (toSerialize == null) return null;
            return toSerialize.Serialize();
        }

        #endregion

        #region Miscellaneous

        /// <summary>
        /// Equivalent to <see cref="FullName"/>.
        /// </summary>
        /// <returns>Firstname + ' ' + Lastname.</returns>
        public override string ToString()
        {
            // Produces the same text as FullName, so keep the two in step.
            return FirstName + " " + LastName;
        }

        #endregion
    }
}
