using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;

namespace LORRIRIA.Security
{
    [Serializable()]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "SecureModel", Name = "Property")]
    public class Property : EntityObject
    {
        public static Property CreateProperty(long propertyID, string propertyName, string propertyValue)
        {
            Property property = new Property();
            property.PropertyID = propertyID;
            property.PropertyName = propertyName;
            property.PropertyValue = propertyValue;
            return property;
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMember()]
        public long PropertyID
        {
            get
            {
                return this._PropertyID;
            }
            set
            {
                if (this._PropertyID != value)
                {
                    this.ReportPropertyChanging("PropertyID");
                    this._PropertyID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PropertyID");
                }
            }
        }
        private long _PropertyID;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMember()]
        public string PropertyName
        {
            get
            {
                return this._PropertyName;
            }
            set
            {
                this.ReportPropertyChanging("PropertyName");
                this._PropertyName = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("PropertyName");
            }
        }
        private string _PropertyName;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMember()]
        public string PropertyValue
        {
            get
            {
                return this._PropertyValue;
            }
            set
            {
                this.ReportPropertyChanging("PropertyValue");
                this._PropertyValue = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("PropertyValue");
            }
        }
        private string _PropertyValue;
    }
}
