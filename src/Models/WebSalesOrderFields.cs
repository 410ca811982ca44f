/*
 * Gives each named web sales-order field a number from 1 to 30, with no gaps and no repeats.
 */
namespace WebServices.Models
{
	/// <summary>
	/// The numbers are static readonly rather than const, so they are read at run time and cannot
	/// appear in switch case labels or attribute arguments. They are fixed once the type is
	/// initialized.
	/// </summary>
	internal static class WebSalesOrderFields
	{
		public static readonly int SO_number = 1;
		public static readonly int SO_order_date = 2;
		public static readonly int SO_customer = 3;
		public static readonly int SO_ship_to = 4;
		public static readonly int SO_ship_via = 5;
		public static readonly int SO_ordered_by = 6;
		public static readonly int SO_ship_date = 7;
		public static readonly int SO_comments = 8;
		public static readonly int SO_zipcode = 9;
		public static readonly int SO_finalized = 10;
		public static readonly int SO_voided = 11;
		public static readonly int SO_enduser = 12;
		public static readonly int SO_qty_ordered = 13;
		public static readonly int SO_uom = 14;
		public static readonly int SO_inventory = 15;
		public static readonly int SO_howpak = 16;
		public static readonly int SO_description = 17;
		public static readonly int SO_unit_price = 18;
		public static readonly int SO_corn_size = 19;
		public static readonly int SO_treatment = 20;
		public static readonly int SO_species = 21;
		public static readonly int SO_variety = 22;
		/// <summary>
		/// The _list fields (23, 24, 26, 27) have numbers of their own, apart from the similarly
		/// named single fields (16, 20, 28, 19).
		/// </summary>
		public static readonly int SO_howpak_list = 23;
		public static readonly int SO_treatment_list = 24;
		public static readonly int SO_total_dollars = 25;
		public static readonly int SO_program_list = 26;
		public static readonly int SO_cornsize_list = 27;
		public static readonly int SO_program = 28;
		public static readonly int SO_customDataKey = 29;
		public static readonly int SO_customDataValue = 30;
	}
}
