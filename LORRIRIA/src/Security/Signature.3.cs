using LORRIRIA.Common.LocalizeExtension.LocExtension;
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA.Security
{
    /// <summary>
    /// ISerializable makes the binary formatter use GetObjectData and the private
    /// (SerializationInfo, StreamingContext) constructor, so both must keep using the same key
    /// names.
    /// </summary>
    [Serializable]
    public class Signature : ISerializable
    {
        /// <summary>
        /// The first/given name of the user who made the signature.
        /// </summary>
        public string FirstName { get; private set; }

        /// <summary>
        /// The last/family name of the user who made the signature.
        /// </summary>
        public string LastName { get; private set; }

        /// <summary>
        /// A comment that further details the nature of the signature.
        /// </summary>
        public string Comment { get; private set; }

        /// <summary>
        /// These strings are the field names in the persisted bytes. Renaming one leaves that field
        /// unread in data already stored.
        /// </summary>
        private const string USERNAME = "UserName";
        private const string FIRSTNAME = "FirstName";
        private const string LASTNAME = "LastName";
        private const string COMMENT = "Comment";
        private const string USERID = "UserID";
        private const string SIGNTIME = "SignTime";
        private const string ISLOCKED = "IsLocked";
        private const string CHANGESACCEPTED = "ChangesAccepted";
        
        /// <summary>
        /// The username of the user who made the signature.
        /// </summary>
        public string UserName
        {
            get { return mDatas_UserName; }
            private set { mDatas_UserName = value; }
        }
        private string mDatas_UserName;

        /// <summary>
        /// This is private, yet it is still written to and read from the stored bytes.
        /// </summary>
        private long UserID
        {
            get { return mDatas_UserID; }
            set { mDatas_UserID = value; }
        }
        private long mDatas_UserID;

        /// <summary>
        /// The instance when the signature was made.
        /// </summary>
        public DateTime SignTime
        {
            get { return mDatas_SignTime; }
            private set { mDatas_SignTime = value; }
        }
        private DateTime mDatas_SignTime;

        /// <summary>
        /// The user's first and last name, concatenated with a space in between.
        /// </summary>
        public string FullName { get {
                return string.Format(LORRIRIA.Security.databinding.signature.A(119129), FirstName, LastName);
            } }

        /// <summary>
        /// A <see cref="Boolean"/> that determines if the entity to which this signature
        /// is attached is locked or not. 
        /// </summary>
        /// <remarks>To disable locking, simple ignore this property.</remarks>
        public bool IsLocked
        {
            get { return mDatas_IsLocked; }
            private set { mDatas_IsLocked = value; }
        }
        private bool mDatas_IsLocked;

        public bool ChangesAccepted
        {
            get { return mDatas_ChangesAccepted; }
            private set { mDatas_ChangesAccepted = value; }
        }
        private bool mDatas_ChangesAccepted;

        /// <summary>
        /// Marks the signature as locked.
        /// </summary>
        internal void Lock()
        {
            IsLocked = true;
        }

        /// <summary>
        /// Marks the signature as unlocked.
        /// </summary>
        internal void Unlock()
        {
            IsLocked = false;
        }

        /// <summary>
        /// Constructs a new signature for the specified user.
        /// </summary>
        /// <param name="user">The <see cref="User"/> who made the signature.</param>
        /// <param name="comment">A signature comment.</param>
        public Signature(User user, bool accepted, string comment, DateTime signTime)
        {
            // The user's values are copied when the signature is made, so later edits to the User
            // object do not change it. A null user throws here.
            this.UserName = user.Username;
            this.FirstName = user.FirstName;
            this.LastName = user.LastName;
            this.UserID = user.UserID;
            this.Comment = comment;

            this.SignTime = signTime;
            // A new signature always starts unlocked. Only Lock and Unlock change this afterwards.
            this.IsLocked = false;

            ChangesAccepted = accepted;
        }
        /// <summary>
        /// Creates a new <see cref="Signature"/> with persisted data (used only for deserialization).
        /// </summary>
        private Signature(SerializationInfo info, StreamingContext context)
        {
            // Fields are matched by name, not position. A missing entry keeps its default: null
            // strings, 0 id, false flags, DateTime.MinValue. Unknown entries are ignored.
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case USERNAME:
                        this.UserName = info.GetString(USERNAME);
                        break;
                    case FIRSTNAME:
                        this.FirstName = info.GetString(FIRSTNAME);
                        break;
                    case LASTNAME:
                        this.LastName = info.GetString(LASTNAME);
                        break;
                    case USERID:
                        this.UserID = info.GetInt64(USERID);
                        break;
                    case COMMENT:
                        this.Comment = info.GetString(COMMENT);
                        break;
                    case SIGNTIME:
                        this.SignTime = info.GetDateTime(SIGNTIME).ToLocalTime(); // Must be converted to local time from UTC, which was used to serialize.
                        break;
                    case ISLOCKED:
                        this.IsLocked = info.GetBoolean(ISLOCKED);
                        break;
                    case CHANGESACCEPTED:
                        this.ChangesAccepted = info.GetBoolean(CHANGESACCEPTED);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Serializes object data into the provided stream.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data. </param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination. </param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(USERNAME, this.UserName);
            info.AddValue(FIRSTNAME, this.FirstName);
            info.AddValue(LASTNAME, this.LastName);
            info.AddValue(USERID, this.UserID);
            info.AddValue(COMMENT, this.Comment);
            // Stored as UTC, and the constructor converts back to local time on read. A SignTime
            // of Kind Unspecified is treated as local here, so it is shifted like a local time.
            info.AddValue(SIGNTIME, this.SignTime.ToUniversalTime());
            info.AddValue(ISLOCKED, this.IsLocked);
            info.AddValue(CHANGESACCEPTED, this.ChangesAccepted);
        }
        public byte[] Serialize()
        {
            return SerializerHelper.SerializeToDB(this as object);
        }

        public static Signature Deserialize(byte[] datas)
        {
            // Null bytes give a null signature instead of an exception.
            if (datas == null)
                return null;
            // The 'as' cast also gives null when the bytes hold an object of another type.
            return SerializerHelper.DeserializeFromDB(datas) as Signature;

        }

        public static byte[] Serialize(Signature toSerialize)
        {
            // Null in gives null out, so a missing signature can be stored as null bytes.
            if (toSerialize == null)
                return null;
            return toSerialize.Serialize();
        }



        /// <summary>
        /// Returns a string containing the signee's first and last names.
        /// </summary>
        public override string ToString()
        {
            return FirstName + " " + LastName;
        }
    }
}
