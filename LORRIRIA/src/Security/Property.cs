/*
 * Defines a name/value record mapped as the entity type Property in the SecureModel entity data
 * model, keyed by a 64-bit ID. Each setter wraps its assignment in ReportPropertyChanging and
 * ReportPropertyChanged so the Entity Framework context can track edits, and the factory method
 * fills all three required fields at once.
 */
namespace LORRIRIA.Security {
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SecureModel", Name="Property")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Property : EntityObject {
        /// <summary>
        /// Create a new Property object.
        /// </summary>
        /// <param name="propertyID">Initial value of the PropertyID property.</param>
        /// <param name="propertyName">Initial value of the PropertyName property.</param>
        /// <param name="propertyValue">Initial value of the PropertyValue property.</param>
        public static Property CreateProperty(long propertyID, string propertyName, string propertyValue) {
            // The initializer goes through the setters, so each value is checked and reported; the
            // new object is not attached to any context until the caller adds it.
            return new Property() {
                PropertyID = propertyID,
                PropertyName = propertyName,
                PropertyValue = propertyValue
            };
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PropertyID {
            get {
                return _PropertyID;
            }
            set {
                // Equal values are skipped, so assigning 5 over 5 raises no notifications on the
                // entity key.
                if (_PropertyID != value) {
                    this.ReportPropertyChanging("PropertyID");
                    _PropertyID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PropertyID");
                }
            }
        }
        private long _PropertyID;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string PropertyName {
            get {
                return _PropertyName;
            }
            set {
                this.ReportPropertyChanging("PropertyName");
                // Passing false marks the value non-nullable, so a null throws before the field
                // changes; unlike the ID, reassigning the same string still raises both
                // notifications.
                _PropertyName = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("PropertyName");
            }
        }
        private string _PropertyName;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string PropertyValue {
            get {
                return _PropertyValue;
            }
            set {
                this.ReportPropertyChanging("PropertyValue");
                // Same null rule as PropertyName: a null throws and keeps the old value, though
                // ReportPropertyChanging has already run.
                _PropertyValue = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("PropertyValue");
            }
        }
        private string _PropertyValue;
    }
}
