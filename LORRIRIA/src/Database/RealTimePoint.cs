/*
 * Entity type for one stored point of a dataset, with long DatasetID and PointID values, a raw
 * byte payload and a navigation link to its Dataset held by the entity's RelationshipManager. The
 * scalar setters run the hook, a change report, a validated store, a second change report and a
 * second hook. They skip all of it when the new value equals the current one. Dataset reads or
 * replaces the related entity, and DatasetReference exposes the underlying EntityReference for
 * that same relationship end.
 */
using System;
namespace LORRIRIA.Database
{
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    [EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="RealTimePoint")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class RealTimePoint : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new RealTimePoint object.
        /// </summary>
        /// <param name="datasetID">Initial value of the DatasetID property.</param>
        /// <param name="pointID">Initial value of the PointID property.</param>
        /// <param name="data">Initial value of the Data property.</param>

        public static RealTimePoint CreateRealTimePoint(long datasetID, long pointID, byte[] data)
        {
            // The factory sets only the three scalar values and leaves the Dataset navigation
            // unset. Linking the point to a Dataset is done separately through Dataset or
            // DatasetReference.
            RealTimePoint realTimePoint = new RealTimePoint();
            realTimePoint.DatasetID = datasetID;
            realTimePoint.PointID = pointID;
            realTimePoint.Data = data;
            return realTimePoint;
        }

        #endregion
        #region Primitive Properties
    
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long DatasetID
        {
            get
            {
                return _DatasetID;
            }
            set
            {
                // The value comparison skips the hooks and change reports entirely, so setting
                // DatasetID to the value it already holds leaves the entity unmodified.
                if (_DatasetID != value)
                {
                    OnDatasetIDChanging(value);
                    ReportPropertyChanging(global::ch.A(-1007734463));
                    _DatasetID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged(global::ch.A(-1007734463));
                    OnDatasetIDChanged();
                }
            }
        }
        private long _DatasetID;
        partial void OnDatasetIDChanging(long value);
        partial void OnDatasetIDChanged();
    
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PointID
        {
            get
            {
                return _PointID;
            }
            set
            {
                if (_PointID != value)
                {
                    OnPointIDChanging(value);
                    ReportPropertyChanging(global::ch.A(-1007733312));
                    _PointID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged(global::ch.A(-1007733312));
                    OnPointIDChanged();
                }
            }
        }
        private long _PointID;
        partial void OnPointIDChanging(long value);
        partial void OnPointIDChanged();
    
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public byte[] Data
        {
            get
            {
                // GetValidValue returns a copy of the stored array, so editing the returned bytes
                // does not change the entity. To record a change, assign a new array through the
                // setter.
                return StructuralObject.GetValidValue(_Data);
            }
            set
            {
                // BinaryEquals compares array contents, not references. For example, assigning a
                // new array {1,2} over a stored {1,2} is skipped, while {1,3} is stored and
                // reported.
                if (!StructuralObject.BinaryEquals(_Data, value))
                {
                    OnDataChanging(value);
                    ReportPropertyChanging(global::ch.A(-1007734504));
                    // With isNullable false, a null array throws a ConstraintException, and an
                    // empty array passes.
                    _Data = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged(global::ch.A(-1007734504));
                    OnDataChanged();
                }
            }
        }
        private byte[] _Data;
        partial void OnDataChanging(byte[] value);
        partial void OnDataChanged();

        #endregion
    
        #region Navigation Properties
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_RealTimePoints_0", "Dataset")]

        public Dataset Dataset
        {
            get
            {
                // The getter and setter pass the same two arguments as DatasetReference, so all
                // three address one reference end. Value is null while no Dataset is attached or
                // loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>(global::ch.A(-1007733887),global::ch.A(-1007734329)).Value;
            }
            // Assigning null to Value clears the link, and assigning a Dataset replaces any
            // earlier one.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>(global::ch.A(-1007733887), global::ch.A(-1007734329)).Value = value;
            }
        }

        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Dataset> DatasetReference
        {
            // This returns the EntityReference object itself, so callers can call Load on it or
            // read its EntityKey without going through the Dataset property.
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>(global::ch.A(-1007733887), global::ch.A(-1007734329));
            }
            set
            {
                // A null assignment is ignored and leaves the current reference as it is. A
                // non-null reference goes to InitializeRelatedReference, which attaches a
                // reference that was built elsewhere, such as one produced by deserialization, to
                // this entity.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Dataset>(global::ch.A(-1007733887), global::ch.A(-1007734329), value);
                }
            }
        }

        #endregion

    }
}
