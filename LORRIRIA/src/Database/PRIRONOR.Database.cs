/*
 * Maps two Entity Framework entities, Dataset and Dataset_Data, onto the MTDBModel conceptual
 * model so an object context can track, load and save them. Each scalar property stores its value
 * in a private field and wraps every write in ReportPropertyChanging and ReportPropertyChanged,
 * which is how the change tracker learns the old and new values. Navigation properties hold no
 * state of their own; they ask the entity's RelationshipManager for the collection or reference
 * registered under a relationship name and role, so those strings must match the model exactly.
 * The two types meet through the FK_Dataset_0 relationship: one Dataset_Data can be referenced by
 * many Dataset rows. DataContract with IsReference=true lets cycles such as Dataset to Data to
 * Datasets serialize as shared references instead of recursing forever.
 */
namespace LORRIRIA.Database {
    using System;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Data.EntityClient;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Dataset_Data")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Dataset_Data : EntityObject {
        /// <summary>
        /// Create a new Dataset_Data object.
        /// </summary>
        /// <param name="index">Initial value of Index.</param>
        /// <param name="data">Initial value of Data.</param>
        public static Dataset_Data CreateDataset_Data(global::System.Int64 index, global::System.Byte[] data) {
            // Sets only the two non-nullable properties, Index and Data, so a new object already
            // has values for both required columns before it is added to a context; both values
            // pass through the normal setters and raise change notifications.
            Dataset_Data dataset_Data = new Dataset_Data();
            dataset_Data.Index = index;
            dataset_Data.Data = data;
            return dataset_Data;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 Index {
            get {
                return _Index;
            }
            set {
                // Unlike the non-key setters, the key setter returns early when the value is
                // unchanged, so assigning the current key again raises no notifications and is not
                // recorded as a key change; for example, with Index 5, assigning 5 does nothing,
                // while assigning 6 raises Changing, stores 6, then raises Changed.
                if (_Index != value) {
                    // Changing must be reported before the field is written so the tracker can
                    // capture the original value; Changed then records the new one.
                    ReportPropertyChanging("Index");
                    _Index = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Index");
                }
            }
        }
        /// <summary>
        /// Backing field for the entity key; it is written only through the Index setter so every
        /// change is reported.
        /// </summary>
        private global::System.Int64 _Index;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte[] Data {
            get {
                // Reads go through StructuralObject.GetValidValue rather than returning the field
                // directly.
                return StructuralObject.GetValidValue(_Data);
            }
            set {
                // No equality check here, so every assignment, even of an identical array, is
                // reported to the change tracker.
                ReportPropertyChanging("Data");
                // The false flag matches IsNullable=false on the attribute above.
                _Data = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Data");
            }
        }
        /// <summary>
        /// Backing field for the binary payload; reads and writes of it go through the Data
        /// property.
        /// </summary>
        private global::System.Byte[] _Data;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Dataset_0", "Dataset")]
        public EntityCollection<Dataset> Datasets {
            get {
                // Returns the collection the RelationshipManager keeps for role "Dataset" of
                // FK_Dataset_0; the opposite end of the same relationship is Dataset.Data, so this
                // is the many side of the link.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Dataset>("MTDBModel.FK_Dataset_0", "Dataset");
            }
            set {
                // A null assignment is ignored, so the collection cannot be detached by setting it
                // to null; a non-null collection is handed to InitializeRelatedCollection to be
                // wired into this entity.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Dataset>("MTDBModel.FK_Dataset_0", "Dataset", value);
                }
            }
        }
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Dataset")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Dataset : EntityObject {
        /// <summary>
        /// Create a new Dataset object.
        /// </summary>
        /// <param name="datasetID">Initial value of DatasetID.</param>
        /// <param name="timeZone">Initial value of TimeZone.</param>
        /// <param name="readings">Initial value of Readings.</param>
        /// <param name="directoryID">Initial value of DirectoryID.</param>
        /// <param name="startTime">Initial value of StartTime.</param>
        /// <param name="endTime">Initial value of EndTime.</param>
        /// <param name="deviceType">Initial value of DeviceType.</param>
        /// <param name="serial">Initial value of Serial.</param>
        /// <param name="user_DeviceID">Initial value of User_DeviceID.</param>
        /// <param name="last_Cal">Initial value of Last_Cal.</param>
        /// <param name="readingRate">Initial value of ReadingRate.</param>
        /// <param name="triggers">Initial value of Triggers.</param>
        /// <param name="isRealtime">Initial value of IsRealtime.</param>
        /// <param name="dataID">Initial value of DataID.</param>
        public static Dataset CreateDataset(global::System.Int64 datasetID, global::System.String timeZone, global::System.Int64 readings, global::System.Int64 directoryID, global::System.Int64 startTime, global::System.Int64 endTime, global::System.String deviceType, global::System.String serial, global::System.String user_DeviceID, global::System.Int64 last_Cal, global::System.Double readingRate, global::System.Int64 triggers, global::System.Boolean isRealtime, global::System.Int64 dataID) {
            // Sets all fourteen non-nullable properties through their setters; OldDirectory and
            // DownloadTime are nullable and are left at their default of null, and no navigation
            // property is touched, so Directory and Data must be linked separately.
            Dataset dataset = new Dataset();
            dataset.DatasetID = datasetID;
            dataset.TimeZone = timeZone;
            dataset.Readings = readings;
            dataset.DirectoryID = directoryID;
            dataset.StartTime = startTime;
            dataset.EndTime = endTime;
            dataset.DeviceType = deviceType;
            dataset.Serial = serial;
            dataset.User_DeviceID = user_DeviceID;
            dataset.Last_Cal = last_Cal;
            dataset.ReadingRate = readingRate;
            dataset.Triggers = triggers;
            dataset.IsRealtime = isRealtime;
            dataset.DataID = dataID;
            return dataset;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 DatasetID {
            get {
                return _DatasetID;
            }
            set {
                // Same early return as Dataset_Data.Index: reassigning the current key raises no
                // notifications, while any other value is reported as a key change.
                if (_DatasetID != value) {
                    ReportPropertyChanging("DatasetID");
                    _DatasetID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("DatasetID");
                }
            }
        }
        /// <summary>
        /// Backing field for the entity key of Dataset.
        /// </summary>
        private global::System.Int64 _DatasetID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String TimeZone {
            get {
                return _TimeZone;
            }
            set {
                ReportPropertyChanging("TimeZone");
                // The false flag mirrors IsNullable=false; compare OldDirectory, which passes
                // true.
                _TimeZone = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("TimeZone");
            }
        }
        private global::System.String _TimeZone;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 Readings {
            get {
                return _Readings;
            }
            set {
                ReportPropertyChanging("Readings");
                // Value-type properties use the overload without a nullability flag, since an
                // Int64 cannot hold null.
                _Readings = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Readings");
            }
        }
        private global::System.Int64 _Readings;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 DirectoryID {
            get {
                return _DirectoryID;
            }
            set {
                ReportPropertyChanging("DirectoryID");
                // Reported as a plain scalar change; this setter does not update the Directory
                // navigation property.
                _DirectoryID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DirectoryID");
            }
        }
        private global::System.Int64 _DirectoryID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 StartTime {
            get {
                return _StartTime;
            }
            set {
                ReportPropertyChanging("StartTime");
                // StartTime and EndTime are separate Int64 columns; neither setter checks one
                // against the other.
                _StartTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("StartTime");
            }
        }
        private global::System.Int64 _StartTime;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 EndTime {
            get {
                return _EndTime;
            }
            set {
                ReportPropertyChanging("EndTime");
                _EndTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("EndTime");
            }
        }
        private global::System.Int64 _EndTime;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String DeviceType {
            get {
                return _DeviceType;
            }
            set {
                ReportPropertyChanging("DeviceType");
                // DeviceType, Serial and User_DeviceID are all non-nullable strings and share the
                // same false flag.
                _DeviceType = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("DeviceType");
            }
        }
        private global::System.String _DeviceType;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Serial {
            get {
                return _Serial;
            }
            set {
                ReportPropertyChanging("Serial");
                _Serial = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Serial");
            }
        }
        private global::System.String _Serial;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String User_DeviceID {
            get {
                return _User_DeviceID;
            }
            set {
                ReportPropertyChanging("User_DeviceID");
                _User_DeviceID = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("User_DeviceID");
            }
        }
        private global::System.String _User_DeviceID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 Last_Cal {
            get {
                return _Last_Cal;
            }
            set {
                ReportPropertyChanging("Last_Cal");
                _Last_Cal = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Last_Cal");
            }
        }
        private global::System.Int64 _Last_Cal;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Double ReadingRate {
            get {
                return _ReadingRate;
            }
            set {
                ReportPropertyChanging("ReadingRate");
                // ReadingRate is the only Double column on Dataset and uses the Double overload of
                // SetValidValue.
                _ReadingRate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ReadingRate");
            }
        }
        private global::System.Double _ReadingRate;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 Triggers {
            get {
                return _Triggers;
            }
            set {
                ReportPropertyChanging("Triggers");
                // Triggers is stored as an Int64 like the other counters and is reported on every
                // assignment.
                _Triggers = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Triggers");
            }
        }
        private global::System.Int64 _Triggers;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String OldDirectory {
            get {
                return _OldDirectory;
            }
            set {
                ReportPropertyChanging("OldDirectory");
                // Passing true here matches IsNullable=true, so OldDirectory is the one string
                // column allowed to be empty of a value.
                _OldDirectory = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("OldDirectory");
            }
        }
        private global::System.String _OldDirectory;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int64> DownloadTime {
            get {
                return _DownloadTime;
            }
            set {
                ReportPropertyChanging("DownloadTime");
                // Uses the Nullable<Int64> overload, so DownloadTime can hold null, matching
                // IsNullable=true.
                _DownloadTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DownloadTime");
            }
        }
        private Nullable<global::System.Int64> _DownloadTime;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean IsRealtime {
            get {
                return _IsRealtime;
            }
            set {
                ReportPropertyChanging("IsRealtime");
                // IsRealtime is a non-nullable Boolean set in CreateDataset.
                _IsRealtime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsRealtime");
            }
        }
        private global::System.Boolean _IsRealtime;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 DataID {
            get {
                return _DataID;
            }
            set {
                ReportPropertyChanging("DataID");
                // DataID is written as an ordinary scalar; this setter does not change the Data
                // navigation property.
                _DataID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DataID");
            }
        }
        private global::System.Int64 _DataID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_DatasetViewState_0", "DatasetViewState")]
        public EntityCollection<DatasetViewState> DatasetViewStates {
            get {
                // Returns the DatasetViewState collection for FK_DatasetViewState_0; XmlIgnore and
                // SoapIgnore keep it out of XML and SOAP output, while DataMember still includes
                // it in data-contract serialization.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DatasetViewState>("MTDBModel.FK_DatasetViewState_0", "DatasetViewState");
            }
            set {
                // As with the other collection setters, null is ignored and a non-null collection
                // is passed to InitializeRelatedCollection.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DatasetViewState>("MTDBModel.FK_DatasetViewState_0", "DatasetViewState", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Channel_0", "Channel")]
        public EntityCollection<Channel> Channels {
            get {
                // Returns the Channel collection for FK_Channel_0 from the same
                // RelationshipManager, so it reflects whatever channels the context has related to
                // this dataset.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Channel>("MTDBModel.FK_Channel_0", "Channel");
            }
            set {
                // Null is ignored here too, so the channel collection cannot be removed by setting
                // it to null.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Channel>("MTDBModel.FK_Channel_0", "Channel", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "DSDirectoryDataset", "DSDirectory")]
        public DSDirectory Directory {
            get {
                // Reads the Value of the same EntityReference that DirectoryReference exposes, so
                // loading or changing either one is visible through the other.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DSDirectory>("MTDBModel.DSDirectoryDataset", "DSDirectory").Value;
            }
            // Unlike the DirectoryReference setter, there is no null check: any value, null
            // included, is written straight to the reference's Value.
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DSDirectory>("MTDBModel.DSDirectoryDataset", "DSDirectory").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<DSDirectory> DirectoryReference {
            get {
                // Exposes the EntityReference itself, which gives access to operations such as
                // Load that the Directory property does not; BrowsableAttribute(false) hides it
                // from property grids.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DSDirectory>("MTDBModel.DSDirectoryDataset", "DSDirectory");
            }
            set {
                // A null reference is ignored; a non-null one is handed to
                // InitializeRelatedReference under the DSDirectoryDataset relationship.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<DSDirectory>("MTDBModel.DSDirectoryDataset", "DSDirectory", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_RealTimePoints_0", "RealTimePoint")]
        public EntityCollection<RealTimePoint> RealTimePoints {
            get {
                // Returns the RealTimePoint collection for FK_RealTimePoints_0, fetched from the
                // RelationshipManager on each access.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<RealTimePoint>("MTDBModel.FK_RealTimePoints_0", "RealTimePoint");
            }
            set {
                // Null is ignored; a non-null collection is wired in through
                // InitializeRelatedCollection.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<RealTimePoint>("MTDBModel.FK_RealTimePoints_0", "RealTimePoint", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Dataset_0", "Dataset_Data")]
        public Dataset_Data Data {
            get {
                // Uses the same relationship name as Dataset_Data.Datasets but the "Dataset_Data"
                // role, so it is the single-valued end of that link: each Dataset points to at
                // most one Dataset_Data.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset_Data>("MTDBModel.FK_Dataset_0", "Dataset_Data").Value;
            }
            // Writes straight to the reference's Value with no null check, matching the Directory
            // setter.
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset_Data>("MTDBModel.FK_Dataset_0", "Dataset_Data").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Dataset_Data> DataReference {
            get {
                // Exposes the EntityReference behind Data, the same object the Data property reads
                // and writes.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset_Data>("MTDBModel.FK_Dataset_0", "Dataset_Data");
            }
            set {
                // Null is ignored; a non-null reference is wired in through
                // InitializeRelatedReference for FK_Dataset_0.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Dataset_Data>("MTDBModel.FK_Dataset_0", "Dataset_Data", value);
                }
            }
        }
    }
}
