/*
 * Defines an abstract Entity Framework entity in the MTDBModel model for a tree of directories:
 * scalar columns plus a self-referencing parent and child link. Each scalar setter wraps its field
 * write in ReportPropertyChanging and ReportPropertyChanged, so the owning ObjectContext's change
 * tracker records the edit and writes it out on SaveChanges. The navigation properties keep no
 * fields of their own. Children, Parent and ParentReference all go through the entity's
 * RelationshipManager on the FK_Directory_0 association, so they are views of one tracked
 * relationship. DataContract serialization keeps object references and knows the DSDirectory and
 * RPTDirectory subtypes, so a mixed tree can round-trip.
 */
namespace LORRIRIA.Database
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System.Data.Objects.DataClasses;
    using System.ComponentModel;
    
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Directory")]
    [Serializable()]
    [DataContract(IsReference=true)]
    [KnownType(typeof(DSDirectory))]
    [KnownType(typeof(RPTDirectory))]
    public abstract class Directory : EntityObject
    {
        #region Primitive Properties
    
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
                // Only the key setter checks for an unchanged value, so assigning the current ID
                // again sends no change notification for the entity key.
                if (_DirectoryID != value)
                {
                    this.ReportPropertyChanging("DirectoryID");
                    _DirectoryID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("DirectoryID");
                }
            }
        }
        /// <summary>
        /// Backing store for the entity key. It is written only through the DirectoryID setter, so
        /// the tracker sees every change to it.
        /// </summary>
        private long _DirectoryID;
    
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
                // Unlike the key, this setter reports a change even when the same value is
                // assigned again.
                this.ReportPropertyChanging("ParentID");
                _ParentID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ParentID");
            }
        }
        private long _ParentID;
    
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
                // The false argument marks Name as non-nullable, so SetValidValue throws on null
                // instead of storing it.
                _Name = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Name");
            }
        }
        private string _Name;
    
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
                _SpecialFolder = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("SpecialFolder");
            }
        }
        private long _SpecialFolder;
    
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
                _IsReadOnly = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsReadOnly");
            }
        }
        private bool _IsReadOnly;

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Directory_0", "Directory1")]
        public EntityCollection<Directory> Children
        {
            get
            {
                // Returns the live tracked collection for the Directory1 end. If a node with two
                // children has a third added here, the association gains a row and the third
                // node's Parent becomes this node.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Directory>("MTDBModel.FK_Directory_0", "Directory1");
            }
            set
            {
                // Assigning null is ignored, and the existing children stay as they are. A
                // non-null collection is attached as the relationship's collection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Directory>("MTDBModel.FK_Directory_0", "Directory1", value);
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
                // Gives the related parent, or null when none is related or loaded. Assigning
                // through the setter below uses the same reference, so setting A.Parent to B also
                // makes A appear in B.Children.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Directory>("MTDBModel.FK_Directory_0", "Directory").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Directory>("MTDBModel.FK_Directory_0", "Directory").Value = value;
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
                // Exposes the reference object itself, so callers can use its Load method or
                // EntityKey to reach the parent without reading Parent.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Directory>("MTDBModel.FK_Directory_0", "Directory");
            }
            set
            {
                // As with Children, assigning null leaves the current reference in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Directory>("MTDBModel.FK_Directory_0", "Directory", value);
                }
            }
        }

        #endregion

    }

    #endregion

    
}
