namespace LORRIRIA.Database
{
    #region Entities

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(DSRecycleDirectory))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(DSRootDirectory))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(DSHiddenRoot))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(DSSearchDirectory))]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSDirectory")]
    public class DSDirectory : Directory
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new DSDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static DSDirectory CreateDSDirectory(long directoryID, long parentID, global::System.String name, long specialFolder, global::System.Boolean isReadOnly)
        {
            // Only the scalar values passed in are set. Datasets stays empty until the entity is
            // linked through its relationship. The KnownType attributes on this class let data
            // contract serialization handle the recycle, root, hidden and search subclasses where
            // a DSDirectory is declared.
            DSDirectory dSDirectory = new DSDirectory();
            dSDirectory.DirectoryID = directoryID;
            dSDirectory.ParentID = parentID;
            dSDirectory.Name = name;
            dSDirectory.SpecialFolder = specialFolder;
            dSDirectory.IsReadOnly = isReadOnly;
            return dSDirectory;
        }

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "DSDirectoryDataset", "Dataset")]
        public global::System.Data.Objects.DataClasses.EntityCollection<Dataset> Datasets
        {
            get
            {
                // The association name and role string must match the model exactly, or the
                // relationship manager cannot find the collection of datasets.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Dataset>("MTDBModel.DSDirectoryDataset", "Dataset");
            }
            set
            {
                // A null assignment is ignored, so setting this property to null never clears or
                // detaches the related datasets.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Dataset>("MTDBModel.DSDirectoryDataset", "Dataset", value);
                }
            }
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSRecycleDirectory")]
    public class DSRecycleDirectory : DSDirectory
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new DSRecycleDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static DSRecycleDirectory CreateDSRecycleDirectory(long directoryID, long parentID, global::System.String name, long specialFolder, global::System.Boolean isReadOnly)
        {
            // The body matches the base factory; only the concrete type differs, and that type is
            // what marks the entity as a recycle directory in the model.
            DSRecycleDirectory dSRecycleDirectory = new DSRecycleDirectory();
            dSRecycleDirectory.DirectoryID = directoryID;
            dSRecycleDirectory.ParentID = parentID;
            dSRecycleDirectory.Name = name;
            dSRecycleDirectory.SpecialFolder = specialFolder;
            dSRecycleDirectory.IsReadOnly = isReadOnly;
            return dSRecycleDirectory;
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSRootDirectory")]
    public class DSRootDirectory : DSDirectory
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new DSRootDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static DSRootDirectory CreateDSRootDirectory(long directoryID, long parentID, global::System.String name, long specialFolder, global::System.Boolean isReadOnly)
        {
            // The body matches the base factory; only the concrete type differs, and that type is
            // what marks the entity as a root directory in the model.
            DSRootDirectory dSRootDirectory = new DSRootDirectory();
            dSRootDirectory.DirectoryID = directoryID;
            dSRootDirectory.ParentID = parentID;
            dSRootDirectory.Name = name;
            dSRootDirectory.SpecialFolder = specialFolder;
            dSRootDirectory.IsReadOnly = isReadOnly;
            return dSRootDirectory;
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSHiddenRoot")]
    public class DSHiddenRoot : DSDirectory
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new DSHiddenRoot object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static DSHiddenRoot CreateDSHiddenRoot(long directoryID, long parentID, global::System.String name, long specialFolder, global::System.Boolean isReadOnly)
        {
            // The body matches the base factory; only the concrete type differs, and that type is
            // what marks the entity as a hidden root in the model.
            DSHiddenRoot dSHiddenRoot = new DSHiddenRoot();
            dSHiddenRoot.DirectoryID = directoryID;
            dSHiddenRoot.ParentID = parentID;
            dSHiddenRoot.Name = name;
            dSHiddenRoot.SpecialFolder = specialFolder;
            dSHiddenRoot.IsReadOnly = isReadOnly;
            return dSHiddenRoot;
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSSearchDirectory")]
    public class DSSearchDirectory : DSDirectory
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new DSSearchDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static DSSearchDirectory CreateDSSearchDirectory(long directoryID, long parentID, global::System.String name, long specialFolder, global::System.Boolean isReadOnly)
        {
            // The body matches the base factory; only the concrete type differs, and that type is
            // what marks the entity as a search directory in the model.
            DSSearchDirectory dSSearchDirectory = new DSSearchDirectory();
            dSSearchDirectory.DirectoryID = directoryID;
            dSSearchDirectory.ParentID = parentID;
            dSSearchDirectory.Name = name;
            dSSearchDirectory.SpecialFolder = specialFolder;
            dSSearchDirectory.IsReadOnly = isReadOnly;
            return dSSearchDirectory;
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Collection")]
    public class Collection : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Collection object.
        /// </summary>
        /// <param name="collectionID">Initial value of the CollectionID property.</param>
        public static Collection CreateCollection(long collectionID)
        {
            // Only the key is set. Data stays null and the reports and view-state collections stay
            // empty until they are filled or linked.
            Collection collection = new Collection();
            collection.CollectionID = collectionID;
            return collection;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public long CollectionID
        {
            get
            {
                return _CollectionID;
            }
            set
            {
                // Assigning the current key again returns early, so no changing or changed events
                // are raised for a value that did not move.
                if (_CollectionID != value)
                {
                    // The changing, write and changed steps must keep this order so the tracker
                    // sees the old key before it is replaced.
                    ReportPropertyChanging("CollectionID");
                    _CollectionID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("CollectionID");
                }
            }
        }
        /// <summary>
        /// This field starts at zero until the factory or a setter assigns a key.
        /// </summary>
        private long _CollectionID;
        #endregion

    
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Byte[] Data
        {
            get
            {
                // A null backing field is allowed, because the model marks Data as nullable, and
                // means the collection holds no binary data.
                return global::System.Data.Objects.DataClasses.StructuralObject.GetValidValue(_Data);
            }
            // Unlike CollectionID, this setter has no equality check, so every assignment reports
            // Data as changing and changed, even when the same array is assigned again.
            // SetValidValue is called with true because the model allows null here.
            set
            {
                // Changing is reported before the field is written so change tracking can still
                // see the old value; Changed is reported only after the new array is stored.
                ReportPropertyChanging("Data");
                _Data = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Data");
            }
        }
        /// <summary>
        /// This field stays null until a value is assigned.
        /// </summary>
        private global::System.Byte[] _Data;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Report_0", "Report")]
        public global::System.Data.Objects.DataClasses.EntityCollection<Report> Reports
        {
            get
            {
                // The association name and role string must match the model's FK_Report_0
                // association, or the lookup of related reports fails.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Report>("MTDBModel.FK_Report_0", "Report");
            }
            set
            {
                // A null assignment is ignored, so reports stay linked when null is assigned.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Report>("MTDBModel.FK_Report_0", "Report", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "Assoc_DSVSCollection", "DatasetViewState")]
        public global::System.Data.Objects.DataClasses.EntityCollection<DatasetViewState> DatasetViewStates
        {
            get
            {
                // The association name and role string must match the model's Assoc_DSVSCollection
                // association, or the lookup of related view states fails.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DatasetViewState>("MTDBModel.Assoc_DSVSCollection", "DatasetViewState");
            }
            set
            {
                // A null assignment is ignored, so saved dataset views stay linked when null is
                // assigned.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DatasetViewState>("MTDBModel.Assoc_DSVSCollection", "DatasetViewState", value);
                }
            }
        }

        #endregion
    }

    #endregion

}
