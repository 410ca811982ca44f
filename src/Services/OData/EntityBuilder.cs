/*
 * Writes one record, or a nested complex value, into an OData response stream. Each builder is
 * bound to the request context and one file entry. MakeProps turns the record's fields into plain
 * properties and a list of deferred writers. HandleEntity and HandleComplexType open a resource,
 * attach those properties and then run the deferred writers inside it. FilterEntity decides
 * whether a record is written at all by applying the ownership rule first and then the client's
 * filter, and SubItemCount with FieldSizeCounter works out how many sub-items a multi-value
 * complex field has.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.OData;
using Microsoft.OData.UriParser;
using Pilot.Shared;
using Belrelor;
using WebServices.Models.OData;
using WebServices.Services.OData.Filter;


namespace WebServices.Services.OData
{
    internal class EntityBuilder
    {
        /// <summary>
        /// Every nested builder and translator created here receives this context, so all of them
        /// read through the same database cursor and user.
        /// </summary>
        protected readonly PilotODataContext context;
        protected readonly FileEntry currentFileEntry;

        public EntityBuilder(PilotODataContext context, FileEntry currentFileEntry)
        {
            this.context = context;
            this.currentFileEntry = currentFileEntry;
        }

        public int SubItemCount(IEntityItem entityItem, FileEntry fileEntry,
            ComplexTypeDef complexTypeDef, ManagedMMD recordMMD)
        {
            var count = 0;
            // When SelectExpand is null, the lifted negation gives null and the expression becomes
            // false, so a missing select clause is treated like selecting everything.
            if (!entityItem.SelectExpand?.AllSelected ?? false)
            {
                var fieldSizeCounter = new FieldSizeCounter(recordMMD, fileEntry);
                // The count is the largest count among the selected fields, so a field with fewer
                // values has no value in later sub-items. For example, selected fields holding 2
                // and 5 values give 5.
                foreach (var selectItem in entityItem.SelectExpand.SelectedItems)
                {
                    var current = selectItem.TranslateWith(fieldSizeCounter);
                    if (current > count)
                    {
                        count = current;
                    }
                }
            }
            else
            {
                // Only elastic fields that belong to this complex field are counted; if there are
                // none, the count stays 0 and no items are written.
                foreach (var elasticField in fileEntry.ElasticProperties.Values.Where(d =>
                    d.ComplexField == complexTypeDef.FieldName))
                {
                    var current = recordMMD.SubfieldCount(elasticField.Index);
                    if (current > count)
                    {
                        count = current;
                    }
                }
            }

            return count;
        }

        public (List<Microsoft.OData.ODataProperty> props, List<Action<Microsoft.OData.ODataWriter>> writeNested) MakeProps(IEntityItem entityItem, ManagedMMD recordMMD,
            int? subIndex = null, string complexField = null)
        {
            var props = new List<Microsoft.OData.ODataProperty>();
            var writeNested = new List<Action<Microsoft.OData.ODataWriter>>();

            // The same rule as in SubItemCount applies: with no select clause, every field is
            // built.
            if (!entityItem.SelectExpand?.AllSelected ?? false)
            {
                var translator = new PropertyTranslator(currentFileEntry, context, recordMMD, subIndex);

                foreach (var selectItem in entityItem.SelectExpand.SelectedItems)
                {
                    // A result that is null, or of neither kind, is dropped without adding a
                    // property.
                    var property = selectItem.TranslateWith(translator);
                    if (property is EntityValueProperty valProp)
                    {
                        props.Add(valProp.Property);
                    }
                    else if (property is EntityDeferredProperty defProp)
                    {
                        // Nested links cannot go into the property list, so they are kept as
                        // actions and run only after the owning resource has been opened.
                        writeNested.Add(defProp.Finish);
                    }
                }
            }
            else
            {
                // With everything selected, only fixed, elastic and calculated fields are
                // produced; this branch adds no nested links. A record gets its fixed fields and
                // the elastic fields with an EDM property and no group; a group row, named by
                // complexField, gets only the elastic fields of that group.
                if (complexField == null)
                {
                    foreach (var fixedField in currentFileEntry.FixedProperties.Values)
                    {
                        props.Add(FieldBuilder.MakeFixedField(fixedField, recordMMD));
                    }
                }

                foreach (var elasticField in currentFileEntry.ElasticProperties.Values.Where(d =>
                    d.EdmStructuralProperty != null && (complexField == null ? string.IsNullOrEmpty(d.ComplexField) : d.ComplexField == complexField)))
                {
                    props.Add(FieldBuilder.MakeElasticField(elasticField, recordMMD, subIndex));
                }

                // Calculated fields come from the optional override info and are skipped when it
                // or its table is missing, and in a group row.
                if (complexField == null && currentFileEntry.OverrideInfo?.CalculatedProperties != null)
                {
                    foreach (var calcField in currentFileEntry.OverrideInfo.CalculatedProperties.Values)
                    {
                        props.Add(FieldBuilder.MakeCalculatedField(calcField, recordMMD, subIndex));
                    }
                }
            }

            return (props, writeNested);
        }

        public void HandleComplexType(Microsoft.OData.ODataWriter odataWriter, IEntityItem entityItem, ComplexTypeDef complexTypeDef, ManagedMMD recordMMD)
        {
            var resInfo = new ODataNestedResourceInfo
            {
                Name = complexTypeDef.FieldName, IsCollection = complexTypeDef.IsCollection
            };
            if (complexTypeDef.IsCollection)
            {
                // A collection is written as nested info, then a resource set, then one resource
                // per sub-item, each inside the writer callback of its parent.
                odataWriter.Write(resInfo, () => { odataWriter.Write(new ODataResourceSet(), () =>
                    {
                        var total = SubItemCount(entityItem, currentFileEntry, complexTypeDef, recordMMD);
                        // Sub-items are numbered from 1, and passing i to MakeProps makes every
                        // multi-value field return its i-th value. For example, a total of 3
                        // writes items 1, 2 and 3.
                        for (int i = 1; i <= total; ++i)
                        {
                            var res = new ODataResource
                            {
                                TypeName = complexTypeDef.EdmType.FullName
                            };

                            var (props, writeNested) = MakeProps(entityItem, recordMMD, i, complexTypeDef.FieldName);
                            res.Properties = props;

                            odataWriter.Write(res, () =>
                            {
                                foreach (var write in writeNested)
                                {
                                    write(odataWriter);
                                }
                            });
                        }
                    }
                );
                });
                return;
            }

            odataWriter.Write(resInfo,
                () =>
                {
                    // The single-valued case builds its properties without a sub-index, so
                    // multi-value fields inside it are written whole.
                    var res = new ODataResource
                    {
                        TypeName = complexTypeDef.TypeName
                    };

                    var (props, writeNested) = MakeProps(entityItem, recordMMD, null, complexTypeDef.FieldName);
                    res.Properties = props;

                    odataWriter.Write(res, () =>
                    {
                        foreach (var write in writeNested)
                        {
                            write(odataWriter);
                        }
                    });
                });
        }

        public bool FilterEntity(IEntityItem entityItem, ulong dma, ManagedMMD recordMMD)
        {
            // An ownership filter that returns false rejects the record. When there is no filter,
            // the comparison is null, which does not equal false, so the record goes on to the
            // client filter.
            if (currentFileEntry.OverrideInfo?.OwnershipFilter?.Invoke(currentFileEntry, recordMMD, context) == false)
            {
                return false;
            }
            
            // The range variable name is null when the item has no filter. The already loaded
            // record is wrapped in an Entity so filter expressions can read it without loading it
            // again.
            var range = new QueryRangeVariables(entityItem.Filter?.RangeVariable.Name, new Entity(currentFileEntry, dma, recordMMD));
            
            return entityItem.Confirm(range);
        }
        
        public void HandleEntity(Microsoft.OData.ODataWriter odataWriter, FileEntry fileEntry, IEntityItem entityItem, ManagedMMD recordMMD)
        {
            var res = new ODataResource
            {
                TypeName = fileEntry.EdmEntityType.FullName
            };
            var (props, writeNested) = MakeProps(entityItem, recordMMD);
            res.Properties = props;

            // Deferred writers must run inside this callback so that their nested output lands
            // within this resource.
            odataWriter.Write(res, () =>  
            {
                foreach (var write in writeNested)
                {
                    write(odataWriter);
                }
            });
        }

        public bool HandleEntity(Microsoft.OData.ODataWriter odataWriter, FileEntry fileEntry, IEntityItem entityItem,
            ushort dbcur,
            ulong dma, bool write = true)
        {
            ManagedMMD fileRecord = default;
            try
            {
                // The record is loaded here and freed in finally whatever happens. A load with no
                // native handle writes nothing and returns false, and so does a record the filter
                // rejects. With write false, a matching record is only counted.
                fileRecord = ManagedMMD.GetMMD(dbcur, dma);
                if (fileRecord.Native != IntPtr.Zero && FilterEntity(entityItem, dma, fileRecord))
                {
                    if (write)
                        HandleEntity(odataWriter, fileEntry, entityItem, fileRecord);
                    return true;
                }
            }
            finally
            {
                if (fileRecord.Native != IntPtr.Zero)
                {
                    ManagedMMD.FreeMMD(fileRecord.Native);
                }
            }

            return false;
        }

        /// <summary>
        /// Counts the values of one select item: an elastic field gives its sub-field count, a
        /// relation gives its relation count, and anything else gives 0.
        /// </summary>
        private class FieldSizeCounter : SelectItemTranslator<int>
        {
            private readonly ManagedMMD recordMMD;
            private readonly FileEntry fileEntry;

            public FieldSizeCounter(ManagedMMD recordMMD, FileEntry fileEntry)
            {
                this.recordMMD = recordMMD;
                this.fileEntry = fileEntry;
            }
            
            public override int Translate(PathSelectItem item)
            {
                // Only the first segment of the selected path is looked up, and an elastic field
                // takes precedence over a relation with the same name.
                if (fileEntry.ElasticProperties.TryGetValue(
                    item.SelectedPath.FirstSegment.Identifier, out var field))
                {
                    return recordMMD.SubfieldCount(field.Index);
                }

                if (fileEntry.RelationProperties.TryGetValue(
                    item.SelectedPath.FirstSegment.Identifier, out var relationField))
                {
                    return recordMMD.RelationCount(relationField.Index);
                }

                return 0;
            }

            public override int Translate(ExpandedNavigationSelectItem item)
            {
                // An expansion counts the relations of the navigation property named by its first
                // path segment.
                if (fileEntry.RelationProperties.TryGetValue(
                    item.PathToNavigationProperty
                    .FirstSegment.Identifier, out var relationField))
                {
                    return recordMMD.RelationCount(relationField.Index);
                }

                return 0;
            }
        }
    }
}
