namespace LORRIRIA.Security.Audit
{
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="AuditTrailModel", Name="AuditTrailEntry")]
    public partial class AuditTrailEntry : global::System.Data.Objects.DataClasses.EntityObject
    {
        
        /// <summary>
        /// Create a new AuditTrailEntry object.
        /// </summary>
        /// <param name="entryID">Initial value of the EntryID property.</param>
        /// <param name="timestamp">Initial value of the Timestamp property.</param>
        /// <param name="description">Initial value of the Description property.</param>
        /// <param name="username">Initial value of the Username property.</param>
        public static AuditTrailEntry CreateAuditTrailEntry(long entryID, long timestamp, string description, string username)
        {
            AuditTrailEntry auditTrailEntry = new AuditTrailEntry();
            auditTrailEntry.EntryID = entryID;
            auditTrailEntry.Timestamp = timestamp;
            auditTrailEntry.Description = description;
            auditTrailEntry.Username = username;
            return auditTrailEntry;
        }

        private long _EntryID;
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long EntryID
        {
            get
            {
                return _EntryID;
            }
            set
            {
                if (_EntryID != value)
                {
                    OnEntryIDChanging(value);
                    ReportPropertyChanging("EntryID");
                    _EntryID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("EntryID");
                    OnEntryIDChanged();
                }
            }
        }
        partial void OnEntryIDChanging(long value);
        partial void OnEntryIDChanged();
    
        private long _Timestamp;
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long Timestamp
        {
            get
            {
                return _Timestamp;
            }
            set
            {
                OnTimestampChanging(value);
                ReportPropertyChanging("Timestamp");
                _Timestamp = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Timestamp");
                OnTimestampChanged();
            }
        }
        partial void OnTimestampChanging(long value);
        partial void OnTimestampChanged();
    
        private string _Description;
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                OnDescriptionChanging(value);
                ReportPropertyChanging("Description");
                _Description = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Description");
                OnDescriptionChanged();
            }
        }
        partial void OnDescriptionChanging(string value);
        partial void OnDescriptionChanged();
    
        private string _Username;
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Username
        {
            get
            {
                return _Username;
            }
            set
            {
                OnUsernameChanging(value);
                ReportPropertyChanging("Username");
                _Username = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Username");
                OnUsernameChanged();
            }
        }
        partial void OnUsernameChanging(string value);
        partial void OnUsernameChanged();
    }
}

namespace LORRIRIA.Security.Audit
{
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="AuditTrailModel", Name="Property")]
    public partial class Property : global::System.Data.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new Property object.
        /// </summary>
        /// <param name="propertyID">Initial value of the PropertyID property.</param>
        /// <param name="propertyName">Initial value of the PropertyName property.</param>
        /// <param name="propertyValue">Initial value of the PropertyValue property.</param>
        public static Property CreateProperty(long propertyID, string propertyName, string propertyValue)
        {
            Property property = new Property();
            property.PropertyID = propertyID;
            property.PropertyName = propertyName;
            property.PropertyValue = propertyValue;
            return property;
        }

        private long _PropertyID;
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long PropertyID
        {
            get
            {
                return _PropertyID;
            }
            set
            {
                if (_PropertyID != value)
                {
                    OnPropertyIDChanging(value);
                    ReportPropertyChanging("PropertyID");
                    _PropertyID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PropertyID");
                    OnPropertyIDChanged();
                }
            }
        }
        partial void OnPropertyIDChanging(long value);
        partial void OnPropertyIDChanged();
    
        private string _PropertyName;
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PropertyName
        {
            get
            {
                return _PropertyName;
            }
            set
            {
                OnPropertyNameChanging(value);
                ReportPropertyChanging("PropertyName");
                _PropertyName = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("PropertyName");
                OnPropertyNameChanged();
            }
        }
        partial void OnPropertyNameChanging(string value);
        partial void OnPropertyNameChanged();
    
        private string _PropertyValue;
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PropertyValue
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
        partial void OnPropertyValueChanging(string value);
        partial void OnPropertyValueChanged();
    }
}
