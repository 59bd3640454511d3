/*
 * Defines a user entity for an Entity Framework ObjectContext model: an Int64 key, an Int64 group
 * id, credential hash and salt strings, name and email, two Int64 values, an active flag and a
 * login-attempt count. Each scalar setter wraps its field write between ReportPropertyChanging and
 * ReportPropertyChanged, so the change tracking inherited from EntityObject sees every assignment.
 * The string setters also reject null through SetValidValue. CreateUser builds an instance by
 * running those setters in turn. The related Group is not held in a field; both navigation
 * properties reach it through the entity's RelationshipManager under the relationship name
 * SecureModel.FK_User_0.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LORRIRIA.Security
{
    /// <summary>
    /// Maps the class to the entity type User in the SecureModel namespace; IsReference=true makes
    /// the DataContractSerializer write object identifiers, so an instance reached more than once
    /// in a graph is serialized once and referred to afterwards.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SecureModel", Name="User")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class User : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new User object.
        /// </summary>
        /// <param name="userID">Initial value of the UserID property.</param>
        /// <param name="groupID">Initial value of the GroupID property.</param>
        /// <param name="username">Initial value of the Username property.</param>
        /// <param name="passwordHash">Initial value of the PasswordHash property.</param>
        /// <param name="passwordSalt">Initial value of the PasswordSalt property.</param>
        /// <param name="firstName">Initial value of the FirstName property.</param>
        /// <param name="lastName">Initial value of the LastName property.</param>
        /// <param name="email">Initial value of the Email property.</param>
        /// <param name="passwordLastChanged">Initial value of the PasswordLastChanged property.</param>
        /// <param name="lastLockoutDate">Initial value of the LastLockoutDate property.</param>
        /// <param name="isActive">Initial value of the IsActive property.</param>
        /// <param name="loginAttempts">Initial value of the LoginAttempts property.</param>
        public static User CreateUser(global::System.Int64 userID, global::System.Int64 groupID, global::System.String username, global::System.String passwordHash, global::System.String passwordSalt, global::System.String firstName, global::System.String lastName, global::System.String email, global::System.Int64 passwordLastChanged, global::System.Int64 lastLockoutDate, global::System.Boolean isActive, global::System.Int64 loginAttempts)
        {
            // Every value passes through its public setter, so a null username, hash, salt, first
            // name, last name or email throws here, before any object is returned; the result is
            // not attached to any context.
            User user = new User();
            user.UserID = userID;
            user.GroupID = groupID;
            user.Username = username;
            user.PasswordHash = passwordHash;
            user.PasswordSalt = passwordSalt;
            user.FirstName = firstName;
            user.LastName = lastName;
            user.Email = email;
            user.PasswordLastChanged = passwordLastChanged;
            user.LastLockoutDate = lastLockoutDate;
            user.IsActive = isActive;
            user.LoginAttempts = loginAttempts;
            return user;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// EntityKeyProperty=true makes UserID the entity key, which the object state manager uses
        /// to identify tracked instances.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 UserID
        {
            get
            {
                return _UserID;
            }
            set
            {
                // Only this setter skips the change reports when the value is unchanged, so
                // assigning the same key again to an attached entity is not treated as a key
                // modification, which the state manager does not allow on tracked entities.
                if (_UserID != value)
                {
                    ReportPropertyChanging("UserID");
                    _UserID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("UserID");
                }
            }
        }
        private global::System.Int64 _UserID;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 GroupID
        {
            get
            {
                return _GroupID;
            }
            set
            {
                // ReportPropertyChanging has to come before the write so the original value can be
                // captured, and ReportPropertyChanged after it marks the property modified; here
                // both fire even when the new value equals the old one.
                ReportPropertyChanging("GroupID");
                _GroupID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("GroupID");
            }
        }
        private global::System.Int64 _GroupID;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Username
        {
            get
            {
                return _Username;
            }
            set
            {
                ReportPropertyChanging("Username");
                // The false argument declares the string non-nullable: a null value makes
                // SetValidValue throw a ConstraintException, leaving the field unchanged although
                // the changing report has already been raised.
                _Username = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Username");
            }
        }
        private global::System.String _Username;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String PasswordHash
        {
            get
            {
                return _PasswordHash;
            }
            set
            {
                ReportPropertyChanging("PasswordHash");
                // The value is stored exactly as given; this setter does no hashing or comparison
                // of its own.
                _PasswordHash = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("PasswordHash");
            }
        }
        private global::System.String _PasswordHash;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String PasswordSalt
        {
            get
            {
                return _PasswordSalt;
            }
            set
            {
                ReportPropertyChanging("PasswordSalt");
                // Same null rule as Username; the salt is kept as a separate string column beside
                // the hash.
                _PasswordSalt = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("PasswordSalt");
            }
        }
        private global::System.String _PasswordSalt;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                ReportPropertyChanging("FirstName");
                _FirstName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("FirstName");
            }
        }
        private global::System.String _FirstName;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                ReportPropertyChanging("LastName");
                _LastName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("LastName");
            }
        }
        private global::System.String _LastName;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Email
        {
            get
            {
                return _Email;
            }
            set
            {
                ReportPropertyChanging("Email");
                _Email = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Email");
            }
        }
        private global::System.String _Email;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 PasswordLastChanged
        {
            get
            {
                return _PasswordLastChanged;
            }
            set
            {
                ReportPropertyChanging("PasswordLastChanged");
                // Stored as a raw Int64 with no conversion or validation; whatever unit it carries
                // is decided by the code that writes it.
                _PasswordLastChanged = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("PasswordLastChanged");
            }
        }
        private global::System.Int64 _PasswordLastChanged;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 LastLockoutDate
        {
            get
            {
                return _LastLockoutDate;
            }
            set
            {
                ReportPropertyChanging("LastLockoutDate");
                // Same pattern as PasswordLastChanged: any Int64 is accepted unchanged.
                _LastLockoutDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("LastLockoutDate");
            }
        }
        private global::System.Int64 _LastLockoutDate;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean IsActive
        {
            get
            {
                return _IsActive;
            }
            set
            {
                ReportPropertyChanging("IsActive");
                _IsActive = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsActive");
            }
        }
        private global::System.Boolean _IsActive;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 LoginAttempts
        {
            get
            {
                return _LoginAttempts;
            }
            set
            {
                ReportPropertyChanging("LoginAttempts");
                // No range check applies, so any Int64, including a negative one, is accepted;
                // incrementing or resetting the count is left to callers.
                _LoginAttempts = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("LoginAttempts");
            }
        }
        private global::System.Int64 _LoginAttempts;

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// XmlIgnore and SoapIgnore leave the related group out of XML and SOAP serialization,
        /// while DataMember still includes it in data-contract serialization, where IsReference on
        /// the class lets a repeated instance be written once.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("SecureModel", "FK_User_0", "Group")]
        public Group Group
        {
            get
            {
                // Reads the Value of the same EntityReference that GroupReference returns, so
                // setting Group and assigning GroupReference.Value change one shared relationship
                // end; a null result means no related Group is currently held in that reference.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Group>("SecureModel.FK_User_0", "Group").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Group>("SecureModel.FK_User_0", "Group").Value = value;
            }
        }

        /// <summary>
        /// Returns the reference object itself, giving callers members such as Load, IsLoaded and
        /// EntityKey for the group; Browsable(false) hides it from designers.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Group> GroupReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Group>("SecureModel.FK_User_0", "Group");
            }
            set
            {
                // A null assignment is ignored and the existing reference stays in place; a
                // non-null one goes to InitializeRelatedReference, which attaches an existing
                // EntityReference, such as one rebuilt by deserialization, to this entity.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Group>("SecureModel.FK_User_0", "Group", value);
                }
            }
        }

        #endregion

    }
}
