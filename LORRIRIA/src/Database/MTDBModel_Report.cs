/*
 * Entity classes for the MTDBModel entity types Report and Report_Data, derived from EntityObject
 * so the object context tracks their changes. Each scalar setter runs one sequence: a partial
 * Changing hook, ReportPropertyChanging, a SetValidValue check and store, ReportPropertyChanged,
 * then a partial Changed hook; only the key setters, ReportID and Index, skip it when the value is
 * unchanged. Navigation properties keep no fields and read and write through the
 * RelationshipManager, addressed by name pairs from gb.A. Report.Data, Report.DataReference and
 * Report_Data.Reports are the two ends of the single relationship FK_Report_01. Warning 1591 is
 * turned off for public members that lack XML comments.
 */
#pragma warning disable 1591

namespace LORRIRIA.Database
{
    #region Entities
    #region Report
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Report")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class Report : global::System.Data.Objects.DataClasses.EntityObject 
    {
        #region Factory Method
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
        public static Report CreateReport(long reportID, long collectionID, string comment, long created, long modified, string createUser, string modifiedUser, string title, long directoryID, long type, long dataID)
        {
            // Builds a detached Report and fills each non-nullable property through its own
            // setter, so each assignment runs the same hooks, notifications and null checks as a
            // normal set; the nullable OldDirectory and Signatures are not parameters and stay
            // null.
            Report report = new Report();
            // The ReportID setter ignores a value equal to the current one, and a fresh object
            // holds 0, so CreateReport(0, ...) runs none of the ReportID hooks or notifications,
            // while any other value runs them all.
            report.ReportID = reportID;
            report.CollectionID = collectionID;
            // Comment, CreateUser, ModifiedUser and Title are non-nullable strings, so a null
            // argument for any of them throws from SetValidValue inside that setter, and the
            // factory stops partway without returning.
            report.Comment = comment;
            report.Created = created;
            report.Modified = modified;
            report.CreateUser = createUser;
            report.ModifiedUser = modifiedUser;
            report.Title = title;
            report.DirectoryID = directoryID;
            report.Type = type;
            report.DataID = dataID;
            // Returned without being attached to any context; adding it to one is left to the
            // caller.
            return report;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long ReportID
        {
            get
            {
                return _ReportID;
            }
            set
            {
                // Only the key property compares first: setting ReportID to 5 when it is already 5
                // runs nothing, whereas the other setters below raise hooks and notifications even
                // for an equal value.
                if (_ReportID != value)
                {
                    // The hook runs before anything is announced, so an implementation in another
                    // part of the class sees the old value in _ReportID and the new one as its
                    // argument; with no implementation the call does nothing.
                    OnReportIDChanging(value);
                    // Announces the change to the entity's change tracker; the same gb.A argument
                    // is passed to ReportPropertyChanged two steps later so the pair refers to one
                    // property.
                    ReportPropertyChanging(global::gb.A(1023688889));
                    // For a long, SetValidValue performs no check and returns the value as given,
                    // so any long is accepted as the key here.
                    _ReportID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    // Raised only after the field is stored, so anything reacting to this
                    // notification reads the new ReportID.
                    ReportPropertyChanged(global::gb.A(1023688889));
                    OnReportIDChanged();
                }
            }
        }
        /// <summary>
        /// Backing field for the entity key; it is 0 until a value is set.
        /// </summary>
        private long _ReportID;
        /// <summary>
        /// Declared without a body; another part of this partial class may implement it to validate
        /// or react before the value changes.
        /// </summary>
        partial void OnReportIDChanging(long value);
        partial void OnReportIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long CollectionID
        {
            get
            {
                return _CollectionID;
            }
            set
            {
                // No equality test: assigning the current CollectionID again still runs both hooks
                // and both notifications, so the tracker is told of a change even when the value
                // is the same.
                OnCollectionIDChanging(value);
                // The same gb.A argument appears in ReportPropertyChanged below, pairing the two
                // notifications for this property.
                ReportPropertyChanging(global::gb.A(1023691919));
                // Stored as a plain long; setting it does not touch the Collection navigation
                // property, which goes through the RelationshipManager instead.
                _CollectionID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged(global::gb.A(1023691919));
                OnCollectionIDChanged();
            }
        }
        private long _CollectionID;
        partial void OnCollectionIDChanging(long value);
        partial void OnCollectionIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Comment
        {
            get
            {
                return _Comment;
            }
            set
            {
                OnCommentChanging(value);
                ReportPropertyChanging(global::gb.A(1023698961));
                // The false argument marks Comment as non-nullable: a null value makes
                // SetValidValue throw after OnCommentChanging and ReportPropertyChanging have
                // already run, and _Comment keeps its old value; an empty string is accepted.
                _Comment = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(global::gb.A(1023698961));
                OnCommentChanged();
            }
        }
        private string _Comment;
        partial void OnCommentChanging(string value);
        partial void OnCommentChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long Created
        {
            get
            {
                return _Created;
            }
            set
            {
                // Created is held as a long; nothing in this class says how the number maps to a
                // date or time, and no range is checked.
                OnCreatedChanging(value);
                ReportPropertyChanging(global::gb.A(1023688872));
                // Any long is stored, including negative values.
                _Created = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged(global::gb.A(1023688872));
                OnCreatedChanged();
            }
        }
        private long _Created;
        partial void OnCreatedChanging(long value);
        partial void OnCreatedChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long Modified
        {
            get
            {
                return _Modified;
            }
            set
            {
                // Like Created, Modified is a long without a range check, and the class does not
                // compare it with Created, so Modified may be set lower than Created.
                OnModifiedChanging(value);
                ReportPropertyChanging(global::gb.A(1023688858));
                _Modified = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged(global::gb.A(1023688858));
                OnModifiedChanged();
            }
        }
        private long _Modified;
        partial void OnModifiedChanging(long value);
        partial void OnModifiedChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CreateUser
        {
            get
            {
                return _CreateUser;
            }
            set
            {
                OnCreateUserChanging(value);
                ReportPropertyChanging(global::gb.A(1023688853));
                // Non-nullable like Comment: null throws from SetValidValue once the Changing hook
                // and notification have run, leaving _CreateUser unchanged.
                _CreateUser = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(global::gb.A(1023688853));
                OnCreateUserChanged();
            }
        }
        private string _CreateUser;
        partial void OnCreateUserChanging(string value);
        partial void OnCreateUserChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ModifiedUser
        {
            get
            {
                return _ModifiedUser;
            }
            set
            {
                OnModifiedUserChanging(value);
                ReportPropertyChanging(global::gb.A(1023688954));
                // Same rule for ModifiedUser: null is rejected and throws, an empty string is
                // stored.
                _ModifiedUser = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(global::gb.A(1023688954));
                OnModifiedUserChanged();
            }
        }
        private string _ModifiedUser;
        partial void OnModifiedUserChanging(string value);
        partial void OnModifiedUserChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                OnTitleChanging(value);
                ReportPropertyChanging(global::gb.A(1023692422));
                // Title is non-nullable as well, so clearing it takes an empty string, not null.
                _Title = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(global::gb.A(1023692422));
                OnTitleChanged();
            }
        }
        private string _Title;
        partial void OnTitleChanging(string value);
        partial void OnTitleChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long DirectoryID
        {
            get
            {
                return _DirectoryID;
            }
            set
            {
                // Stored as a plain long next to the Directory navigation property; this setter
                // never calls the RelationshipManager, so Directory and DirectoryID are updated
                // separately.
                OnDirectoryIDChanging(value);
                ReportPropertyChanging(global::gb.A(1023691865));
                _DirectoryID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged(global::gb.A(1023691865));
                OnDirectoryIDChanged();
            }
        }
        private long _DirectoryID;
        partial void OnDirectoryIDChanging(long value);
        partial void OnDirectoryIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long Type
        {
            get
            {
                return _Type;
            }
            set
            {
                OnTypeChanging(value);
                ReportPropertyChanging(global::gb.A(1023688937));
                // Any long is accepted as Type; no set of allowed values is checked in this class.
                _Type = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged(global::gb.A(1023688937));
                OnTypeChanged();
            }
        }
        private long _Type;
        partial void OnTypeChanging(long value);
        partial void OnTypeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string OldDirectory
        {
            get
            {
                return _OldDirectory;
            }
            set
            {
                OnOldDirectoryChanging(value);
                ReportPropertyChanging(global::gb.A(1023692781));
                // The true argument allows null, so OldDirectory, unlike Title or Comment, can be
                // cleared with null without an exception.
                _OldDirectory = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged(global::gb.A(1023692781));
                OnOldDirectoryChanged();
            }
        }
        private string _OldDirectory;
        partial void OnOldDirectoryChanging(string value);
        partial void OnOldDirectoryChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Signatures
        {
            get
            {
                // Passes the stored array through GetValidValue, the read-side counterpart of
                // SetValidValue; both array properties, Signatures here and Report_Data.Data, read
                // this way, while the scalar getters return their fields directly.
                return global::System.Data.Objects.DataClasses.StructuralObject.GetValidValue(_Signatures);
            }
            set
            {
                OnSignaturesChanging(value);
                ReportPropertyChanging(global::gb.A(1023688932));
                // Nullable, so assigning null clears the signatures; any non-null array, an empty
                // one included, is accepted.
                _Signatures = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged(global::gb.A(1023688932));
                OnSignaturesChanged();
            }
        }
        private byte[] _Signatures;
        partial void OnSignaturesChanging(byte[] value);
        partial void OnSignaturesChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long DataID
        {
            get
            {
                return _DataID;
            }
            set
            {
                OnDataIDChanging(value);
                ReportPropertyChanging(global::gb.A(1023692596));
                // Stored as a plain long; as with DirectoryID, the Data and DataReference
                // navigation properties are not updated by this setter.
                _DataID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged(global::gb.A(1023692596));
                OnDataIDChanged();
            }
        }
        private long _DataID;
        partial void OnDataIDChanging(long value);
        partial void OnDataIDChanged();

        #endregion

        #region Navigation Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Report_0", "Collection")]
        public Collection Collection
        {
            get
            {
                // Reads through the RelationshipManager on each access instead of a field; the two
                // gb.A arguments name the relationship and the target role, and
                // CollectionReference passes the same pair, so both properties see one reference.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Collection>(global::gb.A(1023692009), global::gb.A(1023692530)).Value;
            }
            // Assigning to Value changes the related Collection through the relationship, and
            // assigning null removes the link.
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Collection>(global::gb.A(1023692009), global::gb.A(1023692530)).Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<Collection> CollectionReference
        {
            get
            {
                // Returns the EntityReference object itself rather than its Value, which gives
                // access to its loading and key.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Collection>(global::gb.A(1023692009), global::gb.A(1023692530));
            }
            set
            {
                // A null assignment is ignored and the current reference stays in place; a
                // non-null EntityReference is attached with InitializeRelatedReference, and the
                // DataMember attribute lets a serializer set it this way.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Collection>(global::gb.A(1023692009), global::gb.A(1023692530), value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "RPTDirectoryReport", "RPTDirectory")]
        public RPTDirectory Directory
        {
            get
            {
                // Same pattern as Collection, for the RPTDirectory end of RPTDirectoryReport;
                // DirectoryReference uses the identical gb.A pair.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RPTDirectory>(global::gb.A(1023689064), global::gb.A(1023688917)).Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RPTDirectory>(global::gb.A(1023689064), global::gb.A(1023688917)).Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<RPTDirectory> DirectoryReference
        {
            get
            {
                // Exposes the EntityReference object behind Directory rather than the RPTDirectory
                // itself.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<RPTDirectory>(global::gb.A(1023689064), global::gb.A(1023688917));
            }
            set
            {
                // Null is ignored here too; only a non-null reference is attached.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<RPTDirectory>(global::gb.A(1023689064), global::gb.A(1023688917), value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Report_01", "Report_Data")]
        public Report_Data Data
        {
            get
            {
                // Single-valued end of FK_Report_01; its first gb.A argument matches the one in
                // Report_Data.Reports, so both sides address the same relationship.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Report_Data>(global::gb.A(1023688760), global::gb.A(1023689010)).Value;
            }
            // Assigning a Report_Data links this report to it through the RelationshipManager;
            // null removes the link.
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Report_Data>(global::gb.A(1023688760), global::gb.A(1023689010)).Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<Report_Data> DataReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Report_Data>(global::gb.A(1023688760), global::gb.A(1023689010));
            }
            set
            {
                // Null is ignored; a non-null EntityReference is attached with
                // InitializeRelatedReference, as for the other reference properties.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Report_Data>(global::gb.A(1023688760), global::gb.A(1023689010), value);
                }
            }
        }

        #endregion
    }
    #endregion
    #region Report_Data
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Report_Data")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class Report_Data : global::System.Data.Objects.DataClasses.EntityObject 
    {
        #region Factory Method
        /// <summary>
        /// Create a new Report_Data object.
        /// </summary>
        /// <param name="index">Initial value of the Index property.</param>
        /// <param name="data">Initial value of the Data property.</param>
        public static Report_Data CreateReport_Data(long index, byte[] data)
        {
            // Builds a detached Report_Data and sets both non-nullable properties through their
            // setters; a null data array throws from the Data setter, and an index of 0 runs none
            // of the Index hooks because that key setter skips an equal value.
            Report_Data report_Data = new Report_Data();
            report_Data.Index = index;
            report_Data.Data = data;
            return report_Data;
        }
        #endregion
        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long Index
        {
            get
            {
                return _Index;
            }
            set
            {
                // Key property, so it compares first: assigning Index its current value runs no
                // hooks and sends no notifications.
                if (_Index != value)
                {
                    OnIndexChanging(value);
                    ReportPropertyChanging(global::gb.A(1023691447));
                    _Index = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged(global::gb.A(1023691447));
                    OnIndexChanged();
                }
            }
        }
        /// <summary>
        /// Backing field for the key; it is 0 until set.
        /// </summary>
        private long _Index;
        partial void OnIndexChanging(long value);
        partial void OnIndexChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Data
        {
            get
            {
                // Read through GetValidValue, as Report.Signatures is.
                return global::System.Data.Objects.DataClasses.StructuralObject.GetValidValue(_Data);
            }
            set
            {
                OnDataChanging(value);
                ReportPropertyChanging(global::gb.A(1023692018));
                // The false argument forbids null: assigning null throws after OnDataChanging and
                // ReportPropertyChanging have run and leaves _Data as it was, while an empty array
                // is accepted.
                _Data = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(global::gb.A(1023692018));
                OnDataChanged();
            }
        }
        private byte[] _Data;
        partial void OnDataChanging(byte[] value);
        partial void OnDataChanged();

        #endregion

        #region Navigation Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Report_01", "Report")]
        public global::System.Data.Objects.DataClasses.EntityCollection<Report> Reports
        {
            get
            {
                // Many-valued end of FK_Report_01: one Report_Data can have many related Report
                // entities, and the collection comes from the RelationshipManager rather than a
                // field.
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Report>(global::gb.A(1023688760), global::gb.A(1023691989));
            }
            set
            {
                // Null is ignored; a non-null EntityCollection is attached as a whole with
                // InitializeRelatedCollection.
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Report>(global::gb.A(1023688760), global::gb.A(1023691989), value);
                }
            }
        }

        #endregion
    }
    #endregion

    #endregion
}
