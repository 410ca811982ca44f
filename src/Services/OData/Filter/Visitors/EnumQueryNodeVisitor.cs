/*
 * Reads enum values for the has operator as long bit sets against one EDM enum type: an elastic
 * field's codes through GetEnumValues, a fixed field's value through its reader, and a literal by
 * its member names or number.
 */
using System;
using System.Linq;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;
using WebServices.Models.OData;

namespace WebServices.Services.OData.Filter.Visitors
{
    internal class EnumQueryNodeVisitor : ValueQueryNodeVisitor<long>
    {
        private readonly EdmEnumType enumType;

        public EnumQueryNodeVisitor(EdmEnumType enumType)
        {
            this.enumType = enumType;
        }

        protected override IEdmType TypeDefinition => enumType;

        public override IPilotProcessor<long> Visit(ConstantNode nodeIn)
        {
            var text = nodeIn.Value is ODataEnumValue enumValue ? enumValue.Value : Convert.ToString(nodeIn.Value);
            if (long.TryParse(text, out long number))
                return new Constant<long>(number);
            long bits = 0;
            foreach (var name in text.Split(',').Select(n => n.Trim()))
            {
                var member = enumType.Members.FirstOrDefault(m => m.Name == name);
                if (member == null)
                    throw new ODataException("'" + name + "' is not a member of " + enumType.Name + ".");
                bits |= member.Value.Value;
            }
            return new Constant<long>(bits);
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
                        return elastic.GetEnumValues(r, null).Aggregate(0L, (all, bit) => all | (uint)bit);
                    if (entity.FileEntry.FixedProperties.TryGetValue(nodeIn.Property.Name, out FixedFieldDef fixedField))
                        return Convert.ToInt64(fixedField.GetValue(r));
                    return 0L;
                });
            });
        }
    }
}
