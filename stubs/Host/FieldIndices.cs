/*
 * Stand-in for the host's field-index classes (Belrelor.Records.FieldIndices): the field and
 * relation numbers of the stand-in's record files, one member for each field the services and
 * the stand-in use. RecordFiles.Define builds each file's layout from these numbers.
 */
using System;

namespace Belrelor.Records.FieldIndices
{
	public static class NameFields
	{
		public enum Fields { IdNumber = 1, Name, AlphaName, Email, TelephoneLabel, TelephoneCountry, Telephone, TelephoneExtension, Address, City, State, Zip, Country }
		public enum Rels { Customer = 1 }
		public static class FixedFields
		{
			public static int Flag => 0;
			public static ushort GetFlag(ManagedMMD record) => record.GetFixedField16(Flag);
			/// <summary>Sets the given bits of the name's flag word.</summary>
			public static void SetFlag(ManagedMMD record, ushort flag) => record.PutFixedField16(Flag, (ushort)(record.GetFixedField16(Flag) | flag));
		}
	}

	public static class AccountsReceivableFields
	{
		public enum Fields { UserName = 1, Password, Newterms, OpenedDate, AlphaName, FlagString, Comments }
		public enum Rels { Name = 1, ShipTo = 2, EndUser = 13 }
	}

	public static class InventoryFields
	{
		public enum Fields { Number = 1, Specie, Variety, UnitPrice, PriceUnitOfMeasure, FlagString, StringUom, HowSold }
		public enum Rels { Lot = 1 }
		public static class FixedFields
		{
			public static int Onhand => 0;
		}
	}

	public static class LotFields
	{
		public enum Fields { Number = 1, FlagString, LocationDesc, UnitCost }
		public enum Rels { Inventory = 1 }
		public static class FixedFields
		{
			public static int OnHand => 0;
			public static int UnitOfMeasure => 8;
			/// <summary>Day the lot came in, as days from 1 January 1900.</summary>
			public static int Received => 10;
			/// <summary>On-hand quantity, scaled by 10000.</summary>
			public static long GetOnHand(ManagedMMD record) => record.GetFixedField64(OnHand);
			public static ushort GetUnitOfMeasure(ManagedMMD record) => record.GetFixedField16(UnitOfMeasure);
		}
	}

	public static class SalesOrderFields
	{
		public enum Fields { OrderNumber = 1, OrderDate, ShipVia, OrderedBy, ShipDate, Comments, Zipcode, Finalized, Voided, OriginalQuantity, UnitOfMeasure, Packaging, Description, UnitPrice, RawSize, Treat, Program, LotQuantity, CustomKey, CustomValue }
		public enum Rels { Name = 1, ShipTo, Inventory, EndUser, Lot }
	}

	public static class PurchaseInvoiceFields
	{
		public enum Fields { Number = 1, Vendor, InvoiceDate, Total }
	}

	public static class ImageFields
	{
		public enum Fields { Name = 1, Description = 3, Format = 4, Data = 0x14 }
		public static class FixedFields
		{
			public static int Width => 0;
			public static int Depth => 4;
			public static int Size => 8;
		}
	}

	/// <summary>Lists shown to web users, such as packagings or treatments.</summary>
	public static class ListFields
	{
		public enum Fields { Name = 1, Values = 4 }
	}
}
