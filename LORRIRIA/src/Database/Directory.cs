/*
 * Defines the abstract entity behind a tree of directories, with DSDirectory and RPTDirectory
 * registered as its known subtypes for data-contract serialization. Each scalar property wraps a
 * private field and brackets every assignment with ReportPropertyChanging and
 * ReportPropertyChanged, so an Entity Framework object context can track the edit. Parent and
 * Children are both ends of the self-referencing relationship FK_Directory_0, resolved through the
 * entity's RelationshipManager rather than stored in fields. IsReference=true on the data contract
 * lets the cyclic parent/child graph serialize without endless recursion.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LORRIRIA.Database
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [DataContractAttribute(IsReference=true)]
    [KnownTypeAttribute(typeof(DSDirectory))]
    [KnownTypeAttribute(typeof(RPTDirectory))]
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Directory")]
    public abstract class Directory : global::System.Data.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Backing field for the entity key; it is the only property marked EntityKeyProperty=true.
        /// </summary>
        private long _DirectoryID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long DirectoryID
        {
            get
            {
                return _DirectoryID;
            }
            set
            {
                // Unlike the other setters, the key setter does nothing when the value is
                // unchanged, so no change notification fires for a same-value assignment.
                if (_DirectoryID != value)
                {
                    // Changing must be reported before the field is written and Changed after it,
                    // so the change tracker can record the original value.
                    this.ReportPropertyChanging("DirectoryID");
                    // For a non-nullable long, SetValidValue hands back the value as given.
                    _DirectoryID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("DirectoryID");
                }
            }
        }

        private long _ParentID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long ParentID
        {
            get
            {
                return _ParentID;
            }
            set
            {
                // There is no equality check here, so assigning the current value still raises
                // both notifications.
                this.ReportPropertyChanging("ParentID");
                _ParentID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ParentID");
            }
        }

        private string _Name;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                this.ReportPropertyChanging("Name");
                // The false argument marks the string as non-nullable, so SetValidValue throws on
                // null instead of storing it.
                _Name = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Name");
            }
        }

        private long _SpecialFolder;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long SpecialFolder
        {
            get
            {
                return _SpecialFolder;
            }
            set
            {
                this.ReportPropertyChanging("SpecialFolder");
                // Stored as a plain long; this class gives no meaning to particular values.
                _SpecialFolder = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("SpecialFolder");
            }
        }

        private bool _IsReadOnly;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool IsReadOnly
        {
            get
            {
                return _IsReadOnly;
            }
            set
            {
                this.ReportPropertyChanging("IsReadOnly");
                // Only the flag is stored here; nothing in this class checks it before the other
                // setters change values.
                _IsReadOnly = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsReadOnly");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Directory_0", "Directory1")]
        public global::System.Data.Objects.DataClasses.EntityCollection<Directory> Children
        {
            get
            {
                // Returns the related collection for the "Directory1" role, which is the child end
                // of FK_Directory_0.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Directory>("MTDBModel.FK_Directory_0", "Directory1");
            }
            set
            {
                // A null assignment is ignored, leaving the existing related collection in place.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Directory>("MTDBModel.FK_Directory_0", "Directory1", value);
                }
            }
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Directory_0", "Directory")]
        public Directory Parent
        {
            get
            {
                // Value is the related parent entity, or null when there is none or it has not
                // been loaded.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Directory>("MTDBModel.FK_Directory_0", "Directory").Value;
            }
            // Assigning Value through the reference changes this directory's parent relationship
            // in the RelationshipManager.
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Directory>("MTDBModel.FK_Directory_0", "Directory").Value = value;
            }
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Directory> ParentReference
        {
            get
            {
                // Exposes the EntityReference object itself, for callers that need its members
                // rather than just the related Directory.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Directory>("MTDBModel.FK_Directory_0", "Directory");
            }
            set
            {
                // A null assignment is ignored, leaving the current reference untouched.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Directory>("MTDBModel.FK_Directory_0", "Directory", value);
                }
            }
        }
    }
}
