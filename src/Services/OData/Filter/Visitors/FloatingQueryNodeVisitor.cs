/*
 * Reads floating values for filter comparisons as double: an elastic field through its
 * definition's reader, a fixed field through GetFloatingValue, and a literal of any numeric type.
 */
using System;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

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
            return EntityQueryNodeVisitor.ReadProperty(nodeIn,
                (elastic, r) => Convert.ToDouble(elastic.GetValue(r, null) ?? 0d),
                (fixedField, r) => fixedField.GetFloatingValue(r));
        }
    }
}
