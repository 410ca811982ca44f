/*
 * Converts between strings and typed values for OData primitive kinds. Convert parses a string
 * into the boxed value for the kind, and ConvertBack turns such a value back into text. For the
 * listed kinds, Convert never throws: a string that fails to parse yields the type's default
 * instead.
 */
using System;
using Microsoft.OData.Edm;

namespace WebServices.Services.OData
{
    internal static class EdmExtensions
    {
        public static object Convert(this EdmPrimitiveTypeKind self, string str)
        {
            // Each TryParse uses the current culture, because no format provider is passed. For
            // example, Int32 with "42" returns a boxed 42, Int32 with "abc" returns 0, and Boolean
            // with "yes" returns false.
            switch (self)
            {
                case EdmPrimitiveTypeKind.Boolean: return bool.TryParse(str, out var b) ? b : false;
                case EdmPrimitiveTypeKind.Byte: return byte.TryParse(str, out var b2) ? b2 : 0;
                case EdmPrimitiveTypeKind.DateTimeOffset: return DateTimeOffset.TryParse(str, out var d) ? d : default(DateTimeOffset);
                case EdmPrimitiveTypeKind.Decimal: return decimal.TryParse(str, out var d2) ? d2 : 0m;
                case EdmPrimitiveTypeKind.Double: return double.TryParse(str, out var d3) ? d3 : 0;
                case EdmPrimitiveTypeKind.Guid: return Guid.TryParse(str, out var g) ? g : Guid.Empty;
                case EdmPrimitiveTypeKind.Int16: return Int16.TryParse(str, out var i) ? i : 0;
                case EdmPrimitiveTypeKind.Int32: return Int32.TryParse(str, out var i2) ? i2 : 0;
                case EdmPrimitiveTypeKind.Int64: return Int64.TryParse(str, out var i3) ? i3 : 0;
                case EdmPrimitiveTypeKind.SByte: return SByte.TryParse(str, out var s) ? s : 0;
                case EdmPrimitiveTypeKind.Single: return Single.TryParse(str, out var f) ? f : 0;
                case EdmPrimitiveTypeKind.Date: return Date.TryParse(str, out var d4) ? d4 : default(Date);
                case EdmPrimitiveTypeKind.TimeOfDay: return TimeOfDay.TryParse(str, out var t) ? t : default(TimeOfDay);
                // Kinds that are not listed, such as String, return the input string unchanged.
                default: return str;
            }
        }

        public static string ConvertBack(this EdmPrimitiveTypeKind self, object value)
        {
            switch (self)
            {
                case EdmPrimitiveTypeKind.Boolean:
                case EdmPrimitiveTypeKind.Byte:
                case EdmPrimitiveTypeKind.Decimal:
                case EdmPrimitiveTypeKind.Double:
                case EdmPrimitiveTypeKind.Guid:
                case EdmPrimitiveTypeKind.Int16:
                case EdmPrimitiveTypeKind.Int32:
                case EdmPrimitiveTypeKind.Int64:
                case EdmPrimitiveTypeKind.SByte:
                case EdmPrimitiveTypeKind.Single: 
                    // Numeric, Boolean and Guid values are formatted with their own ToString,
                    // which also uses the current culture.
                    return value.ToString();
                case EdmPrimitiveTypeKind.Date:
                case EdmPrimitiveTypeKind.TimeOfDay:
                // These three kinds are formatted with the value's own ToString too, so the
                // Date, TimeOfDay or DateTimeOffset that Convert gives, or a DateTime, all work.
                case EdmPrimitiveTypeKind.DateTimeOffset: return value.ToString();
                default: return value.ToString();
            }
        }
    }
}
