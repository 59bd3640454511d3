/*
 * Declares an Entity Framework ObjectContext for an audit trail model, along with the
 * AuditTrailEntry entity it stores. The context creates its ObjectSets for entries and properties
 * on first use. Its AddTo methods queue new objects under the same entity set names, to be written
 * when SaveChanges runs. An AuditTrailEntry holds a key, a numeric timestamp, a description and a
 * username. Its setters call ReportPropertyChanging before the assignment and
 * ReportPropertyChanged after it, so the context's change tracking records the edit.
 */
using System;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LORRIRIA.Security.Audit
{
    public class AuditTrailEntities : ObjectContext
    {

        #region ObjectSet Properties
    
        public ObjectSet<AuditTrailEntry> AuditTrailEntries
        {
            // The set is created on first access and cached in the backing field, so later reads
            // return the same ObjectSet; the string must match an entity set name in the model.
            get { return _AuditTrailEntries  ?? (_AuditTrailEntries = CreateObjectSet<AuditTrailEntry>("AuditTrailEntries")); }   
        }
        private ObjectSet<AuditTrailEntry> _AuditTrailEntries;
    
        public ObjectSet<Property> Properties
        {
            get { return _Properties  ?? (_Properties = CreateObjectSet<Property>("Properties")); }   
        }
        private ObjectSet<Property> _Properties;

        #endregion

        #region AddTo Methods
    
        /// <summary>
        /// AddObject puts the entry into the context in the Added state; nothing reaches the store
        /// until SaveChanges is called on this context.
        /// </summary>
        public void AddToAuditTrailEntries(AuditTrailEntry auditTrailEntry)
        {
            base.AddObject("AuditTrailEntries", auditTrailEntry);
        }
    
        public void AddToProperties(Property property)
        {
            base.AddObject("Properties", property);
        }

        #endregion

    }
}

namespace LORRIRIA.Security.Audit
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="AuditTrailModel", Name="AuditTrailEntry")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class AuditTrailEntry : EntityObject
    {

        #region Factory Method
    
        /// <summary>
        /// Create a new AuditTrailEntry object.
        /// </summary>
        /// <param name="entryID">Initial value of the EntryID property.</param>
        /// <param name="timestamp">Initial value of the Timestamp property.</param>
        /// <param name="description">Initial value of the Description property.</param>
        /// <param name="username">Initial value of the Username property.</param>
        public static AuditTrailEntry CreateAuditTrailEntry(global::System.Int64 entryID, global::System.Int64 timestamp, global::System.String description, global::System.String username)
        {
            // Fills all four non-nullable properties in one call, so description and username must
            // be non-null here or the string setters throw.
            AuditTrailEntry auditTrailEntry = new AuditTrailEntry();
            auditTrailEntry.EntryID = entryID;
            auditTrailEntry.Timestamp = timestamp;
            auditTrailEntry.Description = description;
            auditTrailEntry.Username = username;
            return auditTrailEntry;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 EntryID
        {
            get
            {
                return _EntryID;
            }
            set
            {
                // This equality guard makes assigning the same key again a no-op, whereas the
                // other setters report a change even when the value is unchanged.
                if (_EntryID != value)
                {
                    ReportPropertyChanging("EntryID");
                    _EntryID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("EntryID");
                }
            }
        }
        private global::System.Int64 _EntryID;
        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 Timestamp
        {
            get
            {
                return _Timestamp;
            }
            set
            {
                ReportPropertyChanging("Timestamp");
                _Timestamp = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Timestamp");
            }
        }
        private global::System.Int64 _Timestamp;
        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Description
        {
            get
            {
                return _Description;
            }
            set
            {
                ReportPropertyChanging("Description");
                // Passing false marks the property as non-nullable, so SetValidValue throws a
                // ConstraintException on null before the field is assigned.
                _Description = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Description");
            }
        }
        private global::System.String _Description;
        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Username
        {
            get
            {
                return _Username;
            }
            set
            {
                ReportPropertyChanging("Username");
                // Same non-null rule as Description: a null username is rejected before the field
                // changes.
                _Username = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Username");
            }
        }
        private global::System.String _Username;
        #endregion

    }
}
