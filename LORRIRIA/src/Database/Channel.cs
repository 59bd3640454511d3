/*
 * Entity Framework entity for the MTDBModel "Channel" type, keyed by ChannelID and holding a
 * device id, channel number, name, type id and a maximum and minimum value. Each scalar setter
 * runs the partial Changing hook, ReportPropertyChanging, StructuralObject.SetValidValue,
 * ReportPropertyChanged and then the partial Changed hook, in that order. Only the ChannelID
 * setter skips all of this when the value is unchanged. The Dataset navigation members go through
 * the relationship manager on the FK_Channel_0 association.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LORRIRIA.Database
{
	/// <summary>
	/// No Metadata Documentation available.
	/// </summary>
	[EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Channel")]
	[Serializable()]
	[DataContractAttribute(IsReference=true)]
	public partial class Channel : EntityObject
	{
		/// <summary>
		/// Create a new Channel object.
		/// </summary>
		/// <param name="channelID">Initial value of the ChannelID property.</param>
		/// <param name="deviceID">Initial value of the DeviceID property.</param>
		/// <param name="number">Initial value of the Number property.</param>
		/// <param name="name">Initial value of the Name property.</param>
		/// <param name="channelTypeEnumID">Initial value of the ChannelTypeEnumID property.</param>
		/// <param name="maximum">Initial value of the Maximum property.</param>
		/// <param name="minimum">Initial value of the Minimum property.</param>
		public static Channel CreateChannel(global::System.Int64 channelID, global::System.Int64 deviceID, global::System.Int64 number, global::System.String name, global::System.Int32 channelTypeEnumID, global::System.Double maximum, global::System.Double minimum)
		{
			// The factory fills all seven non-nullable columns. For example, CreateChannel(5, 2,
			// 1, "X", 0, 10.0, -10.0) yields ChannelID 5, DeviceID 2, Number 1, Name "X", type id
			// 0, Maximum 10.0 and Minimum -10.0.
			Channel channel = new Channel();
			// On a new Channel, ChannelID starts at 0, so an id of 0 matches the guard and sends
			// no notifications, while any other id goes through the full setter.
			channel.ChannelID = channelID;
			channel.DeviceID = deviceID;
			channel.Number = number;
			// A null name is rejected by the Name setter's non-nullable check, so the factory
			// cannot create a channel without a name.
			channel.Name = name;
			channel.ChannelTypeEnumID = channelTypeEnumID;
			channel.Maximum = maximum;
			channel.Minimum = minimum;
			return channel;
		}
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Int64 ChannelID
		{
			get
			{
				return _ChannelID;
			}
			set
			{
				// ChannelID is the only key property here, and assigning the value it already has
				// makes no call to the hooks or to the change reports.
				if (_ChannelID != value)
				{
					OnChannelIDChanging(value);
					ReportPropertyChanging("ChannelID");
					_ChannelID = StructuralObject.SetValidValue(value);
					ReportPropertyChanged("ChannelID");
					OnChannelIDChanged();
				}
			}
		}
		/// <summary>
		/// The backing field holds the key value that the guard above compares against.
		/// </summary>
		private global::System.Int64 _ChannelID;
		partial void OnChannelIDChanging(global::System.Int64 value);
		partial void OnChannelIDChanged();

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Int64 DeviceID
		{
			get
			{
				return _DeviceID;
			}
			set
			{
				// The non-key setters have no equality guard, so writing the same DeviceID again
				// still raises both change reports and both hooks.
				OnDeviceIDChanging(value);
				ReportPropertyChanging("DeviceID");
				_DeviceID = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("DeviceID");
				OnDeviceIDChanged();
			}
		}
		private global::System.Int64 _DeviceID;
		partial void OnDeviceIDChanging(global::System.Int64 value);
		partial void OnDeviceIDChanged();

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Int64 Number
		{
			get
			{
				return _Number;
			}
			set
			{
				// Number follows the same unguarded path, and a repeated write still counts as a
				// reported change.
				OnNumberChanging(value);
				ReportPropertyChanging("Number");
				_Number = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("Number");
				OnNumberChanged();
			}
		}
		private global::System.Int64 _Number;
		partial void OnNumberChanging(global::System.Int64 value);
		partial void OnNumberChanged();

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.String Name
		{
			get
			{
				return _Name;
			}
			set
			{
				OnNameChanging(value);
				ReportPropertyChanging("Name");
				// The false argument makes Name non-nullable, so null is refused at this point.
				_Name = StructuralObject.SetValidValue(value, false);
				ReportPropertyChanged("Name");
				OnNameChanged();
			}
		}
		private global::System.String _Name;
		partial void OnNameChanging(global::System.String value);
		partial void OnNameChanged();

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Int32 ChannelTypeEnumID
		{
			get
			{
				return _ChannelTypeEnumID;
			}
			set
			{
				// ChannelTypeEnumID is stored as a plain Int32 with no range check in this setter.
				OnChannelTypeEnumIDChanging(value);
				ReportPropertyChanging("ChannelTypeEnumID");
				_ChannelTypeEnumID = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("ChannelTypeEnumID");
				OnChannelTypeEnumIDChanged();
			}
		}
		private global::System.Int32 _ChannelTypeEnumID;
		partial void OnChannelTypeEnumIDChanging(global::System.Int32 value);
		partial void OnChannelTypeEnumIDChanged();

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Double Maximum
		{
			get
			{
				return _Maximum;
			}
			set
			{
				// Maximum is stored exactly as it is given, and this setter does not compare it
				// with Minimum.
				OnMaximumChanging(value);
				ReportPropertyChanging("Maximum");
				_Maximum = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("Maximum");
				OnMaximumChanged();
			}
		}
		private global::System.Double _Maximum;
		partial void OnMaximumChanging(global::System.Double value);
		partial void OnMaximumChanged();

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Double Minimum
		{
			get
			{
				return _Minimum;
			}
			set
			{
				// Minimum is stored exactly as it is given, in the same way as Maximum.
				OnMinimumChanging(value);
				ReportPropertyChanging("Minimum");
				_Minimum = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("Minimum");
				OnMinimumChanged();
			}
		}
		private global::System.Double _Minimum;
		partial void OnMinimumChanging(global::System.Double value);
		partial void OnMinimumChanged();

		#region Navigation Properties
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[XmlIgnoreAttribute()]
		[SoapIgnoreAttribute()]
		[DataMemberAttribute()]
		[EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Channel_0", "Dataset")]
		public Dataset Dataset
		{
			get
			{
				// Returns the Dataset currently held in the FK_Channel_0 reference, or null when
				// none is loaded or attached.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>("MTDBModel.FK_Channel_0", "Dataset").Value;
			}
			set
			{
				((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>("MTDBModel.FK_Channel_0", "Dataset").Value = value;
			}
		}
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[BrowsableAttribute(false)]
		[DataMemberAttribute()]
		public EntityReference<Dataset> DatasetReference
		{
			get
			{
				// Returns the EntityReference wrapper itself, through which the related Dataset
				// can be loaded or attached.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Dataset>("MTDBModel.FK_Channel_0", "Dataset");
			}
			set
			{
				// Assigning null does nothing. A non-null reference is attached to this channel
				// through InitializeRelatedReference.
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Dataset>("MTDBModel.FK_Channel_0", "Dataset", value);
				}
			}
		}

		#endregion
	}
}
