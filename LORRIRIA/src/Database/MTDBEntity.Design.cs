#pragma warning disable 1591

namespace LORRIRIA.Database
{
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Property")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class Property : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new Property object.
        /// </summary>
        /// <param name="propertyID">Initial value of the PropertyID property.</param>
        /// <param name="propertyName">Initial value of the PropertyName property.</param>
        /// <param name="propertyValue">Initial value of the PropertyValue property.</param>
        public static Property CreateProperty(global::System.Int64 propertyID, global::System.String propertyName, global::System.String propertyValue)
        {
            // Assigns each value through its public setter, so validation and change notification
            // run. A null propertyName or propertyValue makes the setter throw instead of
            // returning a half-filled entity.
            Property property = new Property();
            property.PropertyID = propertyID;
            property.PropertyName = propertyName;
            property.PropertyValue = propertyValue;
            return property;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// Sole entity key of Property. It is marked non-nullable in the model, and Entity
        /// Framework matches tracked instances by this value.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 PropertyID
        {
            get
            {
                return _PropertyID;
            }
            set
            {
                // Only a real change reaches the tracker. For example, CreateProperty(0, ...) on a
                // fresh object finds _PropertyID already 0, so no events fire and the field is
                // left as is.
                if (_PropertyID != value)
                {
                    OnPropertyIDChanging(value);
                    // Entity Framework rejects changes to key members of an entity it is already
                    // tracking. Give the key a value before attaching or adding the object.
                    ReportPropertyChanging("PropertyID");
                    _PropertyID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PropertyID");
                    OnPropertyIDChanged();
                }
            }
        }
        /// <summary>
        /// Backing store for PropertyID. Code that writes it directly bypasses change tracking and
        /// the hooks.
        /// </summary>
        private global::System.Int64 _PropertyID;
        /// <summary>
        /// Partial hooks: if no other part of the class implements them, the compiler removes these
        /// calls.
        /// </summary>
        partial void OnPropertyIDChanging(global::System.Int64 value);
        partial void OnPropertyIDChanged();
    
        /// <summary>
        /// Required string column. Unlike the key, its setter has no equality test.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String PropertyName
        {
            get
            {
                return _PropertyName;
            }
            set
            {
                // Assigning the same string again still runs the hooks and still reports a change
                // to the tracker.
                OnPropertyNameChanging(value);
                ReportPropertyChanging("PropertyName");
                // Passing false as isNullable makes SetValidValue reject null with a
                // ConstraintException. That happens after ReportPropertyChanging has run, and the
                // old value stays in the field.
                _PropertyName = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("PropertyName");
                OnPropertyNameChanged();
            }
        }
        private global::System.String _PropertyName;
        partial void OnPropertyNameChanging(global::System.String value);
        partial void OnPropertyNameChanged();
    
        /// <summary>
        /// Required string column with the same rules as PropertyName: no equality short-cut, and
        /// null is rejected when stored.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String PropertyValue
        {
            get
            {
                return _PropertyValue;
            }
            set
            {
                OnPropertyValueChanging(value);
                ReportPropertyChanging("PropertyValue");
                _PropertyValue = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("PropertyValue");
                OnPropertyValueChanged();
            }
        }
        /// <summary>
        /// Backing store for PropertyValue, read as-is by the getter.
        /// </summary>
        private global::System.String _PropertyValue;
        partial void OnPropertyValueChanging(global::System.String value);
        partial void OnPropertyValueChanged();

        #endregion
    
    }
    
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTCollectionDirectory")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class RPTCollectionDirectory : RPTDirectory
    {
        /// <summary>
        /// Create a new RPTCollectionDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static RPTCollectionDirectory CreateRPTCollectionDirectory(global::System.Int64 directoryID, global::System.Int64 parentID, global::System.String name, global::System.Int64 specialFolder, global::System.Boolean isReadOnly)
        {
            // The five values are stored through setters inherited from Directory. This type adds
            // nothing beyond its own factory, so it differs from RPTDirectory only in its entity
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
    
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTDirectory")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(RPTRecycleDirectory))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(RPTRootDirectory))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(RPTHiddenRoot))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(RPTSearchDirectory))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(RPTCollectionDirectory))]
    public partial class RPTDirectory : Directory
    {
        /// <summary>
        /// Create a new RPTDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static RPTDirectory CreateRPTDirectory(global::System.Int64 directoryID, global::System.Int64 parentID, global::System.String name, global::System.Int64 specialFolder, global::System.Boolean isReadOnly)
        {
            // Root of the RPT directory hierarchy. The KnownType attributes let a data-contract
            // serializer rebuild any of the five subclasses when the declared type is
            // RPTDirectory. IsReference=true preserves shared references and cycles such as
            // Reports that point back to their directory. This factory yields a plain
            // RPTDirectory, not a subclass.
            RPTDirectory rPTDirectory = new RPTDirectory();
            rPTDirectory.DirectoryID = directoryID;
            rPTDirectory.ParentID = parentID;
            rPTDirectory.Name = name;
            rPTDirectory.SpecialFolder = specialFolder;
            rPTDirectory.IsReadOnly = isReadOnly;
            return rPTDirectory;
        }
        #region Navigation Properties
    
        /// <summary>
        /// Serialized only by data contract. The XmlIgnore and SoapIgnore attributes keep the
        /// collection out of XML and SOAP serialization, so those formats carry only the
        /// directory's scalar values.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.Xml.Serialization.SoapIgnore]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "RPTDirectoryReport", "Report")]
        public global::System.Data.Objects.DataClasses.EntityCollection<Report> Reports
        {
            get
            {
                // Fetches, and creates on first use, the collection of Report entities that the
                // RelationshipManager tracks for the MTDBModel.RPTDirectoryReport association.
                // Each call returns that managed collection rather than a snapshot, and adding to
                // it changes the relationship.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Report>("MTDBModel.RPTDirectoryReport", "Report");
            }
            set
            {
                // Assigning null is silently ignored. A non-null value is handed to
                // InitializeRelatedCollection, which lets a deserializer attach a collection it
                // has built.
                if (value != null)
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Report>("MTDBModel.RPTDirectoryReport", "Report", value);
                }
            }
        }

        #endregion
    }
    
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTHiddenRoot")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class RPTHiddenRoot : RPTDirectory
    {
        /// <summary>
        /// Create a new RPTHiddenRoot object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static RPTHiddenRoot CreateRPTHiddenRoot(global::System.Int64 directoryID, global::System.Int64 parentID, global::System.String name, global::System.Int64 specialFolder, global::System.Boolean isReadOnly)
        {
            // Same inherited values as the other RPTDirectory subclasses. Only the concrete type
            // tells a hidden-root directory apart.
            RPTHiddenRoot rPTHiddenRoot = new RPTHiddenRoot();
            rPTHiddenRoot.DirectoryID = directoryID;
            rPTHiddenRoot.ParentID = parentID;
            rPTHiddenRoot.Name = name;
            rPTHiddenRoot.SpecialFolder = specialFolder;
            rPTHiddenRoot.IsReadOnly = isReadOnly;
            return rPTHiddenRoot;
        }
    }
    
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTRecycleDirectory")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class RPTRecycleDirectory : RPTDirectory
    {
        /// <summary>
        /// Create a new RPTRecycleDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static RPTRecycleDirectory CreateRPTRecycleDirectory(global::System.Int64 directoryID, global::System.Int64 parentID, global::System.String name, global::System.Int64 specialFolder, global::System.Boolean isReadOnly)
        {
            // Builds an RPTRecycleDirectory. For example, (5, 1, "Bin", 0, false) yields
            // DirectoryID 5 and ParentID 1, with the remaining values copied through the inherited
            // setters.
            RPTRecycleDirectory rPTRecycleDirectory = new RPTRecycleDirectory();
            rPTRecycleDirectory.DirectoryID = directoryID;
            rPTRecycleDirectory.ParentID = parentID;
            rPTRecycleDirectory.Name = name;
            rPTRecycleDirectory.SpecialFolder = specialFolder;
            rPTRecycleDirectory.IsReadOnly = isReadOnly;
            return rPTRecycleDirectory;
        }
    }
    
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTRootDirectory")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class RPTRootDirectory : RPTDirectory
    {
        /// <summary>
        /// Create a new RPTRootDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static RPTRootDirectory CreateRPTRootDirectory(global::System.Int64 directoryID, global::System.Int64 parentID, global::System.String name, global::System.Int64 specialFolder, global::System.Boolean isReadOnly)
        {
            // Factory for the root-directory subclass. It passes the same five values to
            // Directory's setters, so parentID must be supplied here even for a root.
            RPTRootDirectory rPTRootDirectory = new RPTRootDirectory();
            rPTRootDirectory.DirectoryID = directoryID;
            rPTRootDirectory.ParentID = parentID;
            rPTRootDirectory.Name = name;
            rPTRootDirectory.SpecialFolder = specialFolder;
            rPTRootDirectory.IsReadOnly = isReadOnly;
            return rPTRootDirectory;
        }
    }
    
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTSearchDirectory")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class RPTSearchDirectory : RPTDirectory
    {
        /// <summary>
        /// Create a new RPTSearchDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static RPTSearchDirectory CreateRPTSearchDirectory(global::System.Int64 directoryID, global::System.Int64 parentID, global::System.String name, global::System.Int64 specialFolder, global::System.Boolean isReadOnly)
        {
            // Last RPTDirectory subclass. It inherits the Reports navigation unchanged and, like
            // its siblings, declares no properties of its own.
            RPTSearchDirectory rPTSearchDirectory = new RPTSearchDirectory();
            rPTSearchDirectory.DirectoryID = directoryID;
            rPTSearchDirectory.ParentID = parentID;
            rPTSearchDirectory.Name = name;
            rPTSearchDirectory.SpecialFolder = specialFolder;
            rPTSearchDirectory.IsReadOnly = isReadOnly;
            return rPTSearchDirectory;
        }
    }
    
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RealTimePoint")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class RealTimePoint : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new RealTimePoint object.
        /// </summary>
        /// <param name="datasetID">Initial value of the DatasetID property.</param>
        /// <param name="pointID">Initial value of the PointID property.</param>
        /// <param name="data">Initial value of the Data property.</param>
        public static RealTimePoint CreateRealTimePoint(global::System.Int64 datasetID, global::System.Int64 pointID, global::System.Byte[] data)
        {
            // All three arguments form RealTimePoint's composite key, so set them here, before the
            // entity is attached. A null data array makes the Data setter throw.
            RealTimePoint realTimePoint = new RealTimePoint();
            realTimePoint.DatasetID = datasetID;
            realTimePoint.PointID = pointID;
            realTimePoint.Data = data;
            return realTimePoint;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// First part of the three-part key. DatasetID is also the foreign key value behind the
        /// Dataset navigation through FK_RealTimePoints_0, assuming the model maps it that way.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 DatasetID
        {
            get
            {
                return _DatasetID;
            }
            set
            {
                // Skips notification when the value is unchanged, so setting the current DatasetID
                // on a tracked entity neither raises events nor trips the rule against modifying
                // keys.
                if (_DatasetID != value)
                {
                    OnDatasetIDChanging(value);
                    ReportPropertyChanging("DatasetID");
                    _DatasetID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("DatasetID");
                    OnDatasetIDChanged();
                }
            }
        }
        private global::System.Int64 _DatasetID;
        partial void OnDatasetIDChanging(global::System.Int64 value);
        partial void OnDatasetIDChanged();
    
        /// <summary>
        /// Second key part. Two points may share a DatasetID as long as PointID or Data differs.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 PointID
        {
            get
            {
                return _PointID;
            }
            set
            {
                // Same equality guard as DatasetID. For example, a fresh object's 0 compared with
                // 0 does nothing.
                if (_PointID != value)
                {
                    OnPointIDChanging(value);
                    ReportPropertyChanging("PointID");
                    _PointID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PointID");
                    OnPointIDChanged();
                }
            }
        }
        private global::System.Int64 _PointID;
        partial void OnPointIDChanging(global::System.Int64 value);
        partial void OnPointIDChanged();
    
        /// <summary>
        /// Binary key part. Arrays are compared by content, not reference, to decide whether the
        /// value changed.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Byte[] Data
        {
            get
            {
                // The getter passes the stored array through GetValidValue rather than returning
                // the field directly.
                return global::System.Data.Objects.DataClasses.StructuralObject.GetValidValue(_Data);
            }
            set
            {
                // BinaryEquals compares element by element. Assigning a new array {1, 2} over a
                // stored {1, 2} counts as equal, so no events fire. Assigning {1, 3} goes through
                // the full notify-and-store sequence.
                if (!global::System.Data.Objects.DataClasses.StructuralObject.BinaryEquals(_Data, value))
                {
                    OnDataChanging(value);
                    ReportPropertyChanging("Data");
                    // With isNullable false, a null array is rejected here after the changing
                    // notification has already been reported.
                    _Data = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Data");
                    OnDataChanged();
                }
            }
        }
        /// <summary>
        /// Backing store for Data, set only through SetValidValue in the setter above.
        /// </summary>
        private global::System.Byte[] _Data;
        partial void OnDataChanging(global::System.Byte[] value);
        partial void OnDataChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Single-valued end of FK_RealTimePoints_0. Like Reports, it is kept out of XML and SOAP
        /// serialization but included in data-contract serialization.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.Xml.Serialization.SoapIgnore]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_RealTimePoints_0", "Dataset")]
        public Dataset Dataset
        {
            get
            {
                // Returns the Value of the EntityReference, which is null when the reference holds
                // no Dataset.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>("MTDBModel.FK_RealTimePoints_0", "Dataset").Value;
            }
            // Assigning through Value lets the RelationshipManager create or replace the
            // association. Assigning null clears it.
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>("MTDBModel.FK_RealTimePoints_0", "Dataset").Value = value;
            }
        }
        /// <summary>
        /// Exposes the EntityReference itself, for loading the related Dataset or reading its key,
        /// and is hidden from designer property grids.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<Dataset> DatasetReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>("MTDBModel.FK_RealTimePoints_0", "Dataset");
            }
            set
            {
                // A null reference is ignored. A non-null one is installed through
                // InitializeRelatedReference, the path a deserializer uses to restore the
                // relationship.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Dataset>("MTDBModel.FK_RealTimePoints_0", "Dataset", value);
                }
            }
        }

        #endregion
    }

}
#pragma warning restore 1591
