#pragma warning disable 1591

namespace LORRIRIA.Security.Audit {
    
    /// <summary>
    /// There are no comments for AuditTrailEntry in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="AuditTrailModel", Name="AuditTrailEntry")]
    [global::System.Serializable()]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class AuditTrailEntry : global::System.Data.Objects.DataClasses.EntityObject {
        /// <summary>
        /// Create a new AuditTrailEntry object.
        /// </summary>
        /// <param name="entryID">Initial value of the EntryID property.</param>
        /// <param name="timestamp">Initial value of the Timestamp property.</param>
        /// <param name="description">Initial value of the Description property.</param>
        /// <param name="username">Initial value of the Username property.</param>
        public static AuditTrailEntry CreateAuditTrailEntry(global::System.Int64 entryID, global::System.Int64 timestamp, global::System.String description, global::System.String username) {
            AuditTrailEntry auditTrailEntry = new AuditTrailEntry();
            auditTrailEntry.EntryID = entryID;
            auditTrailEntry.Timestamp = timestamp;
            auditTrailEntry.Description = description;
            auditTrailEntry.Username = username;
            return auditTrailEntry;
        }
        /// <summary>
        /// There are no comments for Property EntryID in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 EntryID {
            get {
                return this._EntryID;
            }
            set {
                if (_EntryID != value) {
                    this.ReportPropertyChanging("EntryID");
                    this._EntryID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("EntryID");
                }
            }
        }
        private global::System.Int64 _EntryID;
        /// <summary>
        /// There are no comments for Property Timestamp in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 Timestamp {
            get {
                return this._Timestamp;
            }
            set {
                this.ReportPropertyChanging("Timestamp");
                this._Timestamp = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Timestamp");
            }
        }
        private global::System.Int64 _Timestamp;
        /// <summary>
        /// There are no comments for Property Description in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Description {
            get {
                return this._Description;
            }
            set {
                this.ReportPropertyChanging("Description");
                this._Description = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Description");
            }
        }
        private global::System.String _Description;

        /// <summary>
        /// There are no comments for Property Username in the schema.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Username
        {
            get
            {
                return this._Username;
            }
            set
            {
                this.ReportPropertyChanging("Username");
                this._Username = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Username");
            }
        }
        private global::System.String _Username;
    }
    
}
