namespace LORRIRIA.Database {
    using System;
    using System.Data.Objects.DataClasses;
    using System.Data.EntityClient;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    #region Entities
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Report")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Report : EntityObject {
        /// <summary>
        /// Create a new Report object.
        /// </summary>
        /// <param name="reportID">Initial value of the ReportID property.</param>
        /// <param name="collectionID">Initial value of the CollectionID property.</param>
        /// <param name="comment">Initial value of the Comment property.</param>
        /// <param name="created">Initial value of the Created property.</param>
        /// <param name="modified">Initial value of the Modified property.</param>
        /// <param name="createUser">Initial value of the CreateUser property.</param>
        /// <param name="modifiedUser">Initial value of the ModifiedUser property.</param>
        /// <param name="title">Initial value of the Title property.</param>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="type">Initial value of the Type property.</param>
        /// <param name="dataID">Initial value of the DataID property.</param>
        public static Report CreateReport(long reportID, long collectionID, string comment, long created, long modified, string createUser, string modifiedUser, string title, long directoryID, long type, long dataID) {
            // The arguments cover exactly the non-nullable scalars. OldDirectory and Signatures
            // are left null, and no navigation properties are set, so the related Collection,
            // Directory and Data must be resolved separately.
            Report report = new Report();
            report.ReportID = reportID;
            report.CollectionID = collectionID;
            report.Comment = comment;
            report.Created = created;
            report.Modified = modified;
            report.CreateUser = createUser;
            report.ModifiedUser = modifiedUser;
            report.Title = title;
            report.DirectoryID = directoryID;
            report.Type = type;
            report.DataID = dataID;
            return report;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public long ReportID {
            get {
                return this._ReportID;
            }
            set {
                // Only the key setter skips the change notification when the value is unchanged,
                // so assigning the same key to an attached entity stays harmless. Any real change
                // is reported to the change tracker, and Entity Framework does not allow the key
                // of an attached entity to be modified, so a new key should be set before the
                // object is attached or added.
                if (this._ReportID != value) {
                    this.ReportPropertyChanging("ReportID");
                    this._ReportID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ReportID");
                }
            }
        }
        private long _ReportID;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public long CollectionID {
            get {
                return this._CollectionID;
            }
            set {
                // Unlike the key setter, this one has no equality check. The property is reported
                // as changed even when the same value is assigned, so assigning an identical value
                // still marks the entity as modified and puts the column in the next update.
                this.ReportPropertyChanging("CollectionID");
                this._CollectionID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("CollectionID");
            }
        }
        private long _CollectionID;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public string Comment {
            get {
                return this._Comment;
            }
            set {
                this.ReportPropertyChanging("Comment");
                // Passing false declares the column non-nullable, so assigning null throws here
                // instead of failing later when changes are saved. The same rule applies to
                // CreateUser, ModifiedUser and Title.
                this._Comment = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Comment");
            }
        }
        private string _Comment;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public long Created {
            get {
                return this._Created;
            }
            set {
                this.ReportPropertyChanging("Created");
                this._Created = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Created");
            }
        }
        private long _Created;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public long Modified {
            get {
                return this._Modified;
            }
            set {
                this.ReportPropertyChanging("Modified");
                this._Modified = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Modified");
            }
        }
        private long _Modified;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public string CreateUser {
            get {
                return this._CreateUser;
            }
            set {
                this.ReportPropertyChanging("CreateUser");
                this._CreateUser = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("CreateUser");
            }
        }
        private string _CreateUser;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public string ModifiedUser {
            get {
                return this._ModifiedUser;
            }
            set {
                this.ReportPropertyChanging("ModifiedUser");
                this._ModifiedUser = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("ModifiedUser");
            }
        }
        private string _ModifiedUser;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public string Title {
            get {
                return this._Title;
            }
            set {
                this.ReportPropertyChanging("Title");
                this._Title = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Title");
            }
        }
        private string _Title;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public long DirectoryID {
            get {
                return this._DirectoryID;
            }
            set {
                this.ReportPropertyChanging("DirectoryID");
                this._DirectoryID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DirectoryID");
            }
        }
        private long _DirectoryID;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public long Type {
            get {
                return this._Type;
            }
            set {
                this.ReportPropertyChanging("Type");
                this._Type = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Type");
            }
        }
        private long _Type;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string OldDirectory {
            get {
                return this._OldDirectory;
            }
            set {
                this.ReportPropertyChanging("OldDirectory");
                // Passing true allows null, matching IsNullable=true on the attribute.
                // OldDirectory and Signatures are the only optional scalars on Report.
                this._OldDirectory = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("OldDirectory");
            }
        }
        private string _OldDirectory;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Byte[] Signatures {
            get {
                // GetValidValue hands back a copy of the stored array rather than the field
                // itself. Editing the bytes of the returned array therefore changes nothing and is
                // not tracked; a new array has to be assigned through the setter.
                return StructuralObject.GetValidValue(this._Signatures);
            }
            set {
                this.ReportPropertyChanging("Signatures");
                // The array is copied on the way in, so later edits to the caller's array do not
                // reach the entity. Null is accepted and stored as null.
                this._Signatures = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Signatures");
            }
        }
        private global::System.Byte[] _Signatures;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public long DataID {
            get {
                return this._DataID;
            }
            set {
                this.ReportPropertyChanging("DataID");
                this._DataID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DataID");
            }
        }
        private long _DataID;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Report_0", "Collection")]
        public Collection Collection {
            get {
                // The getter reads through the relationship manager, so it returns null until the
                // related Collection is attached or loaded. Reading it never loads data by itself.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Collection>("MTDBModel.FK_Report_0", "Collection").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Collection>("MTDBModel.FK_Report_0", "Collection").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [BrowsableAttribute(false)]
        public EntityReference<Collection> CollectionReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Collection>("MTDBModel.FK_Report_0", "Collection");
            }
            set {
                // A null assignment is ignored rather than clearing the reference.
                // InitializeRelatedReference is meant for restoring the reference on a detached
                // entity, for example after deserialization, and it throws if the entity already
                // has a populated reference.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Collection>("MTDBModel.FK_Report_0", "Collection", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "RPTDirectoryReport", "RPTDirectory")]
        public RPTDirectory Directory {
            get {
                // Reports are linked to folders through the RPTDirectoryReport association, typed
                // to the RPTDirectory base. Any subclass, such as the recycle bin or a collection
                // folder, can therefore be returned here.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RPTDirectory>("MTDBModel.RPTDirectoryReport", "RPTDirectory").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RPTDirectory>("MTDBModel.RPTDirectoryReport", "RPTDirectory").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [BrowsableAttribute(false)]
        public EntityReference<RPTDirectory> DirectoryReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RPTDirectory>("MTDBModel.RPTDirectoryReport", "RPTDirectory");
            }
            set {
                // This setter uses the same null-ignoring initialization pattern as
                // CollectionReference.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<RPTDirectory>("MTDBModel.RPTDirectoryReport", "RPTDirectory", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Report_01", "Report_Data")]
        public Report_Data Data {
            get {
                // The Data association (FK_Report_01) is many-to-one. Report_Data.Reports is its
                // inverse, so several reports may share one content record.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Report_Data>("MTDBModel.FK_Report_01", "Report_Data").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Report_Data>("MTDBModel.FK_Report_01", "Report_Data").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [BrowsableAttribute(false)]
        public EntityReference<Report_Data> DataReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Report_Data>("MTDBModel.FK_Report_01", "Report_Data");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Report_Data>("MTDBModel.FK_Report_01", "Report_Data", value);
                }
            }
        }
    }
    #endregion
}
namespace LORRIRIA.Database {
    using System;
    using System.Data.Objects.DataClasses;
    using System.Data.EntityClient;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    #region Entities
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Report_Data")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Report_Data : EntityObject {
        /// <summary>
        /// Create a new Report_Data object.
        /// </summary>
        /// <param name="index">Initial value of the Index property.</param>
        /// <param name="data">Initial value of the Data property.</param>
        public static Report_Data CreateReport_Data(long index, global::System.Byte[] data) {
            // The object is created detached. Index is the entity key, and Data must not be null,
            // or the setter throws.
            Report_Data report_Data = new Report_Data();
            report_Data.Index = index;
            report_Data.Data = data;
            return report_Data;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public long Index {
            get {
                return this._Index;
            }
            set {
                // This key setter follows the same rule as ReportID. Setting an equal Index is a
                // no-op, while a different Index on an attached entity is reported as a key
                // change, which the change tracker does not allow.
                if (this._Index != value) {
                    this.ReportPropertyChanging("Index");
                    this._Index = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Index");
                }
            }
        }
        private long _Index;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.Byte[] Data {
            get {
                // The getter returns a copy, so callers cannot alter the stored content in place.
                // With large payloads, every read allocates and copies the whole array.
                return StructuralObject.GetValidValue(this._Data);
            }
            set {
                this.ReportPropertyChanging("Data");
                // Report content is required. A null array throws here, while an empty array is
                // accepted.
                this._Data = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Data");
            }
        }
        private global::System.Byte[] _Data;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Report_01", "Report")]
        public EntityCollection<Report> Reports {
            get {
                // The collection is empty until it is loaded or the related reports are attached.
                // It is not populated automatically when this entity is materialized.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Report>("MTDBModel.FK_Report_01", "Report");
            }
            set {
                // A null value is skipped, so the existing collection is kept. Initialization
                // throws if a collection has already been set up for an attached entity.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Report>("MTDBModel.FK_Report_01", "Report", value);
                }
            }
        }
    }
    #endregion
}
namespace LORRIRIA.Database {
    using System;
    using System.Data.Objects.DataClasses;
    using System.Data.EntityClient;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    #region Entities
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTCollectionDirectory")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class RPTCollectionDirectory : RPTDirectory {
        /// <summary>
        /// Create a new RPTCollectionDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static RPTCollectionDirectory CreateRPTCollectionDirectory(long directoryID, long parentID, string name, long specialFolder, bool isReadOnly) {
            // The factory sets only the properties declared on the Directory base type.
            // RPTCollectionDirectory adds no members of its own, and its kind is expressed by its
            // type.
            RPTCollectionDirectory rPTCollectionDirectory = new RPTCollectionDirectory();
            rPTCollectionDirectory.DirectoryID = directoryID;
            rPTCollectionDirectory.ParentID = parentID;
            rPTCollectionDirectory.Name = name;
            rPTCollectionDirectory.SpecialFolder = specialFolder;
            rPTCollectionDirectory.IsReadOnly = isReadOnly;
            return rPTCollectionDirectory;
        }
    }
    #endregion
}
namespace LORRIRIA.Database {
    using System;
    using System.Data.Objects.DataClasses;
    using System.Data.EntityClient;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    #region Entities
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTDirectory")]
    [Serializable()]
    [KnownTypeAttribute(typeof(RPTRecycleDirectory))]
    [KnownTypeAttribute(typeof(RPTSearchDirectory))]
    [KnownTypeAttribute(typeof(RPTRootDirectory))]
    [KnownTypeAttribute(typeof(RPTCollectionDirectory))]
    [KnownTypeAttribute(typeof(RPTHiddenRoot))]
    [DataContractAttribute(IsReference=true)]
    public class RPTDirectory : Directory {
        /// <summary>
        /// Create a new RPTDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static RPTDirectory CreateRPTDirectory(long directoryID, long parentID, string name, long specialFolder, bool isReadOnly) {
            // The parameters here are the same as in the subclass factories. SpecialFolder is a
            // plain long, and nothing in this code checks that it agrees with the concrete
            // subclass.
            RPTDirectory rPTDirectory = new RPTDirectory();
            rPTDirectory.DirectoryID = directoryID;
            rPTDirectory.ParentID = parentID;
            rPTDirectory.Name = name;
            rPTDirectory.SpecialFolder = specialFolder;
            rPTDirectory.IsReadOnly = isReadOnly;
            return rPTDirectory;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "RPTDirectoryReport", "Report")]
        public EntityCollection<Report> Reports {
            get {
                // This collection holds the inverse of Report.Directory. Adding a report here and
                // setting that report's Directory both update the same relationship.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Report>("MTDBModel.RPTDirectoryReport", "Report");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Report>("MTDBModel.RPTDirectoryReport", "Report", value);
                }
            }
        }
    }
    #endregion
}
namespace LORRIRIA.Database {
    using System;
    using System.Data.Objects.DataClasses;
    using System.Data.EntityClient;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    #region Entities
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTHiddenRoot")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class RPTHiddenRoot : RPTDirectory {
        /// <summary>
        /// Create a new RPTHiddenRoot object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static RPTHiddenRoot CreateRPTHiddenRoot(long directoryID, long parentID, string name, long specialFolder, bool isReadOnly) {
            // RPTHiddenRoot sets nothing beyond the base Directory properties.
            RPTHiddenRoot rPTHiddenRoot = new RPTHiddenRoot();
            rPTHiddenRoot.DirectoryID = directoryID;
            rPTHiddenRoot.ParentID = parentID;
            rPTHiddenRoot.Name = name;
            rPTHiddenRoot.SpecialFolder = specialFolder;
            rPTHiddenRoot.IsReadOnly = isReadOnly;
            return rPTHiddenRoot;
        }
    }
    #endregion
}
namespace LORRIRIA.Database {
    using System;
    using System.Data.Objects.DataClasses;
    using System.Data.EntityClient;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    #region Entities
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTRecycleDirectory")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class RPTRecycleDirectory : RPTDirectory {
        /// <summary>
        /// Create a new RPTRecycleDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static RPTRecycleDirectory CreateRPTRecycleDirectory(long directoryID, long parentID, string name, long specialFolder, bool isReadOnly) {
            // RPTRecycleDirectory is a distinct type only to mark its role. Moving a report here
            // changes only which folder it belongs to.
            RPTRecycleDirectory rPTRecycleDirectory = new RPTRecycleDirectory();
            rPTRecycleDirectory.DirectoryID = directoryID;
            rPTRecycleDirectory.ParentID = parentID;
            rPTRecycleDirectory.Name = name;
            rPTRecycleDirectory.SpecialFolder = specialFolder;
            rPTRecycleDirectory.IsReadOnly = isReadOnly;
            return rPTRecycleDirectory;
        }
    }
    #endregion
}
namespace LORRIRIA.Database {
    using System;
    using System.Data.Objects.DataClasses;
    using System.Data.EntityClient;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    #region Entities
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTRootDirectory")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class RPTRootDirectory : RPTDirectory {
        /// <summary>
        /// Create a new RPTRootDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static RPTRootDirectory CreateRPTRootDirectory(long directoryID, long parentID, string name, long specialFolder, bool isReadOnly) {
            // The root directory is still given a ParentID, because the field is a non-nullable
            // long. The value that marks "no parent" is decided by the caller.
            RPTRootDirectory rPTRootDirectory = new RPTRootDirectory();
            rPTRootDirectory.DirectoryID = directoryID;
            rPTRootDirectory.ParentID = parentID;
            rPTRootDirectory.Name = name;
            rPTRootDirectory.SpecialFolder = specialFolder;
            rPTRootDirectory.IsReadOnly = isReadOnly;
            return rPTRootDirectory;
        }
    }
    #endregion
}
