[assembly: global::System.Data.Objects.DataClasses.EdmSchemaAttribute()]

[assembly: global::System.Data.Objects.DataClasses.EdmRelationshipAttribute("MTDBModel", "FK_DatasetViewState_0", "Dataset", global::System.Data.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(LORRIRIA.Database.Dataset), "DatasetViewState", global::System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LORRIRIA.Database.DatasetViewState), true)]
[assembly: global::System.Data.Objects.DataClasses.EdmRelationshipAttribute("MTDBModel", "Assoc_DSVSCollection", "Collection", global::System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LORRIRIA.Database.Collection), "DatasetViewState", global::System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LORRIRIA.Database.DatasetViewState))]
[assembly: global::System.Data.Objects.DataClasses.EdmRelationshipAttribute("MTDBModel", "FK_Annotations_0", "DatasetViewState", global::System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(LORRIRIA.Database.DatasetViewState), "Annotation", global::System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LORRIRIA.Database.Annotation), true)]
[assembly: global::System.Data.Objects.DataClasses.EdmRelationshipAttribute("MTDBModel", "FK_Dataset_0", "Dataset_Data", global::System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(LORRIRIA.Database.Dataset_Data), "Dataset", global::System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LORRIRIA.Database.Dataset), true)]
[assembly: global::System.Data.Objects.DataClasses.EdmRelationshipAttribute("MTDBModel", "FK_Channel_0", "Dataset", global::System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(LORRIRIA.Database.Dataset), "Channel", global::System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LORRIRIA.Database.Channel), true)]
[assembly: global::System.Data.Objects.DataClasses.EdmRelationshipAttribute("MTDBModel", "DSDirectoryDataset", "DSDirectory", global::System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(LORRIRIA.Database.DSDirectory), "Dataset", global::System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LORRIRIA.Database.Dataset), true)]
[assembly: global::System.Data.Objects.DataClasses.EdmRelationshipAttribute("MTDBModel", "FK_RealTimePoints_0", "Dataset", global::System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(LORRIRIA.Database.Dataset), "RealTimePoint", global::System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LORRIRIA.Database.RealTimePoint), true)]
[assembly: global::System.Data.Objects.DataClasses.EdmRelationshipAttribute("MTDBModel", "FK_Directory_0", "Directory", global::System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(LORRIRIA.Database.Directory), "Directory1", global::System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LORRIRIA.Database.Directory), true)]
[assembly: global::System.Data.Objects.DataClasses.EdmRelationshipAttribute("MTDBModel", "RPTDirectoryReport", "RPTDirectory", global::System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(LORRIRIA.Database.RPTDirectory), "Report", global::System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LORRIRIA.Database.Report), true)]
[assembly: global::System.Data.Objects.DataClasses.EdmRelationshipAttribute("MTDBModel", "FK_Report_0", "Collection", global::System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(LORRIRIA.Database.Collection), "Report", global::System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LORRIRIA.Database.Report), true)]
[assembly: global::System.Data.Objects.DataClasses.EdmRelationshipAttribute("MTDBModel", "FK_Report_01", "Report_Data", global::System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(LORRIRIA.Database.Report_Data), "Report", global::System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(LORRIRIA.Database.Report), true)]

namespace LORRIRIA.Database
{
    /// <KeyProperties>
    /// DatasetViewID
    /// </KeyProperties>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="DatasetViewState")]
    public partial class DatasetViewState : global::System.Data.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new DatasetViewState object.
        /// </summary>
        /// <param name="datasetViewID">Initial value of the DatasetViewID property.</param>
        /// <param name="title">Initial value of the Title property.</param>
        /// <param name="data">Initial value of the Data property.</param>
        public static DatasetViewState CreateDatasetViewState(global::System.Int64 datasetViewID, global::System.String title, global::System.Byte[] data)
        {
            DatasetViewState datasetViewState = new DatasetViewState();
            datasetViewState.DatasetViewID = datasetViewID;
            datasetViewState.Title = title;
            datasetViewState.Data = data;
            return datasetViewState;
        }
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 DatasetViewID
        {
            get
            {
                return this._DatasetViewID;
            }
            set
            {
                if (this._DatasetViewID != value)
                {
                    this.OnDatasetViewIDChanging(value);
                    this.ReportPropertyChanging("DatasetViewID");
                    this._DatasetViewID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("DatasetViewID");
                    this.OnDatasetViewIDChanged();
                }
            }
        }
        private global::System.Int64 _DatasetViewID;
        partial void OnDatasetViewIDChanging(global::System.Int64 value);
        partial void OnDatasetViewIDChanged();

        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Int64> DatasetID
        {
            get
            {
                return this._DatasetID;
            }
            set
            {
                this.OnDatasetIDChanging(value);
                this.ReportPropertyChanging("DatasetID");
                this._DatasetID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DatasetID");
                this.OnDatasetIDChanged();
            }
        }
        private global::System.Nullable<global::System.Int64> _DatasetID;
        partial void OnDatasetIDChanging(global::System.Nullable<global::System.Int64> value);
        partial void OnDatasetIDChanged();

        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                this.OnTitleChanging(value);
                this.ReportPropertyChanging("Title");
                this._Title = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Title");
                this.OnTitleChanged();
            }
        }
        private global::System.String _Title;
        partial void OnTitleChanging(global::System.String value);
        partial void OnTitleChanged();

        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Byte[] Data
        {
            get
            {
                return global::System.Data.Objects.DataClasses.StructuralObject.GetValidValue(this._Data);
            }
            set
            {
                this.OnDataChanging(value);
                this.ReportPropertyChanging("Data");
                this._Data = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Data");
                this.OnDataChanged();
            }
        }
        private global::System.Byte[] _Data;
        partial void OnDataChanging(global::System.Byte[] value);
        partial void OnDataChanged();


        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "Assoc_DSVSCollection", "Collection")]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<Collection> Collections
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Collection>("MTDBModel.Assoc_DSVSCollection", "Collection");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Collection>("MTDBModel.Assoc_DSVSCollection", "Collection", value);
                }
            }
        }
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_DatasetViewState_0", "Dataset")]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Dataset Dataset
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>("MTDBModel.FK_DatasetViewState_0", "Dataset").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>("MTDBModel.FK_DatasetViewState_0", "Dataset").Value = value;
            }
        }
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<Dataset> DatasetReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>("MTDBModel.FK_DatasetViewState_0", "Dataset");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Dataset>("MTDBModel.FK_DatasetViewState_0", "Dataset", value);
                }
            }
        }
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Annotations_0", "Annotation")]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<Annotation> Annotations
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Annotation>("MTDBModel.FK_Annotations_0", "Annotation");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Annotation>("MTDBModel.FK_Annotations_0", "Annotation", value);
                }
            }
        }
    }

    /// <KeyProperties>
    /// Index
    /// </KeyProperties>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Dataset_Data")]
    public partial class Dataset_Data : global::System.Data.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new Dataset_Data object.
        /// </summary>
        /// <param name="index">Initial value of the Index property.</param>
        /// <param name="data">Initial value of the Data property.</param>
        public static Dataset_Data CreateDataset_Data(global::System.Int64 index, global::System.Byte[] data)
        {
            Dataset_Data dataset_Data = new Dataset_Data();
            dataset_Data.Index = index;
            dataset_Data.Data = data;
            return dataset_Data;
        }
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 Index
        {
            get
            {
                return this._Index;
            }
            set
            {
                if (this._Index != value)
                {
                    this.OnIndexChanging(value);
                    this.ReportPropertyChanging("Index");
                    this._Index = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Index");
                    this.OnIndexChanged();
                }
            }
        }
        private global::System.Int64 _Index;
        partial void OnIndexChanging(global::System.Int64 value);
        partial void OnIndexChanged();

        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Byte[] Data
        {
            get
            {
                return global::System.Data.Objects.DataClasses.StructuralObject.GetValidValue(this._Data);
            }
            set
            {
                this.OnDataChanging(value);
                this.ReportPropertyChanging("Data");
                this._Data = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Data");
                this.OnDataChanged();
            }
        }
        private global::System.Byte[] _Data;
        partial void OnDataChanging(global::System.Byte[] value);
        partial void OnDataChanged();


        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Dataset_0", "Dataset")]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<Dataset> Datasets
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Dataset>("MTDBModel.FK_Dataset_0", "Dataset");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Dataset>("MTDBModel.FK_Dataset_0", "Dataset", value);
                }
            }
        }
    }

    public partial class MTDBEntities : global::System.Data.Objects.ObjectContext
    {
        /// <summary>
        /// Initializes a new MTDBEntities object using the connection string found in the 'MTDBEntities' section of the application configuration file.
        /// </summary>
        public MTDBEntities(string connectionString) : 
                base(connectionString, "MTDBEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        /// <summary>
        /// Initialize a new MTDBEntities object.
        /// </summary>
        public MTDBEntities(global::System.Data.EntityClient.EntityConnection connection) : 
                base(connection, "MTDBEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        private global::System.Data.Objects.ObjectSet<Collection> _Collections;
        private global::System.Data.Objects.ObjectSet<DatasetViewState> _DatasetViewStates;
        private global::System.Data.Objects.ObjectSet<Report> _Reports;
        private global::System.Data.Objects.ObjectSet<Directory> _Directories;
        private global::System.Data.Objects.ObjectSet<Channel> _Channels;
        private global::System.Data.Objects.ObjectSet<Dataset> _Datasets;
        private global::System.Data.Objects.ObjectSet<RealTimePoint> _RealTimePoints;
        private global::System.Data.Objects.ObjectSet<Annotation> _Annotations;
        private global::System.Data.Objects.ObjectSet<Dataset_Data> _Dataset_Data;
        private global::System.Data.Objects.ObjectSet<Report_Data> _Report_Data;
        private global::System.Data.Objects.ObjectSet<Property> _Properties;

        public global::System.Data.Objects.ObjectSet<Collection> Collections
        {
            get
            {
                if ((this._Collections == null))
                {
                    this._Collections = base.CreateObjectSet<Collection>("Collections");
                }
                return this._Collections;
            }
        }

        public global::System.Data.Objects.ObjectSet<DatasetViewState> DatasetViewStates
        {
            get
            {
                if ((this._DatasetViewStates == null))
                {
                    this._DatasetViewStates = base.CreateObjectSet<DatasetViewState>("DatasetViewStates");
                }
                return this._DatasetViewStates;
            }
        }

        public global::System.Data.Objects.ObjectSet<Report> Reports
        {
            get
            {
                if ((this._Reports == null))
                {
                    this._Reports = base.CreateObjectSet<Report>("Reports");
                }
                return this._Reports;
            }
        }

        public global::System.Data.Objects.ObjectSet<Directory> Directories
        {
            get
            {
                if ((this._Directories == null))
                {
                    this._Directories = base.CreateObjectSet<Directory>("Directories");
                }
                return this._Directories;
            }
        }

        public global::System.Data.Objects.ObjectSet<Channel> Channels
        {
            get
            {
                if ((this._Channels == null))
                {
                    this._Channels = base.CreateObjectSet<Channel>("Channels");
                }
                return this._Channels;
            }
        }

        public global::System.Data.Objects.ObjectSet<Dataset> Datasets
        {
            get
            {
                if ((this._Datasets == null))
                {
                    this._Datasets = base.CreateObjectSet<Dataset>("Datasets");
                }
                return this._Datasets;
            }
        }

        public global::System.Data.Objects.ObjectSet<RealTimePoint> RealTimePoints
        {
            get
            {
                if ((this._RealTimePoints == null))
                {
                    this._RealTimePoints = base.CreateObjectSet<RealTimePoint>("RealTimePoints");
                }
                return this._RealTimePoints;
            }
        }

        public global::System.Data.Objects.ObjectSet<Annotation> Annotations
        {
            get
            {
                if ((this._Annotations == null))
                {
                    this._Annotations = base.CreateObjectSet<Annotation>("Annotations");
                }
                return this._Annotations;
            }
        }

        public global::System.Data.Objects.ObjectSet<Dataset_Data> Dataset_Data
        {
            get
            {
                if ((this._Dataset_Data == null))
                {
                    this._Dataset_Data = base.CreateObjectSet<Dataset_Data>("Dataset_Data");
                }
                return this._Dataset_Data;
            }
        }

        public global::System.Data.Objects.ObjectSet<Report_Data> Report_Data
        {
            get
            {
                if ((this._Report_Data == null))
                {
                    this._Report_Data = base.CreateObjectSet<Report_Data>("Report_Data");
                }
                return this._Report_Data;
            }
        }

        public global::System.Data.Objects.ObjectSet<Property> Properties
        {
            get
            {
                if ((this._Properties == null))
                {
                    this._Properties = base.CreateObjectSet<Property>("Properties");
                }
                return this._Properties;
            }
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Collections EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToCollections(Collection collection)
        {
            base.AddObject("Collections", collection);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the DatasetViewStates EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToDatasetViewStates(DatasetViewState datasetViewState)
        {
            base.AddObject("DatasetViewStates", datasetViewState);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Reports EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToReports(Report report)
        {
            base.AddObject("Reports", report);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Directories EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToDirectories(Directory directory)
        {
            base.AddObject("Directories", directory);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Channels EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToChannels(Channel channel)
        {
            base.AddObject("Channels", channel);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Datasets EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToDatasets(Dataset dataset)
        {
            base.AddObject("Datasets", dataset);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the RealTimePoints EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToRealTimePoints(RealTimePoint realTimePoint)
        {
            base.AddObject("RealTimePoints", realTimePoint);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Annotations EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAnnotations(Annotation annotation)
        {
            base.AddObject("Annotations", annotation);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Dataset_Data EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToDataset_Data(Dataset_Data dataset_Data)
        {
            base.AddObject("Dataset_Data", dataset_Data);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Report_Data EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToReport_Data(Report_Data report_Data)
        {
            base.AddObject("Report_Data", report_Data);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Properties EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToProperties(Property property)
        {
            base.AddObject("Properties", property);
        }
    }

}
