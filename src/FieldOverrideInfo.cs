using Microsoft.OData.Edm;
using System;
using WebServices.Models.OData;

namespace WebServices
{
	// CalculatedProperty contains callbacks for modifying the value of the OData entity, so no further configuring is needed there.
	// FixedProperty and ElasticProperty offers ways to change the type of a property, but the PublicName should generally be altered in the FileEntry,
	// since it is static for the specified ModelName, while a PropertyOverride change this specific FileEntry.


	abstract class FieldOverrideInfo
	{
		// Property is an advanced option to change the public name of a field.
		// It is partially handled in the model reader to avoid incompatibilities with FileEntry cache services.
		public string PublicName { get; set; } = "";
		// Used for ElasticProperty and FixedProperty, where the Pilot name is not known. For RelationProperty and CalculatedProperty, the pilot name is the key.
		public bool Skip { get; set; } // use to disable a field entirely
	}

	/// <summary>
	/// FixedFieldOverride is used when the Pilot column is of a fixed and known type (string, int, long, double, boolean, (date? as string)
	/// In this category there are also fields with an additional specialised calculation function added with Calculated.
	/// </summary>
	class FixedOverride : FieldOverrideInfo
	{
		// PublicType may be exchanged for any other of the four fixed types, giving better control in the web service.
		// E.g. strings may be passed in as booleans using callbacks.
		// Pointer is not supported at all.
		public EdmPrimitiveTypeKind PublicType { get; set; }
		public GetValueHandler GetValue { get; set; }
		public SetValueHandler SetValue { get; set; }
		// If the PublicType is set to any enum-variant, the EnumType must be set accordingly
		public Type EnumType { get; internal set; }
	}

	class ElasticOverride : FieldOverrideInfo
	{ // Covers EdmPrimitiveTypeKind long, short, byte and sbyte as well as multi variable (datapoint) and synchronized by MMD properties.
		public ElasticOverride()
		{
		}

		public ElasticOverride(ElasticCollectionType isCollection)
		{
			IsCollection = isCollection;
		}

		public ElasticCollectionType IsCollection { get; set; }
		// PublicType may be exchanged for any of the four basic integer types longa, short, byte and sbyte.
		// E.g. passing in a boolean, setting false for 0 and true for 1
		// The primary reason we have to be able to modify the settype is enum.
		public EdmPrimitiveTypeKind PublicType { get; set; } = EdmPrimitiveTypeKind.String;
		public string ComplexField { get; set; } // used when IsCollection != ElasticCollectionType.None;
		public Type EnumType { get; set; }
		public GetValueHandler GetValue { get; set; }
		public SetValueHandler SetValue { get; set; }
		public GetCollectionValueHandler GetCollectionValue { get; set; }
		public SetCollectionValueHandler SetCollectionValue { get; set; }
		public GetCollectionHandler GetCollection { get; set; }
		public SetCollectionHandler SetCollection { get; set; }
	}

	class RelationOverride : FieldOverrideInfo
	{
		// Used when overriding TableDAD properties to link to a second layer OData entity
		public bool IsCollection { get; set; } = true;

		public RelationOverride(bool isCollection = true)
		{
			this.IsCollection = isCollection;
		}

		public string TableDADName { get; set; }
		public string ComplexField { get; set; }
	}
}
