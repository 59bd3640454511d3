/*
 * Records a user's sign-off on a set of changes: who signed, whether they accepted, a comment,
 * when it was signed and a lock flag. Values are set once, by a constructor or by deserialization,
 * and afterwards only Lock and Unlock change state. Custom ISerializable support stores each field
 * under a string key, writing the sign time as UTC and turning it back into local time on reading.
 * Static and instance helpers turn a signature into bytes and back through SerializerHelper,
 * mapping null to null.
 */
using System;
using System.Text;

namespace LORRIRIA.Security
{
    [Serializable]
    public class Signature : System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// Keys for each field in SerializationInfo; bytes written under an old key will not match
        /// the switch when read, so that field stays at its default.
        /// </summary>
        const string USERNAME   = "UserName";
        const string FIRSTNAME  = "FirstName";
        const string LASTNAME   = "LastName";
        const string COMMENT    = "Comment";
        const string USERID     = "UserID";
        const string SIGNTIME   = "SignTime";
        const string ISLOCKED   = "IsLocked";
        const string CHANGESACCEPTED = "ChangesAccepted";

        string username;
        string firstName;
        string lastName;
        string comment;
        long   userID;
        DateTime signTime;
        bool   isLocked;
        bool   changesAccepted;

        /// <summary>
        /// Copies the user's name and id into the signature's own fields and keeps no User
        /// reference; a new signature always starts unlocked.
        /// </summary>
        public Signature(User user, bool accepted, string comment, DateTime signTime)
        {
            UserName   = user.Username;
            FirstName  = user.FirstName;
            LastName   = user.LastName;
            UserID     = user.UserID;
            Comment    = comment;
            SignTime   = signTime;
            IsLocked   = false;
            ChangesAccepted = accepted;
        }

        /// <summary>
        /// A signature by the logged-in user, made now.
        /// </summary>
        public Signature(bool accepted, string comment)
            : this(Secure.CurrentUser, accepted, comment, DateTime.Now)
        {
        }

        //Used for deserialization from the DB
        private Signature(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Walks only the entries actually present instead of asking for each key, so a missing
            // key leaves its field at the default rather than throwing, and unknown names fall to
            // the empty default case.
            foreach (System.Runtime.Serialization.SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case USERNAME:
                        UserName = info.GetString(USERNAME);
                        break;
                    case FIRSTNAME:
                        FirstName = info.GetString(FIRSTNAME);
                        break;
                    case LASTNAME:
                        LastName = info.GetString(LASTNAME);
                        break;
                    case USERID:
                        UserID = info.GetInt64(USERID);
                        break;
                    case COMMENT:
                        Comment = info.GetString(COMMENT);
                        break;
                    case SIGNTIME:
                        // GetObjectData writes this value as UTC, so it is converted back to local
                        // time here to match what the constructors set.
                        SignTime = info.GetDateTime(SIGNTIME).ToLocalTime();
                        break;
                    case ISLOCKED:
                        IsLocked = info.GetBoolean(ISLOCKED);
                        break;
                    case CHANGESACCEPTED:
                        ChangesAccepted = info.GetBoolean(CHANGESACCEPTED);
                        break;
                    default:
                        break;
                }
            }
        }

        public string UserName
        {
            get { return username;  }
            private set { username = value; }
        }

        public string FirstName
        {
            get { return firstName; }
            private set { firstName = value; }
        }

        public string LastName
        {
            get { return lastName; }
            private set { lastName = value; }
        }

        public string Comment
        {
            get { return comment;  }
            private set { comment = value; }
        }

        /// <summary>
        /// Private, so the user id is kept only to round-trip through serialization and is never
        /// exposed to callers.
        /// </summary>
        private long UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        public System.DateTime SignTime
        {
            get { return signTime; }
            private set { signTime = value; }
        }

        /// <summary>
        /// Same text as ToString, for example "Ann Lee"; a null part just leaves that side blank.
        /// </summary>
        public string FullName
        {
            get { return string.Format("{0} {1}", FirstName, LastName); }
        }

        public bool IsLocked
        {
            get { return isLocked; }
            private set { isLocked = value; }
        }

        public bool ChangesAccepted
        {
            get { return changesAccepted; }
            private set { changesAccepted = value; }
        }

        /// <summary>
        /// The only way to change a signature after it is built; internal, so only this assembly
        /// can lock or unlock it.
        /// </summary>
        internal void Lock()
        {
            IsLocked = true;
        }

        internal void Unlock()
        {
            IsLocked = false;
        }

        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue(USERNAME, UserName);
            info.AddValue(FIRSTNAME, FirstName);
            info.AddValue(LASTNAME, LastName);
            info.AddValue(USERID, UserID);
            info.AddValue(COMMENT, Comment);
            // Stored as UTC so the saved value does not depend on the writing machine's time zone.
            info.AddValue(SIGNTIME, SignTime.ToUniversalTime());
            info.AddValue(ISLOCKED, IsLocked);
            info.AddValue(CHANGESACCEPTED, ChangesAccepted);
        }

        public byte[] Serialize()
        {
            return Helper_Classes.SerializerHelper.SerializeToDB(this);
        }

        public static Signature Deserialize(byte [] datas)
        {
            // Null bytes give a null signature; the as cast also gives null when the bytes hold
            // some other type.
            if (datas == null)
                return null;

            return Helper_Classes.SerializerHelper.DeserializeFromDB(datas) as Signature;
        }

        /// <summary>
        /// Static form that lets callers serialize a possibly null signature without checking it
        /// first.
        /// </summary>
        public static byte[] Serialize(Signature toSerialize)
        {
            if (toSerialize == null)
                return null;

            return toSerialize.Serialize();
        }

        public override string ToString()
        {
            return FirstName + " " + LastName;
        }
    }
}
