#pragma warning disable 1591

namespace LORRIRIA.Database {
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Dataset")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class Dataset : global::System.Data.Objects.DataClasses.EntityObject {
        /// <summary>
        /// Create a new Dataset object.
        /// </summary>
        /// <param name="datasetID">Initial value of the DatasetID property.</param>
        /// <param name="timeZone">Initial value of the TimeZone property.</param>
        /// <param name="readings">Initial value of the Readings property.</param>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="startTime">Initial value of the StartTime property.</param>
        /// <param name="endTime">Initial value of the EndTime property.</param>
        /// <param name="deviceType">Initial value of the DeviceType property.</param>
        /// <param name="serial">Initial value of the Serial property.</param>
        /// <param name="user_DeviceID">Initial value of the User_DeviceID property.</param>
        /// <param name="last_Cal">Initial value of the Last_Cal property.</param>
        /// <param name="readingRate">Initial value of the ReadingRate property.</param>
        /// <param name="triggers">Initial value of the Triggers property.</param>
        /// <param name="isRealtime">Initial value of the IsRealtime property.</param>
        /// <param name="dataID">Initial value of the DataID property.</param>
        public static Dataset CreateDataset(global::System.Int64 datasetID, global::System.String timeZone, global::System.Int64 readings, global::System.Int64 directoryID, global::System.Int64 startTime, global::System.Int64 endTime, global::System.String deviceType, global::System.String serial, global::System.String user_DeviceID, global::System.Int64 last_Cal, global::System.Double readingRate, global::System.Int64 triggers, global::System.Boolean isRealtime, global::System.Int64 dataID) {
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
        /// There are no comments for Property DatasetID in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 DatasetID {
            get {
                return this._DatasetID;
            }
            set {
                if (this._DatasetID != value) {
                    this.DatasetIDChanging(value);
                    this.ReportPropertyChanging("DatasetID");
                    this._DatasetID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("DatasetID");
                    this.DatasetIDChanged();
                }
            }
        }
        private global::System.Int64 _DatasetID;
        partial void DatasetIDChanging(global::System.Int64 value);
        partial void DatasetIDChanged();
        /// <summary>
        /// There are no comments for Property TimeZone in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String TimeZone {
            get {
                return this._TimeZone;
            }
            set {
                this.OnTimeZoneChanging(value);
                this.ReportPropertyChanging("TimeZone");
                this._TimeZone = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("TimeZone");
                this.OnTimeZoneChanged();
            }
        }
        private global::System.String _TimeZone;
        partial void OnTimeZoneChanging(global::System.String value);
        partial void OnTimeZoneChanged();
        /// <summary>
        /// There are no comments for Property Readings in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 Readings {
            get {
                return this._Readings;
            }
            set {
                this.OnReadingsChanging(value);
                this.ReportPropertyChanging("Readings");
                this._Readings = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Readings");
                this.OnReadingsChanged();
            }
        }
        private global::System.Int64 _Readings;
        partial void OnReadingsChanging(global::System.Int64 value);
        partial void OnReadingsChanged();
        /// <summary>
        /// There are no comments for Property DirectoryID in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 DirectoryID {
            get {
                return this._DirectoryID;
            }
            set {
                this.OnDirectoryIDChanging(value);
                this.ReportPropertyChanging("DirectoryID");
                this._DirectoryID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DirectoryID");
                this.OnDirectoryIDChanged();
            }
        }
        private global::System.Int64 _DirectoryID;
        partial void OnDirectoryIDChanging(global::System.Int64 value);
        partial void OnDirectoryIDChanged();
        /// <summary>
        /// There are no comments for Property StartTime in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 StartTime {
            get {
                return this._StartTime;
            }
            set {
                this.OnStartTimeChanging(value);
                this.ReportPropertyChanging("StartTime");
                this._StartTime = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("StartTime");
                this.OnStartTimeChanged();
            }
        }
        private global::System.Int64 _StartTime;
        partial void OnStartTimeChanging(global::System.Int64 value);
        partial void OnStartTimeChanged();
        /// <summary>
        /// There are no comments for Property EndTime in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 EndTime {
            get {
                return this._EndTime;
            }
            set {
                this.OnEndTimeChanging(value);
                this.ReportPropertyChanging("EndTime");
                this._EndTime = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("EndTime");
                this.OnEndTimeChanged();
            }
        }
        private global::System.Int64 _EndTime;
        partial void OnEndTimeChanging(global::System.Int64 value);
        partial void OnEndTimeChanged();
        /// <summary>
        /// There are no comments for Property DeviceType in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String DeviceType {
            get {
                return this._DeviceType;
            }
            set {
                this.OnDeviceTypeChanging(value);
                this.ReportPropertyChanging("DeviceType");
                this._DeviceType = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("DeviceType");
                this.OnDeviceTypeChanged();
            }
        }
        private global::System.String _DeviceType;
        partial void OnDeviceTypeChanging(global::System.String value);
        partial void OnDeviceTypeChanged();
        /// <summary>
        /// There are no comments for Property Serial in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Serial {
            get {
                return this._Serial;
            }
            set {
                this.OnSerialChanging(value);
                this.ReportPropertyChanging("Serial");
                this._Serial = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Serial");
                this.OnSerialChanged();
            }
        }
        private global::System.String _Serial;
        partial void OnSerialChanging(global::System.String value);
        partial void OnSerialChanged();
        /// <summary>
        /// There are no comments for Property User_DeviceID in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String User_DeviceID {
            get {
                return this._User_DeviceID;
            }
            set {
                this.OnUser_DeviceIDChanging(value);
                this.ReportPropertyChanging("User_DeviceID");
                this._User_DeviceID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("User_DeviceID");
                this.OnUser_DeviceIDChanged();
            }
        }
        private global::System.String _User_DeviceID;
        partial void OnUser_DeviceIDChanging(global::System.String value);
        partial void OnUser_DeviceIDChanged();
        /// <summary>
        /// There are no comments for Property Last_Cal in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 Last_Cal {
            get {
                return this._Last_Cal;
            }
            set {
                this.OnLast_CalChanging(value);
                this.ReportPropertyChanging("Last_Cal");
                this._Last_Cal = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Last_Cal");
                this.OnLast_CalChanged();
            }
        }
        private global::System.Int64 _Last_Cal;
        partial void OnLast_CalChanging(global::System.Int64 value);
        partial void OnLast_CalChanged();
        /// <summary>
        /// There are no comments for Property ReadingRate in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Double ReadingRate {
            get {
                return this._ReadingRate;
            }
            set {
                this.OnReadingRateChanging(value);
                this.ReportPropertyChanging("ReadingRate");
                this._ReadingRate = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ReadingRate");
                this.OnReadingRateChanged();
            }
        }
        private global::System.Double _ReadingRate;
        partial void OnReadingRateChanging(global::System.Double value);
        partial void OnReadingRateChanged();
        /// <summary>
        /// There are no comments for Property Triggers in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 Triggers {
            get {
                return this._Triggers;
            }
            set {
                this.OnTriggersChanging(value);
                this.ReportPropertyChanging("Triggers");
                this._Triggers = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Triggers");
                this.OnTriggersChanged();
            }
        }
        private global::System.Int64 _Triggers;
        partial void OnTriggersChanging(global::System.Int64 value);
        partial void OnTriggersChanged();
        /// <summary>
        /// There are no comments for Property OldDirectory in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String OldDirectory {
            get {
                return this._OldDirectory;
            }
            set {
                this.OnOldDirectoryChanging(value);
                this.ReportPropertyChanging("OldDirectory");
                this._OldDirectory = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("OldDirectory");
                this.OnOldDirectoryChanged();
            }
        }
        private global::System.String _OldDirectory;
        partial void OnOldDirectoryChanging(global::System.String value);
        partial void OnOldDirectoryChanged();
        /// <summary>
        /// There are no comments for Property DownloadTime in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Int64> DownloadTime {
            get {
                return this._DownloadTime;
            }
            set {
                this.OnDownloadTimeChanging(value);
                this.ReportPropertyChanging("DownloadTime");
                this._DownloadTime = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DownloadTime");
                this.OnDownloadTimeChanged();
            }
        }
        private global::System.Nullable<global::System.Int64> _DownloadTime;
        partial void OnDownloadTimeChanging(global::System.Nullable<global::System.Int64> value);
        partial void OnDownloadTimeChanged();
        /// <summary>
        /// There are no comments for Property IsRealtime in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Boolean IsRealtime {
            get {
                return this._IsRealtime;
            }
            set {
                this.OnIsRealtimeChanging(value);
                this.ReportPropertyChanging("IsRealtime");
                this._IsRealtime = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsRealtime");
                this.OnIsRealtimeChanged();
            }
        }
        private global::System.Boolean _IsRealtime;
        partial void OnIsRealtimeChanging(global::System.Boolean value);
        partial void OnIsRealtimeChanged();
        /// <summary>
        /// There are no comments for Property DataID in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 DataID {
            get {
                return this._DataID;
            }
            set {
                this.OnDataIDChanging(value);
                this.ReportPropertyChanging("DataID");
                this._DataID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DataID");
                this.OnDataIDChanged();
            }
        }
        private global::System.Int64 _DataID;
        partial void OnDataIDChanging(global::System.Int64 value);
        partial void OnDataIDChanged();
        /// <summary>
        /// There are no comments for DatasetViewStates in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_DatasetViewState_0", "DatasetViewState")]
        public global::System.Data.Objects.DataClasses.EntityCollection<DatasetViewState> DatasetViewStates {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<DatasetViewState>("MTDBModel.FK_DatasetViewState_0", "DatasetViewState");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<DatasetViewState>("MTDBModel.FK_DatasetViewState_0", "DatasetViewState", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for Channels in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Channel_0", "Channel")]
        public global::System.Data.Objects.DataClasses.EntityCollection<Channel> Channels {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<Channel>("MTDBModel.FK_Channel_0", "Channel");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<Channel>("MTDBModel.FK_Channel_0", "Channel", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for Directory in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "DSDirectoryDataset", "DSDirectory")]
        public DSDirectory Directory {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<DSDirectory>("MTDBModel.DSDirectoryDataset", "DSDirectory").Value;
            }
            set {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<DSDirectory>("MTDBModel.DSDirectoryDataset", "DSDirectory").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for DirectoryReference in the schema.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<DSDirectory> DirectoryReference {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<DSDirectory>("MTDBModel.DSDirectoryDataset", "DSDirectory");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<DSDirectory>("MTDBModel.DSDirectoryDataset", "DSDirectory", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for RealTimePoints in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_RealTimePoints_0", "RealTimePoint")]
        public global::System.Data.Objects.DataClasses.EntityCollection<RealTimePoint> RealTimePoints {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<RealTimePoint>("MTDBModel.FK_RealTimePoints_0", "RealTimePoint");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<RealTimePoint>("MTDBModel.FK_RealTimePoints_0", "RealTimePoint", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for Data in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Dataset_0", "Dataset_Data")]
        public Dataset_Data Data {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<Dataset_Data>("MTDBModel.FK_Dataset_0", "Dataset_Data").Value;
            }
            set {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<Dataset_Data>("MTDBModel.FK_Dataset_0", "Dataset_Data").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for DataReference in the schema.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<Dataset_Data> DataReference {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<Dataset_Data>("MTDBModel.FK_Dataset_0", "Dataset_Data");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<Dataset_Data>("MTDBModel.FK_Dataset_0", "Dataset_Data", value);
                }
            }
        }
    }
}

#pragma warning restore 1591
