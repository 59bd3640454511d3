/*
 * Maps one row of the MTDBModel Dataset entity set to an Entity Framework object with change
 * tracking. CreateDataset builds an instance by passing every required value through the public
 * setters. Each scalar setter brackets its write with ReportPropertyChanging and
 * ReportPropertyChanged, so the context records what was modified. The navigation properties hold
 * no fields of their own. They go through the RelationshipManager and look up each association by
 * its qualified name and target role, so the names in the attributes and the strings in the calls
 * must stay in step.
 */
using System;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using LORRIRIA.Database;
using System.Xml;
using System.Data.Common;

namespace LORRIRIA.Database
{
/// <summary>
/// Entity class for 'Dataset'
/// </summary>
[global::System.Serializable]
[global::System.Data.Objects.DataClasses.EdmEntityType(NamespaceName="MTDBModel", Name="Dataset")]
[global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
public class Dataset : global::System.Data.Objects.DataClasses.EntityObject
{
    #region Factory Method
    
    /// <summary>
    /// Creates a new Dataset object.
    /// </summary>
    /// <param name="datasetID">Initial value of the DatasetID property.</param>
    /// <param name="timeZone">Initial value of the TimeZone property.</param>
    /// <param name="readings">Initial value of the Readings property.</param>
    /// <param name="directoryID">Initial value of the DirectoryID property.</param>
    /// <param name="startTime">Initial value of the StartTime property.</param>
    /// <param name="endTime">Initial value of the EndTime property.</param>
    /// <param name="deviceType">Initial value of the DeviceType property.</param>
    /// <param name="serial">Initial value of the Serial property.</param>
    /// <param name="user_DeviceID">Initial value of the User_DeviceID property.</param>
    /// <param name="last_Cal">Initial value of the Last_Cal property.</param>
    /// <param name="readingRate">Initial value of the ReadingRate property.</param>
    /// <param name="triggers">Initial value of the Triggers property.</param>
    /// <param name="isRealtime">Initial value of the IsRealtime property.</param>
    /// <param name="dataID">Initial value of the DataID property.</param>
    public static Dataset CreateDataset(global::System.Int64 datasetID, global::System.String timeZone, global::System.Int64 readings, global::System.Int64 directoryID, global::System.Int64 startTime, global::System.Int64 endTime, global::System.String deviceType, global::System.String serial, global::System.String user_DeviceID, global::System.Int64 last_Cal, global::System.Double readingRate, global::System.Int64 triggers, global::System.Boolean isRealtime, global::System.Int64 dataID)
    {
        // Assigning through the properties fires change notifications for each one. On a detached
        // object no context is listening, and the values simply become the initial state once the
        // object is added. The nullable OldDirectory and DownloadTime are not parameters, so they
        // start as null until set afterwards.
        Dataset dataset = new Dataset();
        // DatasetID is the entity key, and it needs to be set before the object is added to a
        // context so the key is known at that point.
        dataset.DatasetID = datasetID;
        dataset.TimeZone = timeZone;
        dataset.Readings = readings;
        dataset.DirectoryID = directoryID;
        dataset.StartTime = startTime;
        dataset.EndTime = endTime;
        dataset.DeviceType = deviceType;
        // Serial and the other string arguments pass through setters that reject null, so a null
        // argument makes CreateDataset throw partway through and no object is returned.
        dataset.Serial = serial;
        dataset.User_DeviceID = user_DeviceID;
        dataset.Last_Cal = last_Cal;
        dataset.ReadingRate = readingRate;
        dataset.Triggers = triggers;
        dataset.IsRealtime = isRealtime;
        dataset.DataID = dataID;
        return dataset;
    }
    #endregion
    #region Primitive Properties
    
    /// <summary>
    /// There are no comments for DatasetID in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.Int64 DatasetID
    {
        // Returns the cached field, with no database read.
        get
        {
            return _DatasetID;
        }
        set
        {
            // Only the key setter compares before writing. Assigning the same value, for example 7
            // when DatasetID is already 7, raises no notification. This lets code reassign an
            // unchanged key on an attached entity, where the change tracker refuses a real change
            // to a key property.
            if (_DatasetID != value)
            {
                // ReportPropertyChanging must come before the field write and
                // ReportPropertyChanged after it. The tracker captures the original value in
                // between, and reordering these calls would record the wrong original.
                ReportPropertyChanging("DatasetID");
                // For value types, SetValidValue returns the value unchanged.
                _DatasetID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DatasetID");
            }
        }
    }
    /// <summary>
    /// Backing field for the key. Writing it directly bypasses change tracking, so the context
    /// would not know the key changed.
    /// </summary>
    private global::System.Int64 _DatasetID;

    /// <summary>
    /// There are no comments for TimeZone in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.String TimeZone
    {
        get
        {
            return _TimeZone;
        }
        set
        {
            // Unlike DatasetID, this setter does not compare first. Assigning the current value
            // still reports a change, and the property is then treated as modified.
            ReportPropertyChanging("TimeZone");
            // The false argument marks the column as non-nullable, so SetValidValue throws when
            // value is null instead of storing it.
            _TimeZone = StructuralObject.SetValidValue(value, false);
            ReportPropertyChanged("TimeZone");
        }
    }
    /// <summary>
    /// Holds null only until a value is assigned, because the setter refuses null.
    /// </summary>
    private global::System.String _TimeZone;

    /// <summary>
    /// There are no comments for Readings in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.Int64 Readings
    {
        get
        {
            return _Readings;
        }
        // Readings is stored as a 64-bit count.
        set
        {
            // Assigning the same number again, for example 5 over 5, still raises both
            // notifications and flags Readings as modified for the next save.
            ReportPropertyChanging("Readings");
            _Readings = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
            ReportPropertyChanged("Readings");
        }
    }
    private global::System.Int64 _Readings;

    /// <summary>
    /// There are no comments for DirectoryID in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.Int64 DirectoryID
    {
        get
        {
            return _DirectoryID;
        }
        // DirectoryID is a plain scalar and is not linked in this class to the Directory
        // navigation property. Keeping the two consistent depends on the model mapping.
        set
        {
            ReportPropertyChanging("DirectoryID");
            _DirectoryID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
            ReportPropertyChanged("DirectoryID");
        }
    }
    private global::System.Int64 _DirectoryID;

    /// <summary>
    /// There are no comments for StartTime in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.Int64 StartTime
    {
        get
        {
            return _StartTime;
        }
        // StartTime and EndTime are 64-bit integers with no conversion here. Nothing in this
        // setter checks them against each other, so an end before the start is accepted.
        set
        {
            ReportPropertyChanging("StartTime");
            _StartTime = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
            ReportPropertyChanged("StartTime");
        }
    }
    private global::System.Int64 _StartTime;

    /// <summary>
    /// There are no comments for EndTime in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.Int64 EndTime
    {
        get
        {
            return _EndTime;
        }
        set
        {
            ReportPropertyChanging("EndTime");
            _EndTime = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
            ReportPropertyChanged("EndTime");
        }
    }
    private global::System.Int64 _EndTime;

    /// <summary>
    /// There are no comments for DeviceType in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.String DeviceType
    {
        get
        {
            return _DeviceType;
        }
        // DeviceType is required, so the null check in SetValidValue applies here too.
        set
        {
            ReportPropertyChanging("DeviceType");
            _DeviceType = StructuralObject.SetValidValue(value, false);
            ReportPropertyChanged("DeviceType");
        }
    }
    private global::System.String _DeviceType;

    /// <summary>
    /// There are no comments for Serial in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.String Serial
    {
        get
        {
            return _Serial;
        }
        set
        {
            ReportPropertyChanging("Serial");
            _Serial = StructuralObject.SetValidValue(value, false);
            ReportPropertyChanged("Serial");
        }
    }
    private global::System.String _Serial;

    /// <summary>
    /// There are no comments for User_DeviceID in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.String User_DeviceID
    {
        get
        {
            return _User_DeviceID;
        }
        // User_DeviceID follows the same non-nullable string rule as Serial and DeviceType.
        set
        {
            ReportPropertyChanging("User_DeviceID");
            _User_DeviceID = StructuralObject.SetValidValue(value, false);
            ReportPropertyChanged("User_DeviceID");
        }
    }
    private global::System.String _User_DeviceID;

    /// <summary>
    /// There are no comments for Last_Cal in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.Int64 Last_Cal
    {
        get
        {
            return _Last_Cal;
        }
        set
        {
            ReportPropertyChanging("Last_Cal");
            _Last_Cal = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
            ReportPropertyChanged("Last_Cal");
        }
    }
    private global::System.Int64 _Last_Cal;

    /// <summary>
    /// There are no comments for ReadingRate in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.Double ReadingRate
    {
        get
        {
            return _ReadingRate;
        }
        // ReadingRate is a double and goes through the double overload of SetValidValue, which
        // passes the value straight through.
        set
        {
            ReportPropertyChanging("ReadingRate");
            _ReadingRate = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
            ReportPropertyChanged("ReadingRate");
        }
    }
    private global::System.Double _ReadingRate;

    /// <summary>
    /// There are no comments for Triggers in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.Int64 Triggers
    {
        get
        {
            return _Triggers;
        }
        // Triggers is a 64-bit integer with the same always-notify setter as the other scalars.
        set
        {
            ReportPropertyChanging("Triggers");
            _Triggers = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
            ReportPropertyChanged("Triggers");
        }
    }
    private global::System.Int64 _Triggers;

    /// <summary>
    /// There are no comments for OldDirectory in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.String OldDirectory
    {
        get
        {
            return _OldDirectory;
        }
        // OldDirectory is declared nullable in the schema attribute, matching the true argument
        // below.
        set
        {
            ReportPropertyChanging("OldDirectory");
            // Passing true lets null through, so clearing OldDirectory is allowed and is saved as
            // a database null.
            _OldDirectory = StructuralObject.SetValidValue(value, true);
            ReportPropertyChanged("OldDirectory");
        }
    }
    private global::System.String _OldDirectory;

    /// <summary>
    /// There are no comments for DownloadTime in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public Nullable<global::System.Int64> DownloadTime
    {
        // Returns null when no download time has been stored.
        get
        {
            return _DownloadTime;
        }
        set
        {
            ReportPropertyChanging("DownloadTime");
            // The Nullable overload of SetValidValue accepts both null and a value.
            _DownloadTime = StructuralObject.SetValidValue(value);
            ReportPropertyChanged("DownloadTime");
        }
    }
    private Nullable<global::System.Int64> _DownloadTime;

    /// <summary>
    /// There are no comments for IsRealtime in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.Boolean IsRealtime
    {
        get
        {
            return _IsRealtime;
        }
        // IsRealtime is required and cannot be null, because it is a plain bool.
        set
        {
            ReportPropertyChanging("IsRealtime");
            _IsRealtime = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
            ReportPropertyChanged("IsRealtime");
        }
    }
    private global::System.Boolean _IsRealtime;

    /// <summary>
    /// There are no comments for DataID in the schema.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public global::System.Int64 DataID
    {
        get
        {
            return _DataID;
        }
        // DataID is a separate scalar from the Data navigation property, and nothing in this
        // setter keeps the two in sync.
        set
        {
            ReportPropertyChanging("DataID");
            _DataID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
            ReportPropertyChanged("DataID");
        }
    }
    private global::System.Int64 _DataID;

    #endregion

    #region Navigation Properties
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
    [global::System.Xml.Serialization.SoapIgnoreAttribute()]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_DatasetViewState_0", "DatasetViewState")]
    public EntityCollection<DatasetViewState> DatasetViewStates
    {
        // Fetches the live collection for the FK_DatasetViewState_0 association from the
        // relationship manager. Items already loaded or added appear in it, but reading it does
        // not load from the database by itself.
        get
        {
            // The relationship name is namespace-qualified, and the second argument is the target
            // role name. Both must match the EdmRelationshipNavigationProperty attribute above, or
            // the lookup fails at run time.
            return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DatasetViewState>("MTDBModel.FK_DatasetViewState_0", "DatasetViewState");
        }
        set
        {
            // A null assignment is ignored rather than clearing the collection.
            // InitializeRelatedCollection is meant for attaching a collection object, such as one
            // rebuilt by deserialization.
            if ((value != null))
            {
                ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DatasetViewState>("MTDBModel.FK_DatasetViewState_0", "DatasetViewState", value);
            }
        }
    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
    [global::System.Xml.Serialization.SoapIgnoreAttribute()]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Channel_0", "Channel")]
    public EntityCollection<Channel> Channels
    {
        // Channels works the same way as DatasetViewStates, but uses the FK_Channel_0 association
        // with the Channel role.
        get
        {
            return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Channel>("MTDBModel.FK_Channel_0", "Channel");
        }
        set
        {
            if ((value != null))
            {
                ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Channel>("MTDBModel.FK_Channel_0", "Channel", value);
            }
        }
    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
    [global::System.Xml.Serialization.SoapIgnoreAttribute()]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "DSDirectoryDataset", "DSDirectory")]
    public DSDirectory Directory
    {
        // Returns Value from the reference, which is null if the related directory has not been
        // loaded or does not exist.
        get
        {
            return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DSDirectory>("MTDBModel.DSDirectoryDataset", "DSDirectory").Value;
        }
        // Assigning Value relinks this dataset to another directory, and the change is saved
        // through the association. Assigning null removes the link.
        set
        {
            ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DSDirectory>("MTDBModel.DSDirectoryDataset", "DSDirectory").Value = value;
        }
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.ComponentModel.Browsable(false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public EntityReference<DSDirectory> DirectoryReference
    {
        // The reference object itself exposes loading and the related key without materializing
        // the directory. It uses the same association name and role as Directory, so both
        // properties see one shared link.
        get
        {
            // This returns the same reference that the Directory getter reads Value from.
            return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DSDirectory>("MTDBModel.DSDirectoryDataset", "DSDirectory");
        }
        set
        {
            // A null assignment is skipped, so this setter cannot remove the link. Use Directory =
            // null for that.
            if ((value != null))
            {
                ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<DSDirectory>("MTDBModel.DSDirectoryDataset", "DSDirectory", value);
            }
        }
    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
    [global::System.Xml.Serialization.SoapIgnoreAttribute()]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_RealTimePoints_0", "RealTimePoint")]
    public EntityCollection<RealTimePoint> RealTimePoints
    {
        // The collection is keyed by the FK_RealTimePoints_0 association, and like the others it
        // holds only the points tracked in the context.
        get
        {
            return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<RealTimePoint>("MTDBModel.FK_RealTimePoints_0", "RealTimePoint");
        }
        // Null assignments are ignored, as for the other collection setters.
        set
        {
            if ((value != null))
            {
                ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<RealTimePoint>("MTDBModel.FK_RealTimePoints_0", "RealTimePoint", value);
            }
        }
    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnoreAttribute()]
    [global::System.Xml.Serialization.SoapIgnoreAttribute()]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Dataset_0", "Dataset_Data")]
    public Dataset_Data Data
    {
        // Data resolves the single Dataset_Data row through FK_Dataset_0, and returns null when it
        // is not loaded.
        get
        {
            return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset_Data>("MTDBModel.FK_Dataset_0", "Dataset_Data").Value;
        }
        // Setting Value replaces the related Dataset_Data row, but it does not change the DataID
        // scalar in this class.
        set
        {
            ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset_Data>("MTDBModel.FK_Dataset_0", "Dataset_Data").Value = value;
        }
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.ComponentModel.Browsable(false)]
    [global::System.Runtime.Serialization.DataMemberAttribute()]
    public EntityReference<Dataset_Data> DataReference
    {
        // Exposes the EntityReference behind Data, for explicit loading or key access.
        get
        {
            return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset_Data>("MTDBModel.FK_Dataset_0", "Dataset_Data");
        }
        // A null assignment leaves the existing reference untouched, the same rule as
        // DirectoryReference.
        set
        {
            if ((value != null))
            {
                ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Dataset_Data>("MTDBModel.FK_Dataset_0", "Dataset_Data", value);
            }
        }
    }

    #endregion

}

}
