using System;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Data.EntityClient;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace LORRIRIA.Security.Audit
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class AuditTrailEntities : ObjectContext
    {
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<AuditTrailEntry> AuditTrailEntries
        {
            get
            {
                if ((_AuditTrailEntries == null))
                {
                    _AuditTrailEntries = base.CreateObjectSet<AuditTrailEntry>(StringResolver.GetString(1311414858));
                }
                return _AuditTrailEntries;
            }
        }
        private ObjectSet<AuditTrailEntry> _AuditTrailEntries;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Property> Properties
        {
            get
            {
                if ((_Properties == null))
                {
                    _Properties = base.CreateObjectSet<Property>(StringResolver.GetString(1311464596));
                }
                return _Properties;
            }
        }
        private ObjectSet<Property> _Properties;

        #region AddTo Methods

        /// <summary>
        /// Deprecated Method for adding a new object to the AuditTrailEntries EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAuditTrailEntries(AuditTrailEntry auditTrailEntry)
        {
            base.AddObject(StringResolver.GetString(1311414858), auditTrailEntry);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the Properties EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToProperties(Property property)
        {
            base.AddObject(StringResolver.GetString(1311464596), property);
        }

        #endregion
    }
    

    #region Entities

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="AuditTrailModel", Name="Property")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Property : EntityObject
    {
        /// <summary>
        /// Create a new Property object.
        /// </summary>
        /// <param name="propertyID">Initial value of the PropertyID property.</param>
        /// <param name="propertyName">Initial value of the PropertyName property.</param>
        /// <param name="propertyValue">Initial value of the PropertyValue property.</param>
        public static Property CreateProperty(global::System.Int64 propertyID, global::System.String propertyName, global::System.String propertyValue)
        {
            Property property = new Property();
            property.PropertyID = propertyID;
            property.PropertyName = propertyName;
            property.PropertyValue = propertyValue;
            return property;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 PropertyID
        {
            get
            {
                return _PropertyID;
            }
            set
            {
                if (_PropertyID != value)
                {
                    ReportPropertyChanging(StringResolver.GetString(1311463366));
                    _PropertyID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged(StringResolver.GetString(1311463366));
                }
            }
        }
        private long _PropertyID;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String PropertyName
        {
            get
            {
                return _PropertyName;
            }
            set
            {
                ReportPropertyChanging(StringResolver.GetString(1311463417));
                _PropertyName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(StringResolver.GetString(1311463417));
            }
        }
        private string _PropertyName;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String PropertyValue
        {
            get
            {
                return _PropertyValue;
            }
            set
            {
                ReportPropertyChanging(StringResolver.GetString(1311463402));
                _PropertyValue = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(StringResolver.GetString(1311463402));
            }
        }
        private string _PropertyValue;
    }

    #endregion
}
