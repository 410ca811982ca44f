/*
 * Numeric constants for the record store's definitions. Some DataDictionary values repeat; 0x2,
 * for example, is F_FNAME, F_BITMAP_TRANS_RGB and F_XBUCKETDMA, so a number alone does not
 * identify the constant. DataTypes has base codes from 0x1 to 0x14, some of them aliases, plus
 * flag bits from 0x80 up. FixedFieldDef masks a type with 0x7f to recover its base code.
 */
using Microsoft.OData.Edm;
using Newtonsoft.Json.Linq;
using WebServices.Models;
using WebServices.Models.Enums;
using WebServices.Models.OData;
using WebServices.Native;
using WebServices.Services.OData.Filter;
using Date = Microsoft.OData.Edm.Date;
using ManagedMMD = Belrelor.ManagedMMD;

namespace WebServices.Native {
  static class BelrelorConstants {
    public static class DataDictionary {
      public const int DAD_TYPE = -2;
      public const int DAD_SUBTYPE = -4;
      public const int DAD_ID = -6;
      public const int DAD_DATE = -14;
      public const int DAD_NAME = 0x1;

      public const int F_FIXSZ = -10;
      public const int F_SZ = -8;
      public const int F_FNAME = 0x02;
      public const int F_FTYPE = 0x03;
      public const int F_FSIZE = 0x04;

      public const int F_BITMAP_TRANS_RGB = 0x2;
      public const int F_BITMAP_DATA = 0x14;
      public const int F_BITMAP_W = -18;
      public const int F_BITMAP_D = -20;
      public const int F_BITMAP_TYPE = -22;
      public const int F_BITMAP_SIZE = -26;
      public const int F_BITMAP_X = -28;
      public const int F_BITMAP_Y = -30;

      public const int F_FCVTWHY = 0x05;
      public const int F_FCVTSOURCE = 0x06;
      public const int F_FCVTTILE = 0x07;
      public const int F_FCVTENTRY = 0x08;
      public const int F_FCVTDMA = 0x3;
      public const int F_FCVTARGS = 0x9;
      public const int F_FCVTWHEN = 0xa;

      public const int F_XNAME = 0xb;
      public const int F_XBUCKETDMA = 0x2;
      public const int F_XSIZE = 0xc;

      public const int F_XFLAGSTRING = 0xd;
      public const int F_XNUMFIELD = 0xe;
      public const int F_XTYPEFIELD = 0xf;
      public const int F_XSIGFIELD = 0x10;

      public const int F_RNAME = 0x11;
      public const int F_SQLTYPE = 0x12;
      public const int F_RSQLTYPE = 0x13;

      public const int F_RFILETO = 0x01;
    }

    /// <summary>
    /// Base types fit in the low seven bits, and each flag is a single bit that can be ORed on. For
    /// example, _STRING | _TOUPPER is 0x4008, whose low seven bits give back 0x08.
    /// </summary>
    public static class DataTypes {
      public const int _BYTE = 0x1;
      public const int _WORD = 0x2;
      public const int _LWORD = 0x3;
      public const int _DBLLWORD = 0x4;
      /// <summary>
      /// Aliases share a value, so one switch cannot list both _DBLLWORD and _DOUBLEINT as case
      /// labels.
      /// </summary>
      public const int _DOUBLEINT = _DBLLWORD;
      public const int _FLOAT = 0x5;
      public const int _DBLFLOAT = 0x6;
      public const int _DOUBLE = _DBLFLOAT;
      public const int _BUFFER = 0x7;
      public const int _STRING = 0x8;
      public const int _SOUNDEX = 0x9;
      public const int _DATE = 0xA;
      public const int _RELATE = 0xB;
      public const int _SUBNUM = 0xC;
      public const int _BITBYTE = 0xD;
      public const int _BITWORD = 0xE;
      public const int _BITLWORD = 0xF;
      public const int _DMATEST = 0x10;
      public const int _GLTEST = 0x11;
      public const int _FLAGSTRING = 0x12;
      public const int _INVTEST = 0x13;
      public const int _DBNUM = _INVTEST;
      public const int _BITLLWORD = 0x14;

      public const int _KEYWORD = 0x80;
      public const int _SALPHA = 0x100;
      public const int _NUMERIC = 0x200;
      public const int _SSPACE = 0x400;
      public const int _CMPSTRING = 0x800;
      public const int _CMPNUMBER = 0x1000;
      public const int _MULTI = 0x2000;
      public const int _TOUPPER = 0x4000;
      public const int _NONULL = 0x8000;
    }
  }
}
