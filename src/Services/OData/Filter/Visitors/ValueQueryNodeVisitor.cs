/*
 * Base for visitors that compile value-type expression nodes into processors. A convert node
 * compiles its source unchanged, and a constant node becomes a Constant of its value cast to T.
 */
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

namespace WebServices.Services.OData.Filter.Visitors
{
    internal abstract class ValueQueryNodeVisitor<T> : QueryNodeVisitor<IPilotProcessor<T>> where T : struct
    {
        protected abstract IEdmType TypeDefinition { get; }

        public override IPilotProcessor<T> Visit(ConvertNode nodeIn)
        {
            return nodeIn.Source.Accept(this);
        }

        public override IPilotProcessor<T> Visit(ConstantNode nodeIn)
        {
            return new Constant<T>((T) nodeIn.Value);
        }
    }
}
