/*
 * Entity Framework entity for a group in the SecureModel model. It has a 64-bit GroupID key, a
 * required Name, a 64-bit PermissionFlags value and the Users linked through the FK_User_0
 * relationship. Every scalar setter wraps the store in ReportPropertyChanging and
 * ReportPropertyChanged calls, which lets the object context track the edit. Each setter also
 * calls a pair of partial hooks that another part of the partial class can implement to validate
 * or react. Only the GroupID setter skips all of this when the new value equals the current one.
 */
namespace LORRIRIA.Security
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SecureModel", Name="Group")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Group : EntityObject
    {
        /// <summary>
        /// Create a new Group object.
        /// </summary>
        /// <param name="groupID">Initial value of the GroupID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="permissionFlags">Initial value of the PermissionFlags property.</param>
        public static Group CreateGroup(global::System.Int64 groupID, global::System.String name, global::System.Int64 permissionFlags)
        {
            // The factory sets the three non-nullable scalar properties and leaves Users
            // untouched. Each assignment runs the full setter, hooks and notifications included.
            Group group = new Group();
            group.GroupID = groupID;
            group.Name = name;
            group.PermissionFlags = permissionFlags;
            return group;
        }

        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 GroupID
        {
            get
            {
                return _GroupID;
            }
            set
            {
                // Because this guard exists, assigning the same key again raises no notifications.
                // The Name and PermissionFlags setters do not have this check and report a change
                // every time.
                if (_GroupID != value)
                {
                    // The Changing hook runs before the context is told of the change and receives
                    // the incoming value. The Changed hook runs after the new value is stored.
                    this.OnGroupIDChanging(value);
                    this.ReportPropertyChanging("GroupID");
                    _GroupID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("GroupID");
                    this.OnGroupIDChanged();
                }
            }
        }
        private global::System.Int64 _GroupID;
        /// <summary>
        /// When no other part of the partial class implements these hooks, the calls to them do
        /// nothing.
        /// </summary>
        partial void OnGroupIDChanging(global::System.Int64 value);
        partial void OnGroupIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // There is no equality check here, so assigning the current name still raises both
                // hooks and both change notifications.
                this.OnNameChanging(value);
                this.ReportPropertyChanging("Name");
                // The false argument marks the value as non-nullable, so assigning null throws
                // instead of storing it.
                _Name = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Name");
                this.OnNameChanged();
            }
        }
        private global::System.String _Name;
        partial void OnNameChanging(global::System.String value);
        partial void OnNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 PermissionFlags
        {
            get
            {
                return _PermissionFlags;
            }
            set
            {
                // As with Name, every assignment is reported as a change, even when the value is
                // unchanged.
                this.OnPermissionFlagsChanging(value);
                this.ReportPropertyChanging("PermissionFlags");
                _PermissionFlags = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("PermissionFlags");
                this.OnPermissionFlagsChanged();
            }
        }
        private global::System.Int64 _PermissionFlags;
        partial void OnPermissionFlagsChanging(global::System.Int64 value);
        partial void OnPermissionFlagsChanged();
        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("SecureModel", "FK_User_0", "User")]
        public EntityCollection<User> Users
        {
            get
            {
                // The related users are looked up through the relationship manager by relationship
                // name and the "User" role. The collection is not held in a field of this class.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<User>("SecureModel.FK_User_0", "User");
            }
            set
            {
                // Assigning null is ignored. A non-null collection is handed to the relationship
                // manager to become this group's related collection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<User>("SecureModel.FK_User_0", "User", value);
                }
            }
        }

        #endregion

    }
}
