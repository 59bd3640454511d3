#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LORRIRIA.Database
{
    #region Entities

    #region Property
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Property")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Property : EntityObject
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
            Property Property = new Property();
            Property.PropertyID = propertyID;
            Property.PropertyName = propertyName;
            Property.PropertyValue = propertyValue;
            return Property;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 PropertyID
        {
            get
            {
                return _PropertyID;
            }
            set
            {
                if (_PropertyID != value)
                {
                    ReportPropertyChanging(StringResolver.GetString(1311463366));
                    _PropertyID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged(StringResolver.GetString(1311463366));
                }
            }
        }
        private global::System.Int64 _PropertyID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String PropertyName
        {
            get
            {
                return _PropertyName;
            }
            set
            {
                ReportPropertyChanging(StringResolver.GetString(1311463417));
                _PropertyName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(StringResolver.GetString(1311463417));
            }
        }
        private global::System.String _PropertyName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String PropertyValue
        {
            get
            {
                return _PropertyValue;
            }
            set
            {
                ReportPropertyChanging(StringResolver.GetString(1311463402));
                _PropertyValue = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(StringResolver.GetString(1311463402));
            }
        }
        private global::System.String _PropertyValue;
        #endregion

        #region Complex Properties
        #endregion
    
        #region Navigation Properties
    
        #endregion
    }

    #endregion
    
    #region RPTCollectionDirectory
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTCollectionDirectory")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [Serializable()]
    public class RPTCollectionDirectory : RPTDirectory
    {
        #region Factory Method
        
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
            RPTCollectionDirectory rPTCollectionDirectory = new RPTCollectionDirectory();
            rPTCollectionDirectory.DirectoryID = directoryID;
            rPTCollectionDirectory.ParentID = parentID;
            rPTCollectionDirectory.Name = name;
            rPTCollectionDirectory.SpecialFolder = specialFolder;
            rPTCollectionDirectory.IsReadOnly = isReadOnly;
            return rPTCollectionDirectory;
        }
        #endregion
        #region Complex Properties
        #endregion
    }
    #endregion
    
    #region RPTDirectory
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTDirectory")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [KnownTypeAttribute(typeof(LORRIRIA.Database.RPTRecycleDirectory))]
    [KnownTypeAttribute(typeof(LORRIRIA.Database.RPTRootDirectory))]
    [KnownTypeAttribute(typeof(LORRIRIA.Database.RPTHiddenRoot))]
    [KnownTypeAttribute(typeof(LORRIRIA.Database.RPTSearchDirectory))]
    [KnownTypeAttribute(typeof(LORRIRIA.Database.RPTCollectionDirectory))]
    [Serializable()]
    public class RPTDirectory : Directory
    {
        #region Factory Method
        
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
            RPTDirectory rPTDirectory = new RPTDirectory();
            rPTDirectory.DirectoryID = directoryID;
            rPTDirectory.ParentID = parentID;
            rPTDirectory.Name = name;
            rPTDirectory.SpecialFolder = specialFolder;
            rPTDirectory.IsReadOnly = isReadOnly;
            return rPTDirectory;
        }
        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "RPTDirectoryReport", "Report")]
        public EntityCollection<Report> Reports
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Report>(StringResolver.GetString(1311462942), StringResolver.GetString(1311464125));
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Report>(StringResolver.GetString(1311462942), StringResolver.GetString(1311464125), value);
                }
            }
        }

        #endregion
    }
    #endregion
    
    #region RPTHiddenRoot
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTHiddenRoot")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [Serializable()]
    public class RPTHiddenRoot : RPTDirectory
    {
        #region Factory Method
        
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
            RPTHiddenRoot rPTHiddenRoot = new RPTHiddenRoot();
            rPTHiddenRoot.DirectoryID = directoryID;
            rPTHiddenRoot.ParentID = parentID;
            rPTHiddenRoot.Name = name;
            rPTHiddenRoot.SpecialFolder = specialFolder;
            rPTHiddenRoot.IsReadOnly = isReadOnly;
            return rPTHiddenRoot;
        }
        #endregion
        #region Complex Properties
        #endregion
    }
    #endregion
    
    #region RPTRecycleDirectory
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTRecycleDirectory")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [Serializable()]
    public class RPTRecycleDirectory : RPTDirectory
    {
        #region Factory Method
        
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
            RPTRecycleDirectory rPTRecycleDirectory = new RPTRecycleDirectory();
            rPTRecycleDirectory.DirectoryID = directoryID;
            rPTRecycleDirectory.ParentID = parentID;
            rPTRecycleDirectory.Name = name;
            rPTRecycleDirectory.SpecialFolder = specialFolder;
            rPTRecycleDirectory.IsReadOnly = isReadOnly;
            return rPTRecycleDirectory;
        }
        #endregion
        #region Complex Properties
        #endregion
    }
    #endregion
    
    #region RPTRootDirectory
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTRootDirectory")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [Serializable()]
    public class RPTRootDirectory : RPTDirectory
    {
        #region Factory Method
        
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
            RPTRootDirectory rPTRootDirectory = new RPTRootDirectory();
            rPTRootDirectory.DirectoryID = directoryID;
            rPTRootDirectory.ParentID = parentID;
            rPTRootDirectory.Name = name;
            rPTRootDirectory.SpecialFolder = specialFolder;
            rPTRootDirectory.IsReadOnly = isReadOnly;
            return rPTRootDirectory;
        }
        #endregion
        #region Complex Properties
        #endregion
    }
    #endregion
    
    #region RPTSearchDirectory
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RPTSearchDirectory")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [Serializable()]
    public class RPTSearchDirectory : RPTDirectory
    {
        #region Factory Method
        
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
            RPTSearchDirectory rPTSearchDirectory = new RPTSearchDirectory();
            rPTSearchDirectory.DirectoryID = directoryID;
            rPTSearchDirectory.ParentID = parentID;
            rPTSearchDirectory.Name = name;
            rPTSearchDirectory.SpecialFolder = specialFolder;
            rPTSearchDirectory.IsReadOnly = isReadOnly;
            return rPTSearchDirectory;
        }
        #endregion
        #region Complex Properties
        #endregion
    }
    #endregion
    
    #region RealTimePoint
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RealTimePoint")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class RealTimePoint : EntityObject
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
            RealTimePoint RealTimePoint = new RealTimePoint();
            RealTimePoint.DatasetID = datasetID;
            RealTimePoint.PointID = pointID;
            RealTimePoint.Data = data;
            return RealTimePoint;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 DatasetID
        {
            get
            {
                return _DatasetID;
            }
            set
            {
                if (_DatasetID != value)
                {
                    ReportPropertyChanging(StringResolver.GetString(1311463696));
                    _DatasetID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged(StringResolver.GetString(1311463696));
                }
            }
        }
        private global::System.Int64 _DatasetID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 PointID
        {
            get
            {
                return _PointID;
            }
            set
            {
                if (_PointID != value)
                {
                    ReportPropertyChanging(StringResolver.GetString(1311462947));
                    _PointID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged(StringResolver.GetString(1311462947));
                }
            }
        }
        private global::System.Int64 _PointID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte[] Data
        {
            get
            {
                return StructuralObject.GetValidValue(_Data);
            }
            set
            {
                if (!StructuralObject.BinaryEquals(_Data, value))
                {
                    ReportPropertyChanging(StringResolver.GetString(1311464084));
                    _Data = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged(StringResolver.GetString(1311464084));
                }
            }
        }
        private global::System.Byte[] _Data;
        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_RealTimePoints_0", "Dataset")]
        public Dataset Dataset
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>(StringResolver.GetString(1311463425), StringResolver.GetString(1311464892)).Value;
            }
            set
            {

                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>(StringResolver.GetString(1311463425), StringResolver.GetString(1311464892)).Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Dataset> DatasetReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>(StringResolver.GetString(1311463425), StringResolver.GetString(1311464892));
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Dataset>(StringResolver.GetString(1311463425), StringResolver.GetString(1311464892), value);
                }
            }
        }

        #endregion
    }

    #endregion

    #endregion
}
