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
            return EntityQueryNodeVisitor.ReadProperty(nodeIn,
                (elastic, r) => elastic.GetEnumValues(r, null).Aggregate(0L, (all, bit) => all | (uint)bit),
                (fixedField, r) => Convert.ToInt64(fixedField.GetValue(r)));
        }
    }
}
