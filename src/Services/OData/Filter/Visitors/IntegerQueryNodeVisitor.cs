/*
 * Reads integral values for filter comparisons, every width as long: an elastic field through its
 * definition's reader, a fixed field through GetIntegralValue, and a literal of any integral type.
 */
using System;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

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
            return EntityQueryNodeVisitor.ReadProperty(nodeIn,
                (elastic, r) => Convert.ToInt64(elastic.GetValue(r, null) ?? 0L),
                (fixedField, r) => fixedField.GetIntegralValue(r));
        }
    }
}
