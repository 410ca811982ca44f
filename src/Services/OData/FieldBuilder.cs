/*
 * Builds single OData values from a record: plain properties for fixed, elastic and calculated
 * fields, and nested output for linked records and complex types. When the caller is writing one
 * sub-item, the sub-index selects one value of each multi-value field; without it, multi-value
 * fields are written as whole collections. The relation and complex methods write straight to the
 * OData writer instead of returning a property.
 */
using System.Linq;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;
using Belrelor;
using WebServices.Models.OData;

namespace WebServices.Services.OData
{
    internal static class FieldBuilder
    {
        public static Microsoft.OData.ODataProperty MakeFixedField(FixedFieldDef fixedFieldDef, ManagedMMD recordMMD)
        {
            return new Microsoft.OData.ODataProperty
            {
                Name = fixedFieldDef.PublicName,
                PrimitiveTypeKind = fixedFieldDef.PublicType is IEdmPrimitiveTypeReference ptRef ? ptRef.PrimitiveKind() : EdmPrimitiveTypeKind.None,
                Value = fixedFieldDef.GetValue(recordMMD)
            };
        }
        
        public static Microsoft.OData.ODataProperty MakeElasticField(ElasticFieldDef elasticFieldDef, ManagedMMD recordMMD, int? subIndex)
        {
            // A multi-value field with no sub-index is written whole; with a sub-index, only that
            // one value is read below.
            if (elasticFieldDef.IsCollection == ElasticCollectionType.Collection && subIndex == null)
            {
                return new Microsoft.OData.ODataProperty
                {
                    Name = elasticFieldDef.PublicName,
                    Value = new ODataCollectionValue
                    {
                        Items = elasticFieldDef.GetCollection(recordMMD)
                    }
                };
            }
            else
            {
                var val = elasticFieldDef.GetValue(recordMMD, subIndex);
                // Enum-typed fields are wrapped as enum values named by the enum type's full name.
                if (elasticFieldDef.EnumType is { } enumType)
                {
                    if (enumType.IsFlags)
                    {
                        // A flags value delivered as a string array is joined with commas, so
                        // ["Read", "Write"] becomes "Read,Write". Any other shape falls through to
                        // the single-value form.
                        if (val is string[] list)
                        {
                            return new Microsoft.OData.ODataProperty
                            {
                                Name = elasticFieldDef.PublicName, PrimitiveTypeKind = elasticFieldDef.PublicType, Value =
                                    new ODataEnumValue(string.Join(",", list),
                                        elasticFieldDef.EnumType.FullName)
                            };
                        }
                    }

                    // For plain enums, and for flags values not delivered as an array, the value
                    // is cast to string.
                    return new Microsoft.OData.ODataProperty
                    {
                        Name = elasticFieldDef.PublicName, PrimitiveTypeKind = elasticFieldDef.PublicType, Value = new ODataEnumValue((string) val, elasticFieldDef.EnumType.FullName)
                    };
                }
                
                return new Microsoft.OData.ODataProperty
                {
                    Name = elasticFieldDef.PublicName, PrimitiveTypeKind = elasticFieldDef.PublicType, Value = val
                };
            }
        }

        public static Microsoft.OData.ODataProperty MakeCalculatedField(CalculatedProperty calcProp, ManagedMMD recordMMD, int? subIndex)
        {
            // The same rule as for elastic fields applies: a collection without a sub-index is
            // written whole.
            if (calcProp.IsCollection && subIndex == null)
            {
                return new Microsoft.OData.ODataProperty
                {
                    Name = calcProp.PublicName,
                    Value = new ODataCollectionValue()
                    {
                        Items = calcProp.GetCollection(recordMMD)
                    }
                };
            }
            else
            {
                var val = calcProp.GetValue(recordMMD, subIndex);
                return new Microsoft.OData.ODataProperty()
                {
                    Name = calcProp.PublicName,
                    PrimitiveTypeKind = calcProp.PublicType,
                    Value = val
                };
            }
        }

        public static void MakeRelationProp(Microsoft.OData.ODataWriter odataWriter, PilotODataContext context,
            ManagedMMD recordMMD, RelationDef prop, IEntityItem relEntityItem, int? subIndex)
        {
            // Inside a sub-item the relation is written as single, as the model declares it on a
            // group type.
            odataWriter.Write(new ODataNestedResourceInfo
            {
                Name = prop.PublicName,
                IsCollection = prop.IsCollection && subIndex == null
            }, () =>
            {
                var relEntityBuilder = new EntityBuilder(context, prop.TargetFileEntry);
                // A collection relation outside a sub-item writes every linked record as a set,
                // with relation positions running from 1 to the relation count.
                if (prop.IsCollection && subIndex == null)
                {
                    odataWriter.Write(new ODataResourceSet(), () =>
                    {
                        var index = prop.Index;
                        var total = recordMMD.RelationCount(index);
                        for (var i = 1; i <= total; ++i)
                        {
                            var dmaRel = recordMMD.GetRelation(index, i);
                            // HandleEntity loads, filters and frees each linked record, and
                            // records it rejects are left out of the set without notice.
                            relEntityBuilder.HandleEntity(odataWriter, prop.TargetFileEntry, relEntityItem, context.DBcur, dmaRel);
                        }
                    });
                }
                else
                {
                    var index = prop.Index;
                    // With a sub-index, only the linked record at that position is written;
                    // without one, position 0 is requested.
                    var dmaRel = recordMMD.GetRelation(index, subIndex ?? 0);
                    relEntityBuilder.HandleEntity(odataWriter, prop.TargetFileEntry, relEntityItem, context.DBcur, dmaRel);
                }
            });
        }
        
        public static void MakeComplexProp(Microsoft.OData.ODataWriter odataWriter, PilotODataContext context,
            ManagedMMD recordMMD, FileEntry fileEntry, ComplexTypeDef prop, IEntityItem entityItem)
        {
            // A new builder is made for the given file entry, so the complex type's fields are
            // read from that entry's definitions.
            var entityBuilder = new EntityBuilder(context, fileEntry);
            entityBuilder.HandleComplexType(odataWriter, entityItem, prop, recordMMD);
        }
    }
}
