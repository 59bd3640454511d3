/*
 * Entity type for a name and value string pair keyed by a long PropertyID, with a factory that
 * fills all three values through the public setters. Each setter runs its partial Changing hook,
 * reports the change as starting, stores the value through StructuralObject.SetValidValue, reports
 * it as finished and then runs its Changed hook. The partial hooks compile to nothing unless
 * another part of this partial class implements them.
 */
using System;
namespace LORRIRIA.Database
{
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Property")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Property : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Property object.
        /// </summary>
        /// <param name="propertyID">Initial value of the PropertyID property.</param>
        /// <param name="propertyName">Initial value of the PropertyName property.</param>
        /// <param name="propertyValue">Initial value of the PropertyValue property.</param>
        public static Property CreateProperty(long propertyID, string propertyName, string propertyValue)
        {
            // The factory assigns through the properties rather than the fields, so it runs the
            // same validation and change reporting as later edits. A null name or value therefore
            // throws here.
            Property property = new Property();
            property.PropertyID = propertyID;
            property.PropertyName = propertyName;
            property.PropertyValue = propertyValue;
            return property;
        }

        #endregion
        #region Primitive Properties
    
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PropertyID
        {
            get
            {
                return _PropertyID;
            }
            set
            {
                // The key setter does nothing when the new value equals the current one, so
                // reassigning the same ID raises no events. Changing the key of an entity that a
                // context already tracks is refused by the change tracker inside
                // ReportPropertyChanging.
                if (_PropertyID != value)
                {
                    OnPropertyIDChanging(value);
                    // The same argument goes to ReportPropertyChanging and ReportPropertyChanged.
                    // The two calls must bracket the field write as a pair for the context to
                    // record the edit.
                    ReportPropertyChanging(global::ch.A(-1007733320));
                    _PropertyID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged(global::ch.A(-1007733320));
                    OnPropertyIDChanged();
                }
            }
        }
        private long _PropertyID;
        partial void OnPropertyIDChanging(long value);
        partial void OnPropertyIDChanged();
    
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string PropertyName
        {
            get
            {
                return _PropertyName;
            }
            set
            {
                // This setter has no equality test, unlike the key setter, so assigning the
                // current name again still runs both hooks and both change reports.
                OnPropertyNameChanging(value);
                ReportPropertyChanging(global::ch.A(-1007733335));
                // Passing false as isNullable makes SetValidValue throw a ConstraintException on
                // null, which matches IsNullable=false above. An empty string is accepted.
                _PropertyName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(global::ch.A(-1007733335));
                OnPropertyNameChanged();
            }
        }
        private string _PropertyName;
        partial void OnPropertyNameChanging(string value);
        partial void OnPropertyNameChanged();
    
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string PropertyValue
        {
            get
            {
                return _PropertyValue;
            }
            set
            {
                OnPropertyValueChanging(value);
                ReportPropertyChanging(global::ch.A(-1007733284));
                // The same null rule applies as for PropertyName: a null value throws, an empty
                // string is stored, and an unchanged value is still reported as a change.
                _PropertyValue = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged(global::ch.A(-1007733284));
                OnPropertyValueChanged();
            }
        }
        private string _PropertyValue;
        partial void OnPropertyValueChanging(string value);
        partial void OnPropertyValueChanged();

        #endregion

    }
}
