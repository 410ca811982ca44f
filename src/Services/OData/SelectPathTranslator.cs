/*
 * Resolves one selected or expanded property path of a loaded record into something to write.
 * StartSelectPathTranslator turns the first segment into a NavPropPathTranslator or a
 * PropertyPathTranslator, and RunInContext on that translator returns either a ready ODataProperty
 * in an EntityValueProperty or an EntityDeferredProperty. A deferred property writes nested
 * relation or complex content later through FieldBuilder when its Finish callback gets a writer.
 * Every translator shares the file entry, the context and the record buffer, and subIndex picks
 * the occurrence of a repeating field.
 */
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;
using Belrelor;
using WebServices.Models.OData;
using WebServices.Native;

namespace WebServices.Services.OData
{
    internal abstract class SelectPathTranslator : PathSegmentTranslator<SelectPathTranslator>
    {
        protected readonly FileEntry fileEntry;
        protected readonly PilotODataContext context;
        /// <summary>
        /// Deferred Finish callbacks read this buffer only when they run, so it must still be
        /// allocated at that time.
        /// </summary>
        protected readonly unsafe ManagedMMD recordMMD;

        public SelectPathTranslator(FileEntry fileEntry, PilotODataContext context, ManagedMMD recordMMD)
        {
            this.fileEntry = fileEntry;
            this.context = context;
            this.recordMMD = recordMMD;
        }

        public abstract EntityProperty RunInContext(SelectExpandClause selectExpand, FilterClause filter,
            SearchClause search, int? subIndex);
    }

    /// <summary>
    /// Translates only the first segment of a path and cannot run itself.
    /// </summary>
    internal class StartSelectPathTranslator : SelectPathTranslator
    {
        public StartSelectPathTranslator(FileEntry fileEntry, PilotODataContext context, ManagedMMD recordMMD) :
            base(fileEntry, context, recordMMD)
        {
        }

        public override EntityProperty RunInContext(SelectExpandClause selectExpand, FilterClause filter,
            SearchClause search, int? subIndex)
        {
            throw new System.NotSupportedException();
        }

        public override SelectPathTranslator Translate(Microsoft.OData.UriParser.NavigationPropertySegment segment)
        {
            return new NavPropPathTranslator(segment, fileEntry, context, recordMMD);
        }

        public override SelectPathTranslator Translate(Microsoft.OData.UriParser.PropertySegment segment)
        {
            return new PropertyPathTranslator(segment, fileEntry, context, recordMMD);
        }
    }

    internal class NavPropPathTranslator : SelectPathTranslator
    {
        private readonly Microsoft.OData.UriParser.NavigationPropertySegment segment;

        public NavPropPathTranslator(Microsoft.OData.UriParser.NavigationPropertySegment segment, FileEntry fileEntry,
            PilotODataContext context, ManagedMMD recordMMD) : base(fileEntry, context, recordMMD)
        {
            this.segment = segment;
        }

        public override EntityProperty RunInContext(SelectExpandClause selectExpand, FilterClause filter,
            SearchClause search, int? subIndex)
        {
            // A relation is checked before a complex field. An identifier that is neither gives
            // null.
            if (fileEntry.RelationProperties.TryGetValue(segment.Identifier, out var relationProperty))
            {
                // Each deferred property gets its own EntityItem built from the nested
                // select/expand, filter and search, so nested rows are tested apart from their
                // parent.
                var entityItem = new EntityItem() {SelectExpand = selectExpand};
                entityItem.SetProcessors(filter, search, context);
                return new EntityDeferredProperty()
                {
                    Finish = writer => { FieldBuilder.MakeRelationProp(writer, context, recordMMD, relationProperty, entityItem, subIndex); }
                };
            }
            else if (fileEntry.ComplexFields.TryGetValue(segment.Identifier, out var complexTypeDef))
            {
                var entityItem = new EntityItem() {SelectExpand = selectExpand};
                entityItem.SetProcessors(filter, search, context);
                return new EntityDeferredProperty()
                {
                    Finish = writer =>
                    {
                        FieldBuilder.MakeComplexProp(writer, context, recordMMD, fileEntry, complexTypeDef, entityItem);
                    }
                };
            }

            return null;
        }
    }

    internal class PropertyPathTranslator : SelectPathTranslator
    {
        private readonly Microsoft.OData.UriParser.PropertySegment segment;

        public PropertyPathTranslator(Microsoft.OData.UriParser.PropertySegment segment, FileEntry fileEntry,
            PilotODataContext context, ManagedMMD recordMMD) : base(
            fileEntry, context, recordMMD)
        {
            this.segment = segment;
        }

        public override EntityProperty RunInContext(SelectExpandClause selectExpand, FilterClause filter,
            SearchClause search, int? subIndex)
        {
            // Lookup order is elastic, fixed, relation, calculated, complex and finally the name
            // "Index". The first match wins, so a field named Index in any table hides the
            // pseudo-property.
            if (fileEntry.ElasticProperties.TryGetValue(segment.Identifier, out var elasticField))
            {
                return new EntityValueProperty()
                    {Property = FieldBuilder.MakeElasticField(elasticField, recordMMD, subIndex)};
            }
            else if (fileEntry.FixedProperties.TryGetValue(segment.Identifier, out var fixedField))
            {
                // Fixed fields take no occurrence number, so subIndex is not passed here.
                return new EntityValueProperty() {Property = FieldBuilder.MakeFixedField(fixedField, recordMMD)};
            }
            else if (fileEntry.RelationProperties.TryGetValue(segment.Identifier, out var relationProperty))
            {
                var entityItem = new EntityItem() {SelectExpand = selectExpand};
                entityItem.SetProcessors(filter, search, context);
                return new EntityDeferredProperty()
                {
                    Finish = writer => { FieldBuilder.MakeRelationProp(writer, context, recordMMD, relationProperty, entityItem, subIndex); }
                };
            }
            else if (fileEntry.OverrideInfo?.CalculatedProperties != null &&
                     fileEntry.OverrideInfo.CalculatedProperties.TryGetValue(segment.Identifier, out var calcProp))
            {
                return new EntityValueProperty()
                    {Property = FieldBuilder.MakeCalculatedField(calcProp, recordMMD, subIndex)};
            }
            else if (fileEntry.ComplexFields.TryGetValue(segment.Identifier, out var complexTypeDef))
            {
                var entityItem = new EntityItem() {SelectExpand = selectExpand};
                entityItem.SetProcessors(filter, search, context);
                return new EntityDeferredProperty()
                {
                    Finish = writer =>
                    {
                        FieldBuilder.MakeComplexProp(writer, context, recordMMD, fileEntry, complexTypeDef, entityItem);
                    }
                };
            }
            else if (segment.Identifier == "Index")
            {
                var indexProp = new ODataProperty();
                indexProp.Name = "Index";
                indexProp.PrimitiveTypeKind = EdmPrimitiveTypeKind.Int32;
                indexProp.Value = subIndex ?? 0;
                return new EntityValueProperty()
                {
                    Property = indexProp
                };
            }

            return null;
        }
    }
}
