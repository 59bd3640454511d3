using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LORRIRIA.Database
{
    #region Entities
    #region DSDIRECTORY
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSDirectory")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [KnownType(typeof(DSRecycleDirectory))]
    [KnownType(typeof(DSRootDirectory))]
    [KnownType(typeof(DSHiddenRoot))]
    [KnownType(typeof(DSSearchDirectory))]
    public class DSDirectory : Directory
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new DSDIRECTORY object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static DSDirectory CreateDSDirectory(global::System.Int64 directoryID, global::System.Int64 parentID, global::System.String name, global::System.Int64 specialFolder, global::System.Boolean isReadOnly)
        {
            // The factory sets only the five required scalar values; Datasets stays empty until
            // the entity is attached or loaded, and no value is checked here, so a null name or
            // any specialFolder code passes through unchanged.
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
        /// The collection is excluded from XML and SOAP serialization but kept as a data member, so
        /// only the data contract serializer carries the datasets with a folder.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "DSDirectoryDataset", "Dataset")]
        public EntityCollection<Dataset> Datasets
        {
            get
            {
                // The collection comes from the relationship manager on every get, so it is the
                // same tracked collection the context fills and saves; the string names must match
                // the "DSDirectoryDataset" association and its "Dataset" end in the model exactly,
                // or the lookup fails at runtime.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Dataset>("MTDBModel.DSDirectoryDataset", "Dataset");
            }
            set
            {
                // A null assignment is ignored, so a deserializer that sets the property to null
                // leaves the existing related collection in place instead of detaching it.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Dataset>("MTDBModel.DSDirectoryDataset", "Dataset", value);
                }
            }
        }
    
        #endregion
    }
    #endregion
    #region DSHiddenRoot
    /// <summary>
    /// The hidden root is mapped as its own entity type; it adds no members, so telling it apart
    /// from a plain folder rests on the mapped type rather than on any field set here.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSHiddenRoot")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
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
        public static DSHiddenRoot CreateDSHiddenRoot(global::System.Int64 directoryID, global::System.Int64 parentID, global::System.String name, global::System.Int64 specialFolder, global::System.Boolean isReadOnly)
        {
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
    #endregion
    #region DSRecycleDirectory
    /// <summary>
    /// The recycle folder adds nothing beyond DSDirectory; it inherits Datasets, so moved datasets
    /// are held through the same association.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSRecycleDirectory")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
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
        public static DSRecycleDirectory CreateDSRecycleDirectory(global::System.Int64 directoryID, global::System.Int64 parentID, global::System.String name, global::System.Int64 specialFolder, global::System.Boolean isReadOnly)
        {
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
    #endregion
    #region DSRootDirectory
    /// <summary>
    /// The root folder still takes a parentID like any other folder; nothing here forces a
    /// particular parent value for a root.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSRootDirectory")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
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
        public static DSRootDirectory CreateDSRootDirectory(global::System.Int64 directoryID, global::System.Int64 parentID, global::System.String name, global::System.Int64 specialFolder, global::System.Boolean isReadOnly)
        {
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
    #endregion
    #region DSSearchDirectory
    /// <summary>
    /// The saved-search folder inherits Datasets as well, so it can hold datasets through the same
    /// association as a plain folder.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSSearchDirectory")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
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
        public static DSSearchDirectory CreateDSSearchDirectory(global::System.Int64 directoryID, global::System.Int64 parentID, global::System.String name, global::System.Int64 specialFolder, global::System.Boolean isReadOnly)
        {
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
    #endregion
    #endregion
}
