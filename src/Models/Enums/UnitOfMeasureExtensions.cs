/*
 * Converts units of measure to and from two stored encodings: a single letter, and a numeric code
 * in which each unit except LB has its own bit. The two FromCode overloads decode, and
 * ToUInt16Code encodes the numeric form. Unrecognized input falls back to LB, or to 0x00 when
 * encoding.
 */
namespace WebServices.Models.Enums {
  using Pilot.Shared.Models;

  public static class UnitOfMeasureExtensions {
    /// <summary>
    /// Letters are case-sensitive, so 'b' is not 'B' and yields LB rather than BUSH.
    /// </summary>
    public static UnitOfMeasure FromCode(char uomCode) {

      switch (uomCode) {
        case 'L': return UnitOfMeasure.LB;
        case 'O': return UnitOfMeasure.OZ;
        case 'T': return UnitOfMeasure.TN;
        case 'K': return UnitOfMeasure.KG;
        case 'G': return UnitOfMeasure.GAL;
        case 'S': return UnitOfMeasure.STND;
        case 'M': return UnitOfMeasure.MBU;
        case 'X': return UnitOfMeasure.CWT;
        case 'C': return UnitOfMeasure.CAR;
        case 'Z': return UnitOfMeasure.UNIT;
        case 'U': return UnitOfMeasure.BOL;
        case 'E': return UnitOfMeasure.SKD;
        case 'A': return UnitOfMeasure.BAG;
        case 'B': return UnitOfMeasure.BUSH;
        default: return UnitOfMeasure.LB;
      }
    }

    /// <summary>
    /// Only exact single-bit values match. A combined value such as 0x03 (OZ|TN) is not split and
    /// yields LB.
    /// </summary>
    public static UnitOfMeasure FromCode(this int uomCode) {
      switch (uomCode) {
        case 0x00: return UnitOfMeasure.LB;
        case 0x01: return UnitOfMeasure.OZ;
        case 0x02: return UnitOfMeasure.TN;
        case 0x04: return UnitOfMeasure.KG;
        case 0x08: return UnitOfMeasure.GAL;
        case 0x10: return UnitOfMeasure.STND;
        case 0x20: return UnitOfMeasure.MBU;
        case 0x40: return UnitOfMeasure.CWT;
        case 0x80: return UnitOfMeasure.CAR;
        case 0x100: return UnitOfMeasure.UNIT;
        case 0x200: return UnitOfMeasure.BOL;
        case 0x400: return UnitOfMeasure.SKD;
        case 0x800: return UnitOfMeasure.BAG;
        case 0x1000: return UnitOfMeasure.BUSH;
        default: return UnitOfMeasure.LB;
      }
    }

    /// <summary>
    /// Round-trips with FromCode(int): BAG encodes to 0x800 and decodes back to BAG. LB and any
    /// unlisted enum value both encode as 0x00.
    /// </summary>
    public static ushort ToUInt16Code(this UnitOfMeasure uom) {

      switch (uom) {
        case UnitOfMeasure.LB: return 0x00;
        case UnitOfMeasure.OZ: return 0x01;
        case UnitOfMeasure.TN: return 0x02;
        case UnitOfMeasure.KG: return 0x04;
        case UnitOfMeasure.GAL: return 0x08;
        case UnitOfMeasure.STND: return 0x10;
        case UnitOfMeasure.MBU: return 0x20;
        case UnitOfMeasure.CWT: return 0x40;
        case UnitOfMeasure.CAR: return 0x80;
        case UnitOfMeasure.UNIT: return 0x100;
        case UnitOfMeasure.BOL: return 0x200;
        case UnitOfMeasure.SKD: return 0x400;
        case UnitOfMeasure.BAG: return 0x800;
        case UnitOfMeasure.BUSH: return 0x1000;
        default: return 0x00;
      }
    }
  }
}
