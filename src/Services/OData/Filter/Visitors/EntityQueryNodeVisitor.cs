/*
 * Resolves a range variable, such as $it, to the entity being tested, so that property visitors
 * can read that record's fields.
 */
using System;
using Belrelor;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;
using WebServices.Models.OData;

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

        /// <summary>
        /// Reads a property of the entity that the node's source names: an elastic field through
        /// elastic, else a fixed field through fixedField, else the default value.
        /// </summary>
        public static IPilotProcessor<T> ReadProperty<T>(SingleValuePropertyAccessNode nodeIn, Func<ElasticFieldDef, ManagedMMD, T> elastic, Func<FixedFieldDef, ManagedMMD, T> fixedField)
        {
            var entityProc = nodeIn.Source.Accept(new EntityQueryNodeVisitor());
            return PilotProcessor.Create((QueryRangeVariables vars) =>
            {
                Entity entity = entityProc.Process(vars);
                return entity.Run(r =>
                {
                    if (entity.FileEntry.ElasticProperties.TryGetValue(nodeIn.Property.Name, out ElasticFieldDef elasticField))
                        return elastic(elasticField, r);
                    if (entity.FileEntry.FixedProperties.TryGetValue(nodeIn.Property.Name, out FixedFieldDef fixedDef))
                        return fixedField(fixedDef, r);
                    return default(T);
                });
            });
        }
    }
}
