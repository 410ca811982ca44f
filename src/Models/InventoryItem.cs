/*
 * An inventory item with ItemId, Specie, Variety, UnitPrice and the PriceUOM that the price is
 * quoted in.
 */
namespace WebServices.Models
{
	internal class InventoryItem
	{
		public string ItemId { get; set; }

		public string Specie { get; set; }

		public string Variety { get; set; }

		public double UnitPrice { get; set; }

		public string PriceUOM { get; set; }
	}
}
