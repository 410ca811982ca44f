/*
 * Describes one field at a fixed position in a record and converts between its stored form and a
 * .NET value. GetValue, GetIntegralValue and GetFloatingValue each read at Offset from a
 * ManagedMMD record. Each one first defers to CustomGetValue when it is set; otherwise it switches
 * on the low seven bits of FieldType to pick a reader of matching width. SetValue follows the same
 * pattern for writes from a JSON value, with CustomSetValue taking precedence. PublicName,
 * PublicType and EdmStructuralProperty hold the field's OData-facing description.
 */
using Microsoft.OData.Edm;
using System;
using WebServices.Native;

namespace WebServices.Models.OData {
  public class FixedFieldDef {
    /// <summary>
    /// Index of this field.
    /// </summary>
    public int Index { get; set; }
    
    /// <summary>
    /// Offset from start of record to where this field resides.
    /// </summary>
    public int Offset { get; set; }

    /// <summary>
    /// Type of the field.
    /// <see cref="BelrelorConstants.DataTypes" />
    /// </summary>
    /// <seealso cref="WebServices.Native.BelrelorConstants.DataTypes" />
    public int FieldType { get; set; }

    /// <summary>
    /// The size of the field.
    /// </summary>
    public int FieldSize { get; set; }

    /// <summary>
    /// The name of the field in the data file.
    /// </summary>
    public string FieldName { get; set; }

    /// <summary>
    /// The data dictionary definition for the field.
    /// </summary>
    public string PublicName { get; set; }

    public string ComplexType { get; set; }
    
    /// <summary>
    /// The EdmType for the public display of the field.
    /// </summary>
    public IEdmTypeReference PublicType { get; set; }

    /// <summary>
    /// Custom getter override.
    /// </summary>
    public GetValueHandler CustomGetValue { get; set; }
    /// <summary>
    /// Custom setter override.
    /// </summary>
    public SetValueHandler CustomSetValue { get; set; }

    internal EdmStructuralProperty EdmStructuralProperty { get; set; }

    public override string ToString() {
      // Yields text such as "NAME (Fixed 30)" for a field named NAME with FieldSize 30.
      return string.Format("{0} (Fixed {1})", FieldName, FieldSize);
    }

    public object GetValue(Belrelor.ManagedMMD recordMMD) {
      int fieldOffset = Offset;

      // A custom getter receives the field's Offset, not Index, as its second argument, and its
      // result is returned unchanged.
      if (CustomGetValue != null)
        return CustomGetValue(recordMMD, fieldOffset);

      // Masking with 0x7f drops the flag bits, so _STRING | _KEYWORD (0x88) still selects the
      // _STRING case (0x08). Unlisted base types return null.
      switch (FieldType & 0x7f) {
        case BelrelorConstants.DataTypes._BYTE:
        case BelrelorConstants.DataTypes._BITBYTE:
          return recordMMD.GetFixedField8(fieldOffset);
        case BelrelorConstants.DataTypes._WORD:
        case BelrelorConstants.DataTypes._BITWORD:
          // The 16-bit read is cast to short, so a stored 0xFFFF comes back as -1. Other widths
          // are returned in the reader's own type.
          return (short)recordMMD.GetFixedField16(fieldOffset);
        case BelrelorConstants.DataTypes._LWORD:
        case BelrelorConstants.DataTypes._BITLWORD:
          return recordMMD.GetFixedField32(fieldOffset);
        case BelrelorConstants.DataTypes._DBLLWORD:
        case BelrelorConstants.DataTypes._BITLLWORD:
          return recordMMD.GetFixedField64(fieldOffset);
        case BelrelorConstants.DataTypes._FLOAT:
          return recordMMD.GetFixedFieldSingle(fieldOffset);
        case BelrelorConstants.DataTypes._DBLFLOAT:
          return recordMMD.GetFixedFieldDouble(fieldOffset);
        case BelrelorConstants.DataTypes._STRING:
        case BelrelorConstants.DataTypes._FLAGSTRING:
          // FieldSize is passed as the length to read from the offset.
          return recordMMD.GetFixedString(fieldOffset, FieldSize);
        case BelrelorConstants.DataTypes._DATE:
          // Dates are a 16-bit day count from 1 January 1900. A stored 0 gives 1 January 1900, 365
          // gives 1 January 1901, and the largest value, 65535, gives 6 June 2079.
          ushort value = recordMMD.GetFixedField16(fieldOffset);
          DateTime baseDate = new DateTime(1900, 01, 01);
          TimeSpan span = TimeSpan.FromDays(value);

          DateTime date = baseDate + span;          
            
          // Only the year, month and day are kept, as an OData Edm Date.
          return new Date(date.Year, date.Month, date.Day);
        default:
          return null;
      }
    }

    /// <summary>
    /// Convert.To* throws on input it cannot parse or that is out of range; for example, 300 for a
    /// byte field raises OverflowException. A JSON null (value.Value null) converts to 0 for the
    /// numeric types.
    /// </summary>
    public void SetValue(Belrelor.ManagedMMD recordMMD, Newtonsoft.Json.Linq.JValue value) {
      int fieldOffset = Offset;

      if (CustomSetValue != null) {
        CustomSetValue(recordMMD, fieldOffset, value);
        return;
      }

      // Base types without a case here fall through the switch, and nothing is written.
      switch (FieldType & 0x7f) {
        case BelrelorConstants.DataTypes._BYTE:
        case BelrelorConstants.DataTypes._BITBYTE:
          recordMMD.PutFixedField8(fieldOffset, Convert.ToByte(value.Value));
          break;
        case BelrelorConstants.DataTypes._WORD:
        case BelrelorConstants.DataTypes._BITWORD:
          // Writes use the unsigned 16-bit converter, so an input of -1 throws OverflowException
          // here.
          recordMMD.PutFixedField16(fieldOffset, Convert.ToUInt16(value.Value));
          break;
        case BelrelorConstants.DataTypes._LWORD:
        case BelrelorConstants.DataTypes._BITLWORD:
          recordMMD.PutFixedField32(fieldOffset, Convert.ToInt32(value.Value));
          break;
        case BelrelorConstants.DataTypes._DBLLWORD:
        case BelrelorConstants.DataTypes._BITLLWORD:
          recordMMD.PutFixedField64(fieldOffset, Convert.ToInt64(value.Value));
          break;
        case BelrelorConstants.DataTypes._FLOAT:
          recordMMD.PutFixedFieldSingle(fieldOffset, Convert.ToSingle(value.Value));
          break;
        case BelrelorConstants.DataTypes._DBLFLOAT:
          recordMMD.PutFixedFieldDouble(fieldOffset, Convert.ToDouble(value.Value));
          break;
        case BelrelorConstants.DataTypes._STRING:
        case BelrelorConstants.DataTypes._FLAGSTRING:
          // The text is written byte by byte as ASCII, cut or padded with zeros to FieldSize.
          var bytes = System.Text.Encoding.ASCII.GetBytes(Convert.ToString(value.Value).PadRight(FieldSize, '\0'));
          for (int i = 0; i < FieldSize; i++)
            recordMMD.PutFixedField8(fieldOffset + i, bytes[i]);
          break;
        case BelrelorConstants.DataTypes._DATE:
          DateTime date = Convert.ToDateTime(value.Value);
          DateTime baseDate = new DateTime(1900, 01, 01);
          TimeSpan span = date.Date - baseDate;

          // Stored as the 16-bit day count from 1 January 1900 that GetValue reads.
          recordMMD.PutFixedField16(fieldOffset, Convert.ToUInt16(span.TotalDays));
          break;
      }
    }

    /// <summary>
    /// Gets the value of the field as an integral type.
    /// </summary>
    /// <param name="recordMMD">The record.</param>
    /// <returns></returns>
    public long GetIntegralValue(Belrelor.ManagedMMD recordMMD) {
      int fieldOffset = Offset;

      // The custom getter's result is unboxed straight to long, so it must be a boxed long; a
      // boxed int throws InvalidCastException.
      if (CustomGetValue != null)
        return (long)CustomGetValue(recordMMD, fieldOffset);

      // Float, double, string, date and unknown types all yield 0. Unlike GetValue, the 16-bit
      // read is widened without a sign change, so 0xFFFF gives 65535.
      switch (FieldType & 0x7f) {
        case BelrelorConstants.DataTypes._BYTE:
        case BelrelorConstants.DataTypes._BITBYTE:
          return recordMMD.GetFixedField8(fieldOffset);
        case BelrelorConstants.DataTypes._WORD:
        case BelrelorConstants.DataTypes._BITWORD:
          return recordMMD.GetFixedField16(fieldOffset);
        case BelrelorConstants.DataTypes._LWORD:
        case BelrelorConstants.DataTypes._BITLWORD:
          return recordMMD.GetFixedField32(fieldOffset);
        case BelrelorConstants.DataTypes._DBLLWORD:
        case BelrelorConstants.DataTypes._BITLLWORD:
          return recordMMD.GetFixedField64(fieldOffset);
        default:
          return 0;
      }
    }

    /// <summary>
    /// Gets the value of the field as a floating point value.
    /// </summary>
    /// <param name="recordMMD">The record.</param>
    /// <returns></returns>
    public double GetFloatingValue(Belrelor.ManagedMMD recordMMD) {
      int fieldOffset = Offset;

      // The unbox requires a boxed double here; a boxed float or int throws InvalidCastException.
      if (CustomGetValue != null)
        return (double)CustomGetValue(recordMMD, fieldOffset);

      // Integer widths are widened to double, so a 64-bit value above 2^53 can lose low digits;
      // for example, 2^53+1 reads back as 2^53. Strings, dates and unknown types yield 0.
      switch (FieldType & 0x7f) {
        case BelrelorConstants.DataTypes._BYTE:
        case BelrelorConstants.DataTypes._BITBYTE:
          return recordMMD.GetFixedField8(fieldOffset);
        case BelrelorConstants.DataTypes._WORD:
        case BelrelorConstants.DataTypes._BITWORD:
          return recordMMD.GetFixedField16(fieldOffset);
        case BelrelorConstants.DataTypes._LWORD:
        case BelrelorConstants.DataTypes._BITLWORD:
          return recordMMD.GetFixedField32(fieldOffset);
        case BelrelorConstants.DataTypes._DBLLWORD:
        case BelrelorConstants.DataTypes._BITLLWORD:
          return recordMMD.GetFixedField64(fieldOffset);
        case BelrelorConstants.DataTypes._FLOAT:
          return recordMMD.GetFixedFieldSingle(fieldOffset);
        case BelrelorConstants.DataTypes._DBLFLOAT:
          return recordMMD.GetFixedFieldDouble(fieldOffset);
        default:
          return 0;
      }
    }
  }
}
