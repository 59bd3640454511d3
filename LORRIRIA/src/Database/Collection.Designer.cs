namespace LORRIRIA.Database
{
    using System;
    using System.Data.EntityClient;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Collection")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Collection : EntityObject
    {
        public static Collection CreateCollection(long collectionID)
        {
            Collection collection = new Collection();
            collection.CollectionID = collectionID;
            return collection;
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long CollectionID
        {
            get
            {
                return this._CollectionID;
            }
            set
            {
                if (_CollectionID != value)
                {
                    this.ReportPropertyChanging(global::StringResolver.GetString(1311464035));
                    this._CollectionID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged(global::StringResolver.GetString(1311464035));
                }
            }
        }
        private long _CollectionID;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public byte[] Data
        {
            get
            {
                return StructuralObject.GetValidValue(this._Data);
            }
            set
            {
                this.ReportPropertyChanging(global::StringResolver.GetString(1311464084));
                this._Data = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged(global::StringResolver.GetString(1311464084));
            }
        }
        private byte[] _Data;

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Report_0", "Report")]
        public EntityCollection<Report> Reports
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Report>(global::StringResolver.GetString(1311464065), global::StringResolver.GetString(1311464125));
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Report>(global::StringResolver.GetString(1311464065), global::StringResolver.GetString(1311464125), value);
                }
            }
        }

        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "Assoc_DSVSCollection", "DatasetViewState")]
        public EntityCollection<DatasetViewState> DatasetViewStates
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DatasetViewState>(global::StringResolver.GetString(1311464104), global::StringResolver.GetString(1311464444));
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DatasetViewState>(global::StringResolver.GetString(1311464104), global::StringResolver.GetString(1311464444), value);
                }
            }
        }
    }
}
