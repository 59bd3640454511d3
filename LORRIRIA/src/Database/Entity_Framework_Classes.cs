/*
 * Defines Entity Framework entity classes for three model types: annotations tied to a dataset
 * view state, channels belonging to a dataset, and collections that own reports and dataset view
 * states. Every scalar setter follows one pattern: it calls ReportPropertyChanging, passes the
 * value through StructuralObject.SetValidValue, stores it, and then calls ReportPropertyChanged,
 * so the object context's change tracking sees each write. Navigation properties read and write
 * through the RelationshipManager by relationship name and target role name. Each static Create
 * method fills in only a subset of the non-nullable scalars for a new instance.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LORRIRIA.Database
{
	/// <summary>
	/// Keyed by the pair DSVS_ID and DS_Index, and the annotation text is required.
	/// </summary>
	[Serializable]
	[EdmEntityType(NamespaceName = "MTDBModel", Name = "Annotation")]
	[DataContract(IsReference = true)]
	public class Annotation : EntityObject
	{
		private string _AnnotationText;

		private long _DSVS_ID;

		private long _DS_Index;

		/// <summary>
		/// Sets only the three required scalars, so the DatasetViewState link stays unset until it
		/// is assigned or loaded.
		/// </summary>
		public static Annotation CreateAnnotation(string annotationText, long dSVS_ID, long dS_Index)
		{
			Annotation annotation = new Annotation();
			annotation.AnnotationText = annotationText;
			annotation.DSVS_ID = dSVS_ID;
			annotation.DS_Index = dS_Index;
			return annotation;
		}

		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
		[DataMember]
		public string AnnotationText
		{
			get
			{
				return _AnnotationText;
			}
			set
			{
				ReportPropertyChanging(global::ch.A(-1007743457));
				// Passing false makes SetValidValue reject null, matching IsNullable = false. By
				// the time it throws, the Changing notification has already been raised.
				_AnnotationText = StructuralObject.SetValidValue(value, false);
				ReportPropertyChanged(global::ch.A(-1007743457));
			}
		}

		[EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
		[DataMember]
		public long DSVS_ID
		{
			get
			{
				return _DSVS_ID;
			}
			set
			{
				// Key setters compare first, so assigning the same value raises no notifications.
				// Non-key setters such as AnnotationText report even an unchanged write.
				if (_DSVS_ID != value)
				{
					ReportPropertyChanging(global::ch.A(-1007743484));
					_DSVS_ID = StructuralObject.SetValidValue(value);
					ReportPropertyChanged(global::ch.A(-1007743484));
				}
			}
		}

		[EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
		[DataMember]
		public long DS_Index
		{
			get
			{
				return _DS_Index;
			}
			set
			{
				if (_DS_Index != value)
				{
					ReportPropertyChanging(global::ch.A(-1007743438));
					_DS_Index = StructuralObject.SetValidValue(value);
					ReportPropertyChanged(global::ch.A(-1007743438));
				}
			}
		}

		[XmlIgnore]
		[DataMember]
		[EdmRelationshipNavigationProperty("MTDBModel", "FK_Annotations_0", "DatasetViewState")]
		[SoapIgnore]
		public DatasetViewState DatasetViewState
		{
			get
			{
				// Reads Value from the related reference, which is null when the link has been
				// neither loaded nor set.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DatasetViewState>(global::ch.A(-1007743455), global::ch.A(-1007743422)).Value;
			}
			set
			{
				((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DatasetViewState>(global::ch.A(-1007743455), global::ch.A(-1007743422)).Value = value;
			}
		}

		[Browsable(false)]
		[DataMember]
		public EntityReference<DatasetViewState> DatasetViewStateReference
		{
			get
			{
				// Returns the EntityReference itself, so callers can call Load or check IsLoaded
				// rather than only read Value.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DatasetViewState>(global::ch.A(-1007743455), global::ch.A(-1007743422));
			}
			set
			{
				// A null assignment is ignored and the existing reference stays. A non-null one is
				// passed to InitializeRelatedReference.
				if (value != null)
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<DatasetViewState>(global::ch.A(-1007743455), global::ch.A(-1007743422), value);
				}
			}
		}
	}
	/// <summary>
	/// Keyed by ChannelID alone. DeviceID, Number, Name, ChannelTypeEnumID, Maximum and Minimum are
	/// all non-nullable.
	/// </summary>
	[Serializable]
	[DataContract(IsReference = true)]
	[EdmEntityType(NamespaceName = "MTDBModel", Name = "Channel")]
	public class Channel : EntityObject
	{
		private long _ChannelID;

		private long _DeviceID;

		private long _Number;

		private string _Name;

		private int _ChannelTypeEnumID;

		private double _Maximum;

		private double _Minimum;

		/// <summary>
		/// Takes all seven scalars, and name must be non-null or the Name setter throws when it
		/// passes the value to SetValidValue with false.
		/// </summary>
		public static Channel CreateChannel(long channelID, long deviceID, long number, string name, int channelTypeEnumID, double maximum, double minimum)
		{
			Channel channel = new Channel();
			channel.ChannelID = channelID;
			channel.DeviceID = deviceID;
			channel.Number = number;
			channel.Name = name;
			channel.ChannelTypeEnumID = channelTypeEnumID;
			channel.Maximum = maximum;
			channel.Minimum = minimum;
			return channel;
		}

		[EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
		[DataMember]
		public long ChannelID
		{
			get
			{
				return _ChannelID;
			}
			set
			{
				if (_ChannelID != value)
				{
					ReportPropertyChanging(global::ch.A(-1007743383));
					_ChannelID = StructuralObject.SetValidValue(value);
					ReportPropertyChanged(global::ch.A(-1007743383));
				}
			}
		}

		/// <summary>
		/// Unlike the key, this setter has no equality guard, so writing the current value still
		/// raises both notifications.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
		public long DeviceID
		{
			get
			{
				return _DeviceID;
			}
			set
			{
				ReportPropertyChanging(global::ch.A(-1007742237));
				_DeviceID = StructuralObject.SetValidValue(value);
				ReportPropertyChanged(global::ch.A(-1007742237));
			}
		}

		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
		public long Number
		{
			get
			{
				return _Number;
			}
			set
			{
				ReportPropertyChanging(global::ch.A(-1007734375));
				_Number = StructuralObject.SetValidValue(value);
				ReportPropertyChanged(global::ch.A(-1007734375));
			}
		}

		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				ReportPropertyChanging(global::ch.A(-1007741955));
				// Like AnnotationText, a null name is rejected by SetValidValue because false is
				// passed.
				_Name = StructuralObject.SetValidValue(value, false);
				ReportPropertyChanged(global::ch.A(-1007741955));
			}
		}

		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
		public int ChannelTypeEnumID
		{
			get
			{
				return _ChannelTypeEnumID;
			}
			set
			{
				ReportPropertyChanging(global::ch.A(-1007734378));
				_ChannelTypeEnumID = StructuralObject.SetValidValue(value);
				ReportPropertyChanged(global::ch.A(-1007734378));
			}
		}

		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
		public double Maximum
		{
			get
			{
				return _Maximum;
			}
			set
			{
				ReportPropertyChanging(global::ch.A(-1007734338));
				_Maximum = StructuralObject.SetValidValue(value);
				ReportPropertyChanged(global::ch.A(-1007734338));
			}
		}

		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
		public double Minimum
		{
			get
			{
				return _Minimum;
			}
			set
			{
				ReportPropertyChanging(global::ch.A(-1007734356));
				_Minimum = StructuralObject.SetValidValue(value);
				ReportPropertyChanged(global::ch.A(-1007734356));
			}
		}

		/// <summary>
		/// A single-valued link to the owning Dataset through FK_Channel_0. XmlIgnore and
		/// SoapIgnore keep it out of XML and SOAP output, while DataMember keeps it in data
		/// contract serialization.
		/// </summary>
		[DataMember]
		[XmlIgnore]
		[EdmRelationshipNavigationProperty("MTDBModel", "FK_Channel_0", "Dataset")]
		[SoapIgnore]
		public Dataset Dataset
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>(global::ch.A(-1007734310), global::ch.A(-1007734329)).Value;
			}
			set
			{
				((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>(global::ch.A(-1007734310), global::ch.A(-1007734329)).Value = value;
			}
		}

		[DataMember]
		[Browsable(false)]
		public EntityReference<Dataset> DatasetReference
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>(global::ch.A(-1007734310), global::ch.A(-1007734329));
			}
			set
			{
				// Null is ignored here as well, leaving the current Dataset reference in place.
				if (value != null)
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Dataset>(global::ch.A(-1007734310), global::ch.A(-1007734329), value);
				}
			}
		}
	}
	/// <summary>
	/// Keyed by CollectionID. Its only other scalar is a nullable byte array, and two navigation
	/// collections link it to reports and dataset view states.
	/// </summary>
	[Serializable]
	[EdmEntityType(NamespaceName = "MTDBModel", Name = "Collection")]
	[DataContract(IsReference = true)]
	public class Collection : EntityObject
	{
		private long _CollectionID;

		private byte[] _Data;

		/// <summary>
		/// Only the key is set, so Data starts null and both related collections start empty.
		/// </summary>
		public static Collection CreateCollection(long collectionID)
		{
			Collection collection = new Collection();
			collection.CollectionID = collectionID;
			return collection;
		}

		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
		public long CollectionID
		{
			get
			{
				return _CollectionID;
			}
			set
			{
				if (_CollectionID != value)
				{
					ReportPropertyChanging(global::ch.A(-1007734283));
					_CollectionID = StructuralObject.SetValidValue(value);
					ReportPropertyChanged(global::ch.A(-1007734283));
				}
			}
		}

		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
		public byte[] Data
		{
			get
			{
				// Data is nullable, so this can return null for a collection with no stored bytes.
				return StructuralObject.GetValidValue(_Data);
			}
			set
			{
				ReportPropertyChanging(global::ch.A(-1007734504));
				// Passing true lets SetValidValue accept null, matching IsNullable = true on this
				// column.
				_Data = StructuralObject.SetValidValue(value, true);
				ReportPropertyChanged(global::ch.A(-1007734504));
			}
		}

		[SoapIgnore]
		[XmlIgnore]
		[DataMember]
		[EdmRelationshipNavigationProperty("MTDBModel", "FK_Report_0", "Report")]
		public EntityCollection<Report> Reports
		{
			get
			{
				// Returns the many-side collection from the relationship manager. It holds only
				// the reports loaded or added in the current context, so callers may need to call
				// Load first.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Report>(global::ch.A(-1007734509), global::ch.A(-1007734465));
			}
			set
			{
				// Null leaves the current collection in place. A non-null collection is handed to
				// InitializeRelatedCollection.
				if (value != null)
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Report>(global::ch.A(-1007734509), global::ch.A(-1007734465), value);
				}
			}
		}

		[DataMember]
		[XmlIgnore]
		[SoapIgnore]
		[EdmRelationshipNavigationProperty("MTDBModel", "Assoc_DSVSCollection", "DatasetViewState")]
		public EntityCollection<DatasetViewState> DatasetViewStates
		{
			get
			{
				// Uses the same target role name as Annotation's link to DatasetViewState, but
				// under a different relationship name.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DatasetViewState>(global::ch.A(-1007734484), global::ch.A(-1007743422));
			}
			set
			{
				// As with Reports, a null assignment is ignored rather than clearing the link.
				if (value != null)
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DatasetViewState>(global::ch.A(-1007734484), global::ch.A(-1007743422), value);
				}
			}
		}
	}
}
