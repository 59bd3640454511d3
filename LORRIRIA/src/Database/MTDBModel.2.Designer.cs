#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LORRIRIA.Database
{
    #region Entities

    /// <summary>
    /// <para>当您使用实体的导航属性时，您可以使用以下方法中的一种来管理关系：</para>
    /// <para>1. 显式加载。使用 <see cref="System.Data.Objects.DataClasses.EntityCollection&lt;TEntity&gt;.Load()"/>
    /// 显式加载相关对象。</para>
    /// <para>2. 延迟加载。激活导航属性后，对象会立即隐式加载。需要将 ContextOptions.LazyLoadingEnabled 设置为 true。</para>
    /// 有关加载相关对象和管理对象关系的详细信息，请参阅 http://go.microsoft.com/fwlink/?LinkId=272020。
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DatasetViewState")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class DatasetViewState : EntityObject
    {
        #region 工厂方法
        
        /// <summary>
        /// 创建新的 DatasetViewState 对象。
        /// </summary>
        /// <param name="datasetViewID">DatasetViewID 属性的初始值。</param>
        /// <param name="title">Title 属性的初始值。</param>
        /// <param name="data">Data 属性的初始值。</param>
        public static DatasetViewState CreateDatasetViewState(global::System.Int64 datasetViewID, global::System.String title, global::System.Byte[] data)
        {
            DatasetViewState datasetViewState = new DatasetViewState();
            datasetViewState.DatasetViewID = datasetViewID;
            datasetViewState.Title = title;
            datasetViewState.Data = data;
            return datasetViewState;
        }
        
        #endregion
        #region 基元属性
        
        /// <summary>
        /// 没有关于此属性用途的文档。
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 DatasetViewID
        {
            get
            {
                return _DatasetViewID;
            }
            set
            {
                if (_DatasetViewID != value)
                {
                    ReportPropertyChanging("DatasetViewID");
                    _DatasetViewID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("DatasetViewID");
                }
            }
        }
        private global::System.Int64 _DatasetViewID;
        
        /// <summary>
        /// 没有关于此属性用途的文档。
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int64> DatasetID
        {
            get
            {
                return _DatasetID;
            }
            set
            {
                ReportPropertyChanging("DatasetID");
                _DatasetID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DatasetID");
            }
        }
        private Nullable<global::System.Int64> _DatasetID;
        
        /// <summary>
        /// 没有关于此属性用途的文档。
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Title
        {
            get
            {
                return _Title;
            }
            set
            {
                ReportPropertyChanging("Title");
                _Title = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Title");
            }
        }
        private global::System.String _Title;
        
        /// <summary>
        /// 没有关于此属性用途的文档。
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte[] Data
        {
            get
            {
                return StructuralObject.GetValidValue(_Data);
            }
            set
            {
                ReportPropertyChanging("Data");
                _Data = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Data");
            }
        }
        private global::System.Byte[] _Data;

        #endregion
        #region 导航属性
        
        /// <summary>
        /// 没有关于此属性用途的文档。
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "Assoc_DSVSCollection", "Collection")]
        public EntityCollection<Collection> Collections
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Collection>("MTDBModel.Assoc_DSVSCollection", "Collection");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Collection>("MTDBModel.Assoc_DSVSCollection", "Collection", value);
                }
            }
        }
        
        /// <summary>
        /// 没有关于此属性用途的文档。
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_DatasetViewState_0", "Dataset")]
        public Dataset Dataset
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>("MTDBModel.FK_DatasetViewState_0", "Dataset").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>("MTDBModel.FK_DatasetViewState_0", "Dataset").Value = value;
            }
        }
        
        /// <summary>
        /// 没有关于此属性用途的文档。
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Dataset> DatasetReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>("MTDBModel.FK_DatasetViewState_0", "Dataset");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Dataset>("MTDBModel.FK_DatasetViewState_0", "Dataset", value);
                }
            }
        }

        /// <summary>
        /// 没有关于此属性用途的文档。
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Annotations_0", "Annotation")]
        public EntityCollection<Annotation> Annotations
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Annotation>("MTDBModel.FK_Annotations_0", "Annotation");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Annotation>("MTDBModel.FK_Annotations_0", "Annotation", value);
                }
            }
        }

        #endregion
    }
    
    /// <summary>
    /// <para>当您使用实体的导航属性时，您可以使用以下方法中的一种来管理关系：</para>
    /// <para>1. 显式加载。使用 <see cref="System.Data.Objects.DataClasses.EntityCollection&lt;TEntity&gt;.Load()"/>
    /// 显式加载相关对象。</para>
    /// <para>2. 延迟加载。激活导航属性后，对象会立即隐式加载。需要将 ContextOptions.LazyLoadingEnabled 设置为 true。</para>
    /// 有关加载相关对象和管理对象关系的详细信息，请参阅 http://go.microsoft.com/fwlink/?LinkId=272020。
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSDirectory")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [KnownType(typeof(global::LORRIRIA.Database.DSRootDirectory))]
    [KnownType(typeof(global::LORRIRIA.Database.DSHiddenRoot))]
    [KnownType(typeof(global::LORRIRIA.Database.DSRecycleDirectory))]
    [KnownType(typeof(global::LORRIRIA.Database.DSSearchDirectory))]
    public class DSDirectory : Directory
    {
        #region 工厂方法
        
        /// <summary>
        /// 创建新的 DSDirectory 对象。
        /// </summary>
        /// <param name="directoryID">DirectoryID 属性的初始值。</param>
        /// <param name="parentID">ParentID 属性的初始值。</param>
        /// <param name="name">Name 属性的初始值。</param>
        /// <param name="specialFolder">SpecialFolder 属性的初始值。</param>
        /// <param name="isReadOnly">IsReadOnly 属性的初始值。</param>
        public static DSDirectory CreateDSDirectory(global::System.Int64 directoryID, global::System.Int64 parentID, global::System.String name, global::System.Int64 specialFolder, global::System.Boolean isReadOnly)
        {
            DSDirectory dSDirectory = new DSDirectory();
            dSDirectory.DirectoryID = directoryID;
            dSDirectory.ParentID = parentID;
            dSDirectory.Name = name;
            dSDirectory.SpecialFolder = specialFolder;
            dSDirectory.IsReadOnly = isReadOnly;
            return dSDirectory;
        }
        
        #endregion

        #region 导航属性
        
        /// <summary>
        /// 没有关于此属性用途的文档。
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "DSDirectoryDataset", "Dataset")]
        public EntityCollection<Dataset> Datasets
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Dataset>("MTDBModel.DSDirectoryDataset", "Dataset");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Dataset>("MTDBModel.DSDirectoryDataset", "Dataset", value);
                }
            }
        }

        #endregion
    }
    
    /// <summary>
    /// <para>当您使用实体的导航属性时，您可以使用以下方法中的一种来管理关系：</para>
    /// <para>1. 显式加载。使用 <see cref="System.Data.Objects.DataClasses.EntityCollection&lt;TEntity&gt;.Load()"/>
    /// 显式加载相关对象。</para>
    /// <para>2. 延迟加载。激活导航属性后，对象会立即隐式加载。需要将 ContextOptions.LazyLoadingEnabled 设置为 true。</para>
    /// 有关加载相关对象和管理对象关系的详细信息，请参阅 http://go.microsoft.com/fwlink/?LinkId=272020。
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSHiddenRoot")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class DSHiddenRoot : DSDirectory
    {
        #region 工厂方法
        
        /// <summary>
        /// 创建新的 DSHiddenRoot 对象。
        /// </summary>
        /// <param name="directoryID">DirectoryID 属性的初始值。</param>
        /// <param name="parentID">ParentID 属性的初始值。</param>
        /// <param name="name">Name 属性的初始值。</param>
        /// <param name="specialFolder">SpecialFolder 属性的初始值。</param>
        /// <param name="isReadOnly">IsReadOnly 属性的初始值。</param>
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
    
    /// <summary>
    /// <para>当您使用实体的导航属性时，您可以使用以下方法中的一种来管理关系：</para>
    /// <para>1. 显式加载。使用 <see cref="System.Data.Objects.DataClasses.EntityCollection&lt;TEntity&gt;.Load()"/>
    /// 显式加载相关对象。</para>
    /// <para>2. 延迟加载。激活导航属性后，对象会立即隐式加载。需要将 ContextOptions.LazyLoadingEnabled 设置为 true。</para>
    /// 有关加载相关对象和管理对象关系的详细信息，请参阅 http://go.microsoft.com/fwlink/?LinkId=272020。
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSRecycleDirectory")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class DSRecycleDirectory : DSDirectory
    {
        #region 工厂方法
        
        /// <summary>
        /// 创建新的 DSRecycleDirectory 对象。
        /// </summary>
        /// <param name="directoryID">DirectoryID 属性的初始值。</param>
        /// <param name="parentID">ParentID 属性的初始值。</param>
        /// <param name="name">Name 属性的初始值。</param>
        /// <param name="specialFolder">SpecialFolder 属性的初始值。</param>
        /// <param name="isReadOnly">IsReadOnly 属性的初始值。</param>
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
    
    /// <summary>
    /// <para>当您使用实体的导航属性时，您可以使用以下方法中的一种来管理关系：</para>
    /// <para>1. 显式加载。使用 <see cref="System.Data.Objects.DataClasses.EntityCollection&lt;TEntity&gt;.Load()"/>
    /// 显式加载相关对象。</para>
    /// <para>2. 延迟加载。激活导航属性后，对象会立即隐式加载。需要将 ContextOptions.LazyLoadingEnabled 设置为 true。</para>
    /// 有关加载相关对象和管理对象关系的详细信息，请参阅 http://go.microsoft.com/fwlink/?LinkId=272020。
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSRootDirectory")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class DSRootDirectory : DSDirectory
    {
        #region 工厂方法
        
        /// <summary>
        /// 创建新的 DSRootDirectory 对象。
        /// </summary>
        /// <param name="directoryID">DirectoryID 属性的初始值。</param>
        /// <param name="parentID">ParentID 属性的初始值。</param>
        /// <param name="name">Name 属性的初始值。</param>
        /// <param name="specialFolder">SpecialFolder 属性的初始值。</param>
        /// <param name="isReadOnly">IsReadOnly 属性的初始值。</param>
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
    
    /// <summary>
    /// <para>当您使用实体的导航属性时，您可以使用以下方法中的一种来管理关系：</para>
    /// <para>1. 显式加载。使用 <see cref="System.Data.Objects.DataClasses.EntityCollection&lt;TEntity&gt;.Load()"/>
    /// 显式加载相关对象。</para>
    /// <para>2. 延迟加载。激活导航属性后，对象会立即隐式加载。需要将 ContextOptions.LazyLoadingEnabled 设置为 true。</para>
    /// 有关加载相关对象和管理对象关系的详细信息，请参阅 http://go.microsoft.com/fwlink/?LinkId=272020。
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DSSearchDirectory")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class DSSearchDirectory : DSDirectory
    {
        #region 工厂方法
        
        /// <summary>
        /// 创建新的 DSSearchDirectory 对象。
        /// </summary>
        /// <param name="directoryID">DirectoryID 属性的初始值。</param>
        /// <param name="parentID">ParentID 属性的初始值。</param>
        /// <param name="name">Name 属性的初始值。</param>
        /// <param name="specialFolder">SpecialFolder 属性的初始值。</param>
        /// <param name="isReadOnly">IsReadOnly 属性的初始值。</param>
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
}

#pragma warning restore 1591
