/*
 * Entity Framework entity for the MTDBModel "Annotation" type, which holds one annotation text
 * identified by a composite key made of DSVS_ID and DS_Index. Every scalar setter runs in the same
 * order: a partial "Changing" hook, ReportPropertyChanging, the store through
 * StructuralObject.SetValidValue, ReportPropertyChanged, and then a partial "Changed" hook. The
 * context therefore learns about a change both before it is applied and after. The navigation
 * members reach the related DatasetViewState through the relationship manager using the
 * FK_Annotations_0 association.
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
	[EdmEntityTypeAttribute(NamespaceName="MTDBModel", Name="Annotation")]
	[Serializable()]
	[DataContractAttribute(IsReference=true)]
	public partial class Annotation : EntityObject
	{
		/// <summary>
		/// Create a new Annotation object.
		/// </summary>
		/// <param name="annotationText">Initial value of the AnnotationText property.</param>
		/// <param name="dSVS_ID">Initial value of the DSVS_ID property.</param>
		/// <param name="dS_Index">Initial value of the DS_Index property.</param>
		public static Annotation CreateAnnotation(global::System.String annotationText, global::System.Int64 dSVS_ID, global::System.Int64 dS_Index)
		{
			// The factory sets all three non-nullable properties, so the new object already has
			// both key values and its text.
			Annotation annotation = new Annotation();
			annotation.AnnotationText = annotationText;
			annotation.DSVS_ID = dSVS_ID;
			annotation.DS_Index = dS_Index;
			return annotation;
		}
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.String AnnotationText
		{
			get
			{
				return _AnnotationText;
			}
			set
			{
				// The Changing hook runs before the context is told about the change, and the
				// Changed hook runs after the value is stored.
				OnAnnotationTextChanging(value);
				ReportPropertyChanging("AnnotationText");
				// Passing false marks the string as not nullable, so a null value is rejected here
				// rather than being stored.
				_AnnotationText = StructuralObject.SetValidValue(value, false);
				ReportPropertyChanged("AnnotationText");
				OnAnnotationTextChanged();
			}
		}
		private global::System.String _AnnotationText;
		/// <summary>
		/// Both partial hooks do nothing unless another part of this partial class implements them.
		/// </summary>
		partial void OnAnnotationTextChanging(global::System.String value);
		partial void OnAnnotationTextChanged();

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Int64 DSVS_ID
		{
			get
			{
				return _DSVS_ID;
			}
			set
			{
				// DSVS_ID is part of the key, so it reports a change only when the value actually
				// differs. Assigning the value it already holds raises no notification at all.
				if (_DSVS_ID != value)
				{
					OnDSVS_IDChanging(value);
					ReportPropertyChanging("DSVS_ID");
					_DSVS_ID = StructuralObject.SetValidValue(value);
					ReportPropertyChanged("DSVS_ID");
					OnDSVS_IDChanged();
				}
			}
		}
		private global::System.Int64 _DSVS_ID;
		partial void OnDSVS_IDChanging(global::System.Int64 value);
		partial void OnDSVS_IDChanged();

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Int64 DS_Index
		{
			get
			{
				return _DS_Index;
			}
			set
			{
				// DS_Index is the second half of the composite key and follows the same guard, so
				// writing an unchanged value does nothing.
				if (_DS_Index != value)
				{
					OnDS_IndexChanging(value);
					ReportPropertyChanging("DS_Index");
					_DS_Index = StructuralObject.SetValidValue(value);
					ReportPropertyChanged("DS_Index");
					OnDS_IndexChanged();
				}
			}
		}
		private global::System.Int64 _DS_Index;
		partial void OnDS_IndexChanging(global::System.Int64 value);
		partial void OnDS_IndexChanged();

		#region Navigation Properties
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[XmlIgnoreAttribute()]
		[SoapIgnoreAttribute()]
		[DataMemberAttribute()]
		[EdmRelationshipNavigationPropertyAttribute("MTDBModel", "FK_Annotations_0", "DatasetViewState")]
		public DatasetViewState DatasetViewState
		{
			get
			{
				// Returns the DatasetViewState that is currently in the reference. This is null
				// when no related entity has been loaded or attached.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DatasetViewState>("MTDBModel.FK_Annotations_0", "DatasetViewState").Value;
			}
			set
			{
				((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DatasetViewState>("MTDBModel.FK_Annotations_0", "DatasetViewState").Value = value;
			}
		}
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[BrowsableAttribute(false)]
		[DataMemberAttribute()]
		public EntityReference<DatasetViewState> DatasetViewStateReference
		{
			get
			{
				// Returns the EntityReference object itself, which can be used to load the related
				// entity or to check whether it has been loaded.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DatasetViewState>("MTDBModel.FK_Annotations_0", "DatasetViewState");
			}
			set
			{
				// A null assignment is ignored. A non-null reference is attached to this entity
				// through InitializeRelatedReference instead of being assigned directly.
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<DatasetViewState>("MTDBModel.FK_Annotations_0", "DatasetViewState", value);
				}
			}
		}

		#endregion
	}
}
