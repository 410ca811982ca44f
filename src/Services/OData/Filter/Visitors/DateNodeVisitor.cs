/*
 * Reads a date property of an entity for filter comparisons: the source entity's processor is
 * built once when the node is visited, and on each evaluation the property name is looked up first
 * among the file entry's elastic fields, parsed from text, and then among its fixed fields,
 * counted as days from a base date.
 */
using WebServices.Models.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;
using System;

namespace WebServices.Services.OData.Filter.Visitors
{
    internal class DateNodeVisitor : ValueQueryNodeVisitor<Date>
    {
        protected override IEdmType TypeDefinition => EdmCoreModel.Instance.GetDate(false).Definition;

        public override IPilotProcessor<Date> Visit(SingleValuePropertyAccessNode nodeIn)
        {
            IPilotProcessor<Entity> varProc;
            {
                var visitor = new EntityQueryNodeVisitor();
                varProc = nodeIn.Source.Accept(visitor);
            }
            
            return PilotProcessor.Create((QueryRangeVariables vars) =>
                {
                    Entity entity = varProc.Process(vars);
                    return entity.Run((Belrelor.ManagedMMD r) =>
                    {
                        // Elastic fields are tried first, so a name present in both maps is read
                        // as text.
                        if (entity.FileEntry.ElasticProperties.TryGetValue(nodeIn.Property.Name, out ElasticFieldDef metadataProperty))
                        {
                            var text = r.GetFieldString(metadataProperty.Index, 0);
                            // Text that does not parse falls through to the default date below
                            // instead of throwing.
                            if (Date.TryParse(text, out Date value))
                            {
                                return value;
                            }
                        }
                        else if (entity.FileEntry.FixedProperties.TryGetValue(nodeIn.Property.Name, out FixedFieldDef fixedProperty))
                        {
                            var days = r.GetFixedField16(fixedProperty.Offset);
                            // The fixed field holds a day count from 1 January 1900: 0 gives
                            // 1900-01-01 and 1 gives 1900-01-02.
                            var baseDate = new System.DateTime(1900, 1, 1);
                            var dayOffset = TimeSpan.FromDays(days);
                            var date = baseDate + dayOffset;
                            return (Date)date;
                        }
                        // Reached when the name is in neither map or when elastic text fails to
                        // parse.
                        return default(Date);
                    });
                });
        }
    }
}
