/*
 * Entity Framework entity for a name/value record with a 64-bit key, mapped to the SecureModel
 * Property type and serializable through DataContract. Each setter runs a fixed sequence: partial
 * Changing hook, ReportPropertyChanging, validated store, ReportPropertyChanged, partial Changed
 * hook. This sequence lets the object context's change tracking see every edit. CreateProperty
 * builds a fully populated instance through those same setters.
 */
using System;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;


namespace LORRIRIA.Security
{
    #region Entities

    [EdmEntityTypeAttribute(NamespaceName = "SecureModel", Name = "Property")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public partial class Property : EntityObject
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
            // Values go through the public setters, so change reporting and the null check on
            // PropertyName and PropertyValue apply here, and a null name or value throws.
            Property property = new Property();
            property.PropertyID = propertyID;
            property.PropertyName = propertyName;
            property.PropertyValue = propertyValue;
            return property;
        }

        #endregion

        #region Primitive Properties

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int64 PropertyID
        {
            get
            {
                return _PropertyID;
            }
            set
            {
                // Only the key setter skips unchanged values: assigning the same PropertyID
                // reports nothing, while the string setters below report a change even for an
                // equal value.
                if (_PropertyID != value)
                {
                    OnPropertyIDChanging(value);
                    ReportPropertyChanging("PropertyID");
                    _PropertyID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PropertyID");
                    OnPropertyIDChanged();
                }
            }
        }
        private global::System.Int64 _PropertyID;
        /// <summary>
        /// Another part of this partial class may implement these hooks to validate or react to a
        /// change; without an implementation the calls do nothing.
        /// </summary>
        partial void OnPropertyIDChanging(global::System.Int64 value);
        partial void OnPropertyIDChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String PropertyName
        {
            get
            {
                return _PropertyName;
            }
            set
            {
                OnPropertyNameChanging(value);
                ReportPropertyChanging("PropertyName");
                // Passing false for isNullable makes SetValidValue throw a ConstraintException on
                // null, matching IsNullable = false in the attribute above.
                _PropertyName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("PropertyName");
                OnPropertyNameChanged();
            }
        }
        private global::System.String _PropertyName;
        partial void OnPropertyNameChanging(global::System.String value);
        partial void OnPropertyNameChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.String PropertyValue
        {
            get
            {
                return _PropertyValue;
            }
            set
            {
                OnPropertyValueChanging(value);
                ReportPropertyChanging("PropertyValue");
                _PropertyValue = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("PropertyValue");
                OnPropertyValueChanged();
            }
        }
        private global::System.String _PropertyValue;
        partial void OnPropertyValueChanging(global::System.String value);
        partial void OnPropertyValueChanged();

        #endregion

    }

    #endregion
}
