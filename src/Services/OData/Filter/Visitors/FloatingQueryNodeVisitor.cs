/*
 * Reads floating values for filter comparisons as double: an elastic field through its
 * definition's reader, a fixed field through GetFloatingValue, and a literal of any numeric type.
 */
using System;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;
using WebServices.Models.OData;

namespace WebServices.Services.OData.Filter.Visitors
{
    internal class FloatingQueryNodeVisitor : ValueQueryNodeVisitor<double>
    {
        protected override IEdmType TypeDefinition => EdmCoreModel.Instance.GetDouble(false).Definition;

        public override IPilotProcessor<double> Visit(ConstantNode nodeIn)
        {
            return new Constant<double>(Convert.ToDouble(nodeIn.Value));
        }

        public override IPilotProcessor<double> Visit(SingleValuePropertyAccessNode nodeIn)
        {
            var entityProc = nodeIn.Source.Accept(new EntityQueryNodeVisitor());
            return PilotProcessor.Create((QueryRangeVariables vars) =>
            {
                Entity entity = entityProc.Process(vars);
                return entity.Run(r =>
                {
                    if (entity.FileEntry.ElasticProperties.TryGetValue(nodeIn.Property.Name, out ElasticFieldDef elastic))
                        return Convert.ToDouble(elastic.GetValue(r, null) ?? 0d);
                    if (entity.FileEntry.FixedProperties.TryGetValue(nodeIn.Property.Name, out FixedFieldDef fixedField))
                        return fixedField.GetFloatingValue(r);
                    return 0d;
                });
            });
        }
    }
}
