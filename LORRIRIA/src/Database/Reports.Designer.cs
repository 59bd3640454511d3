namespace LORRIRIA.Database {
    using System;
    
    
    /// <summary>
    /// There are no comments for LORRIRIA.Database.Report in the schema.
    /// </summary>
    /// <KeyProperties>
    /// ReportID
    /// </KeyProperties>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Report")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public class Report : global::System.Data.Objects.DataClasses.EntityObject {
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
        public static Report CreateReport(global::System.Int64 reportID, global::System.Int64 collectionID, global::System.String comment, global::System.Int64 created, global::System.Int64 modified, global::System.String createUser, global::System.String modifiedUser, global::System.String title, global::System.Int64 directoryID, global::System.Int64 type, global::System.Int64 dataID) {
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
        /// There are no comments for Property ReportID in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 ReportID {
            get {
                return this._ReportID;
            }
            set {
                if (this._ReportID != value) {
                    this.ReportPropertyChanging("ReportID");
                    this._ReportID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ReportID");
                }
            }
        }
        private global::System.Int64 _ReportID;
        /// <summary>
        /// There are no comments for Property CollectionID in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 CollectionID {
            get {
                return this._CollectionID;
            }
            set {
                this.ReportPropertyChanging("CollectionID");
                this._CollectionID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("CollectionID");
            }
        }
        private global::System.Int64 _CollectionID;
        /// <summary>
        /// There are no comments for Property Comment in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Comment {
            get {
                return this._Comment;
            }
            set {
                this.ReportPropertyChanging("Comment");
                this._Comment = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Comment");
            }
        }
        private global::System.String _Comment;
        /// <summary>
        /// There are no comments for Property Created in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 Created {
            get {
                return this._Created;
            }
            set {
                this.ReportPropertyChanging("Created");
                this._Created = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Created");
            }
        }
        private global::System.Int64 _Created;
        /// <summary>
        /// There are no comments for Property Modified in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 Modified {
            get {
                return this._Modified;
            }
            set {
                this.ReportPropertyChanging("Modified");
                this._Modified = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Modified");
            }
        }
        private global::System.Int64 _Modified;
        /// <summary>
        /// There are no comments for Property CreateUser in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String CreateUser {
            get {
                return this._CreateUser;
            }
            set {
                this.ReportPropertyChanging("CreateUser");
                this._CreateUser = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("CreateUser");
            }
        }
        private global::System.String _CreateUser;
        /// <summary>
        /// There are no comments for Property ModifiedUser in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String ModifiedUser {
            get {
                return this._ModifiedUser;
            }
            set {
                this.ReportPropertyChanging("ModifiedUser");
                this._ModifiedUser = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("ModifiedUser");
            }
        }
        private global::System.String _ModifiedUser;
        /// <summary>
        /// There are no comments for Property Title in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Title {
            get {
                return this._Title;
            }
            set {
                this.ReportPropertyChanging("Title");
                this._Title = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Title");
            }
        }
        private global::System.String _Title;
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
                this.ReportPropertyChanging("DirectoryID");
                this._DirectoryID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DirectoryID");
            }
        }
        private global::System.Int64 _DirectoryID;
        /// <summary>
        /// There are no comments for Property Type in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 Type {
            get {
                return this._Type;
            }
            set {
                this.ReportPropertyChanging("Type");
                this._Type = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Type");
            }
        }
        private global::System.Int64 _Type;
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
                this.ReportPropertyChanging("OldDirectory");
                this._OldDirectory = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("OldDirectory");
            }
        }
        private global::System.String _OldDirectory;
        /// <summary>
        /// There are no comments for Property Signatures in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Byte[] Signatures {
            get {
                return global::System.Data.Objects.DataClasses.StructuralObject.GetValidValue(this._Signatures);
            }
            set {
                this.ReportPropertyChanging("Signatures");
                this._Signatures = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Signatures");
            }
        }
        private global::System.Byte[] _Signatures;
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
                this.ReportPropertyChanging("DataID");
                this._DataID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DataID");
            }
        }
        private global::System.Int64 _DataID;

        /// <summary>
        /// There are no comments for Collection in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Xml.Serialization.SoapIgnore()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Report_0", "Collection")]
        public Collection Collection {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Collection>("MTDBModel.FK_Report_0", "Collection").Value;
            }
            set {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Collection>("MTDBModel.FK_Report_0", "Collection").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for Collection in the schema.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<Collection> CollectionReference {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Collection>("MTDBModel.FK_Report_0", "Collection");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Collection>("MTDBModel.FK_Report_0", "Collection", value);
                }
            }
        }

        /// <summary>
        /// There are no comments for RPTDirectory in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Xml.Serialization.SoapIgnore()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "RPTDirectoryReport", "RPTDirectory")]
        public RPTDirectory Directory {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RPTDirectory>("MTDBModel.RPTDirectoryReport", "RPTDirectory").Value;
            }
            set {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RPTDirectory>("MTDBModel.RPTDirectoryReport", "RPTDirectory").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for RPTDirectory in the schema.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<RPTDirectory> DirectoryReference {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RPTDirectory>("MTDBModel.RPTDirectoryReport", "RPTDirectory");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<RPTDirectory>("MTDBModel.RPTDirectoryReport", "RPTDirectory", value);
                }
            }
        }

        /// <summary>
        /// There are no comments for Report_Data in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Xml.Serialization.SoapIgnore()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Report_01", "Report_Data")]
        public Report_Data Data {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Report_Data>("MTDBModel.FK_Report_01", "Report_Data").Value;
            }
            set {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Report_Data>("MTDBModel.FK_Report_01", "Report_Data").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for Report_Data in the schema.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<Report_Data> DataReference {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Report_Data>("MTDBModel.FK_Report_01", "Report_Data");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Report_Data>("MTDBModel.FK_Report_01", "Report_Data", value);
                }
            }
        }
    }
    
    /// <summary>
    /// There are no comments for LORRIRIA.Database.Report_Data in the schema.
    /// </summary>
    /// <KeyProperties>
    /// Index
    /// </KeyProperties>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Report_Data")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public class Report_Data : global::System.Data.Objects.DataClasses.EntityObject {
        /// <summary>
        /// Create a new Report_Data object.
        /// </summary>
        /// <param name="index">Initial value of the Index property.</param>
        /// <param name="data">Initial value of the Data property.</param>
        public static Report_Data CreateReport_Data(global::System.Int64 index, global::System.Byte[] data) {
            Report_Data report_data = new Report_Data();
            report_data.Index = index;
            report_data.Data = data;
            return report_data;
        }
        /// <summary>
        /// There are no comments for Property Index in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 Index {
            get {
                return this._Index;
            }
            set {
                if (this._Index != value) {
                    this.ReportPropertyChanging("Index");
                    this._Index = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Index");
                }
            }
        }
        private global::System.Int64 _Index;
        /// <summary>
        /// There are no comments for Property Data in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Byte[] Data {
            get {
                return global::System.Data.Objects.DataClasses.StructuralObject.GetValidValue(this._Data);
            }
            set {
                this.ReportPropertyChanging("Data");
                this._Data = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Data");
            }
        }
        private global::System.Byte[] _Data;

        /// <summary>
        /// There are no comments for Report in the schema.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Xml.Serialization.SoapIgnore()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Report_01", "Report")]
        public global::System.Data.Objects.DataClasses.EntityCollection<Report> Reports {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Report>("MTDBModel.FK_Report_01", "Report");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Report>("MTDBModel.FK_Report_01", "Report", value);
                }
            }
        }
    }
}
