/*
 * Defines the Property entity of the audit trail model, a keyed pair of name and value strings.
 * Entity Framework tracks each change through ReportPropertyChanging and ReportPropertyChanged
 * calls around every assignment. CreateProperty sets the key, name and value in one call, and
 * instances are stored through the context's Properties set and its AddToProperties method.
 */
using System;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LORRIRIA.Security.Audit
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="AuditTrailModel", Name="Property")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Property : EntityObject
    {

        #region Factory Method
    
        /// <summary>
        /// Create a new Property object.
        /// </summary>
        /// <param name="propertyID">Initial value of the PropertyID property.</param>
        /// <param name="propertyName">Initial value of the PropertyName property.</param>
        /// <param name="propertyValue">Initial value of the PropertyValue property.</param>
        public static Property CreateProperty(global::System.Int64 propertyID, global::System.String propertyName, global::System.String propertyValue)
        {
            // All three properties are non-nullable in the model, so propertyName and
            // propertyValue must not be null or the setters throw.
            Property property = new Property();
            property.PropertyID = propertyID;
            property.PropertyName = propertyName;
            property.PropertyValue = propertyValue;
            return property;
        }

        #endregion

        #region Primitive Properties
    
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
                // The guard skips change reporting when the same key is assigned again; the string
                // setters below report even when nothing changed.
                if (_PropertyID != value)
                {
                    ReportPropertyChanging("PropertyID");
                    _PropertyID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PropertyID");
                }
            }
        }
        private global::System.Int64 _PropertyID;
        #endregion

        #region Primitive Properties
    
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
                ReportPropertyChanging("PropertyName");
                // The false argument marks the name as required, so SetValidValue throws a
                // ConstraintException for null and the field keeps its old value.
                _PropertyName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("PropertyName");
            }
        }
        private global::System.String _PropertyName;
        #endregion

        #region Primitive Properties
    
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
                ReportPropertyChanging("PropertyValue");
                // Same rule for the value: an empty string is accepted but null is rejected.
                _PropertyValue = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("PropertyValue");
            }
        }
        private global::System.String _PropertyValue;
        #endregion

    }
}
