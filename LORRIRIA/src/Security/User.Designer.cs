using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LORRIRIA.Security
{
	[EdmEntityTypeAttribute(NamespaceName="SecureModel", Name="User")]
	[DataContract(IsReference=true)]
	[Serializable()]
	public class User : EntityObject
	{
		#region Factory Method
	    /// <summary>
	    /// Create a new User object.
	    /// </summary>
	    /// <param name="userID">Initial value of UserID.</param>
	    /// <param name="groupID">Initial value of GroupID.</param>
	    /// <param name="username">Initial value of Username.</param>
	    /// <param name="passwordHash">Initial value of PasswordHash.</param>
	    /// <param name="passwordSalt">Initial value of PasswordSalt.</param>
	    /// <param name="firstName">Initial value of FirstName.</param>
	    /// <param name="lastName">Initial value of LastName.</param>
	    /// <param name="email">Initial value of Email.</param>
	    /// <param name="passwordLastChanged">Initial value of PasswordLastChanged.</param>
	    /// <param name="lastLockoutDate">Initial value of LastLockoutDate.</param>
	    /// <param name="isActive">Initial value of IsActive.</param>
	    /// <param name="loginAttempts">Initial value of LoginAttempts.</param>
	    public static User CreateUser(global::System.Int64 userID, global::System.Int64 groupID, global::System.String username, global::System.String passwordHash, global::System.String passwordSalt, global::System.String firstName, global::System.String lastName, global::System.String email, global::System.Int64 passwordLastChanged, global::System.Int64 lastLockoutDate, global::System.Boolean isActive, global::System.Int64 loginAttempts)
	    {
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
		
		[EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[DataMember()]
		public global::System.Int64 UserID
		{
			get
			{
				return _UserID;
			}
			set
			{
				if (_UserID != value)
				{
					this.ReportPropertyChanging("UserID");
					_UserID = StructuralObject.SetValidValue(value);
					this.ReportPropertyChanged("UserID");
				}
			}
		}
		private global::System.Int64 _UserID;

		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.Int64 GroupID
		{
			get
			{
				return _GroupID;
			}
			set
			{
				this.ReportPropertyChanging("GroupID");
				_GroupID = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("GroupID");
			}
		}
		private global::System.Int64 _GroupID;

		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.String Username
		{
			get
			{
				return _Username;
			}
			set
			{
				this.ReportPropertyChanging("Username");
				_Username = StructuralObject.SetValidValue(value, false);
				this.ReportPropertyChanged("Username");
			}
		}
		private global::System.String _Username;

		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.String PasswordHash
		{
			get
			{
				return _PasswordHash;
			}
			set
			{
				this.ReportPropertyChanging("PasswordHash");
				_PasswordHash = StructuralObject.SetValidValue(value, false);
				this.ReportPropertyChanged("PasswordHash");
			}
		}
		private global::System.String _PasswordHash;

		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.String PasswordSalt
		{
			get
			{
				return _PasswordSalt;
			}
			set
			{
				this.ReportPropertyChanging("PasswordSalt");
				_PasswordSalt = StructuralObject.SetValidValue(value, false);
				this.ReportPropertyChanged("PasswordSalt");
			}
		}
		private global::System.String _PasswordSalt;

		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.String FirstName
		{
			get
			{
				return _FirstName;
			}
			set
			{
				this.ReportPropertyChanging("FirstName");
				_FirstName = StructuralObject.SetValidValue(value, false);
				this.ReportPropertyChanged("FirstName");
			}
		}
		private global::System.String _FirstName;

		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.String LastName
		{
			get
			{
				return _LastName;
			}
			set
			{
				this.ReportPropertyChanging("LastName");
				_LastName = StructuralObject.SetValidValue(value, false);
				this.ReportPropertyChanged("LastName");
			}
		}
		private global::System.String _LastName;

		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.String Email
		{
			get
			{
				return _Email;
			}
			set
			{
				this.ReportPropertyChanging("Email");
				_Email = StructuralObject.SetValidValue(value, false);
				this.ReportPropertyChanged("Email");
			}
		}
		private global::System.String _Email;

		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.Int64 PasswordLastChanged
		{
			get
			{
				return _PasswordLastChanged;
			}
			set
			{
				this.ReportPropertyChanging("PasswordLastChanged");
				_PasswordLastChanged = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("PasswordLastChanged");
			}
		}
		private global::System.Int64 _PasswordLastChanged;

		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.Int64 LastLockoutDate
		{
			get
			{
				return _LastLockoutDate;
			}
			set
			{
				this.ReportPropertyChanging("LastLockoutDate");
				_LastLockoutDate = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("LastLockoutDate");
			}
		}
		private global::System.Int64 _LastLockoutDate;

		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.Boolean IsActive
		{
			get
			{
				return _IsActive;
			}
			set
			{
				this.ReportPropertyChanging("IsActive");
				_IsActive = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("IsActive");
			}
		}
		private global::System.Boolean _IsActive;

		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.Int64 LoginAttempts
		{
			get
			{
				return _LoginAttempts;
			}
			set
			{
				this.ReportPropertyChanging("LoginAttempts");
				_LoginAttempts = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("LoginAttempts");
			}
		}
		private global::System.Int64 _LoginAttempts;
		#endregion
		#region Navigation Properties
		
		[XmlIgnore]
		[SoapIgnore]
		[DataMember]
		[EdmRelationshipNavigationPropertyAttribute("SecureModel", "FK_User_0", "Group")]
		public Group Group
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Group>("SecureModel.FK_User_0", "Group").Value;
			}
			set
			{
				((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Group>("SecureModel.FK_User_0", "Group").Value = value;
			}
		}
		[BrowsableAttribute(false)]
		[DataMember()]
		public EntityReference<Group> GroupReference
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Group>("SecureModel.FK_User_0", "Group");
			}
			set
			{
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Group>("SecureModel.FK_User_0", "Group", value);
				}
			}
		}

		#endregion
	}
}
