/*
 * Maps the Directory entity of the MTDBModel model onto an abstract Entity Framework object, with
 * RPTDirectory and DSDirectory as its concrete forms. Directories are linked into a tree through
 * the self-referencing FK_Directory_0 association. Each scalar setter runs the same sequence: a
 * partial Changing hook, a change report, the validated write, a Changed report and a partial
 * Changed hook. The navigation properties keep no fields of their own. They read and write through
 * the RelationshipManager, so Parent, ParentReference and Children share the state held there.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LORRIRIA.Database
{
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Directory")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [KnownType(typeof(RPTDirectory))]
    [KnownType(typeof(DSDirectory))]
    public abstract partial class Directory : EntityObject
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
                // Only the key setter skips equal values, so assigning the current ID raises no
                // notifications and runs neither hook; the other setters report a change even when
                // the value is unchanged.
                if (_DirectoryID != value)
                {
                    OnDirectoryIDChanging(value);
                    // The changing report must come before the write so the change tracker can
                    // capture the old value before it is overwritten; the changed report after the
                    // write completes the pair.
                    ReportPropertyChanging("DirectoryID");
                    _DirectoryID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("DirectoryID");
                    OnDirectoryIDChanged();
                }
            }
        }
        private long _DirectoryID;
        /// <summary>
        /// A partial method with no implementing part is removed by the compiler together with its
        /// calls, so these hooks cost nothing unless another part of the class defines them.
        /// </summary>
        partial void OnDirectoryIDChanging(long value);
        partial void OnDirectoryIDChanged();
    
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
                // ParentID is a plain scalar kept apart from the Parent navigation below; this
                // setter makes no RelationshipManager call of its own.
                OnParentIDChanging(value);
                ReportPropertyChanging("ParentID");
                _ParentID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ParentID");
                OnParentIDChanged();
            }
        }
        private long _ParentID;
        partial void OnParentIDChanging(long value);
        partial void OnParentIDChanged();
    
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
                OnNameChanging(value);
                ReportPropertyChanging("Name");
                // The false argument marks the string as non-nullable, so assigning null throws a
                // ConstraintException before the field changes, and neither the Changed report nor
                // the hook is reached.
                _Name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Name");
                OnNameChanged();
            }
        }
        private string _Name;
        partial void OnNameChanging(string value);
        partial void OnNameChanged();
    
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
                OnSpecialFolderChanging(value);
                ReportPropertyChanging("SpecialFolder");
                _SpecialFolder = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("SpecialFolder");
                OnSpecialFolderChanged();
            }
        }
        private long _SpecialFolder;
        partial void OnSpecialFolderChanging(long value);
        partial void OnSpecialFolderChanged();
    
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
                OnIsReadOnlyChanging(value);
                ReportPropertyChanging("IsReadOnly");
                _IsReadOnly = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsReadOnly");
                OnIsReadOnlyChanged();
            }
        }
        private bool _IsReadOnly;
        partial void OnIsReadOnlyChanging(bool value);
        partial void OnIsReadOnlyChanged();

        #endregion

        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Directory_0", "Directory1")]
        public EntityCollection<Directory> Children
        {
            get
            {
                // The collection is fetched from the RelationshipManager on every access rather
                // than cached; Directory1 is the child end of FK_Directory_0, so it holds the
                // directories whose Parent is this one.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Directory>("MTDBModel.FK_Directory_0", "Directory1");
            }
            set
            {
                // A null assignment is ignored and leaves the current collection in place; a
                // non-null collection is handed to the RelationshipManager to become this entity's
                // children.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Directory>("MTDBModel.FK_Directory_0", "Directory1", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Directory_0", "Directory")]
        public Directory Parent
        {
            get
            {
                // Returns the Value of the parent reference, which is null when no parent is
                // attached or loaded; the setter writes that same reference, so Parent and
                // ParentReference always agree.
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
                // Exposes the EntityReference itself, for callers that need more than the value,
                // such as loading the parent explicitly or checking IsLoaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Directory>("MTDBModel.FK_Directory_0", "Directory");
            }
            set
            {
                // As with Children, null is ignored, and a non-null reference replaces the one the
                // RelationshipManager tracks for the Directory role.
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
