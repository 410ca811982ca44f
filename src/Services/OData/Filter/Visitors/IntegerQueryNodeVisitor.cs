/*
 * Reads integral values for filter comparisons, every width as long: an elastic field through its
 * definition's reader, a fixed field through GetIntegralValue, and a literal of any integral type.
 */
using System;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;
using WebServices.Models.OData;

namespace WebServices.Services.OData.Filter.Visitors
{
    internal class IntegerQueryNodeVisitor : ValueQueryNodeVisitor<long>
    {
        protected override IEdmType TypeDefinition => EdmCoreModel.Instance.GetInt64(false).Definition;

        public override IPilotProcessor<long> Visit(ConstantNode nodeIn)
        {
            return new Constant<long>(Convert.ToInt64(nodeIn.Value));
        }

        public override IPilotProcessor<long> Visit(SingleValuePropertyAccessNode nodeIn)
        {
            var entityProc = nodeIn.Source.Accept(new EntityQueryNodeVisitor());
            return PilotProcessor.Create((QueryRangeVariables vars) =>
            {
                Entity entity = entityProc.Process(vars);
                return entity.Run(r =>
                {
                    if (entity.FileEntry.ElasticProperties.TryGetValue(nodeIn.Property.Name, out ElasticFieldDef elastic))
                        return Convert.ToInt64(elastic.GetValue(r, null) ?? 0L);
                    if (entity.FileEntry.FixedProperties.TryGetValue(nodeIn.Property.Name, out FixedFieldDef fixedField))
                        return fixedField.GetIntegralValue(r);
                    return 0L;
                });
            });
        }
    }
}
