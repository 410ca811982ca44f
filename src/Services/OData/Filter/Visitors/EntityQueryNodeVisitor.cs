/*
 * Resolves a range variable, such as $it, to the entity being tested, so that property visitors
 * can read that record's fields.
 */
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

namespace WebServices.Services.OData.Filter.Visitors
{
    internal class EntityQueryNodeVisitor : RefQueryNodeVisitor<Entity>
    {
        protected override IEdmType TypeDefinition => null;

        public override IPilotProcessor<Entity> Visit(ResourceRangeVariableReferenceNode nodeIn)
        {
            return PilotProcessor.Create((QueryRangeVariables vars) => vars.GetVariableOrDefault(nodeIn.Name));
        }

        public override IPilotProcessor<Entity> Visit(NonResourceRangeVariableReferenceNode nodeIn)
        {
            return PilotProcessor.Create((QueryRangeVariables vars) => vars.GetVariableOrDefault(nodeIn.Name));
        }
    }
}
