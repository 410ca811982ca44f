/*
 * Validity checks and line-item diffs for sales orders. Each GetDiff walks a submitted order's
 * line items and a stored order's line items together. A diff is built only when the line counts
 * differ; equal counts give an empty diff.
 */
using Newtonsoft.Json.Linq;
using Pilot.Shared.Models;

namespace WebServices.Models
{
	internal static class LineItemExtensions
	{
		/// <summary>
		/// Null-safe: a null line or a null InventoryItem counts as invalid.
		/// </summary>
		public static bool IsValid(this LineItem self)
		{
			return !string.IsNullOrEmpty(self?.InventoryItem?.Id);
		}
	}

	internal class PurchaseInvoice
	{
		public string Id { get; set; }
	}

	internal static class SalesOrdersExtensions
	{
		public static bool IsValid(this SalesOrder self)
		{
			return !string.IsNullOrEmpty(self.OrderId);
		}

		/// <summary>
		/// Example: submitted A,B against stored A,BOX,B with equal prices gives Same, then AddBOX
		/// (ds-- holds B back), then Same when B meets B. A line whose InventoryItem is null on
		/// either side adds no entry. Differing ids where neither is BOX also add no entry. The
		/// walk stops at the end of the shorter list.
		/// </summary>
		public static JArray GetDiff(this SalesOrder self, SalesOrder fullOrder)
		{
			int selfCount = self.LineItems.Count;
			int theirCount = fullOrder.LineItems.Count;
			var diffArray = new JArray();
			if (selfCount != theirCount)
			{
				for (int ds = 0, sd = 0; ds < selfCount && sd < theirCount; ds++, sd++)
				{
					var lineItem = self.LineItems[ds];
					var lineItem2 = fullOrder.LineItems[sd];
					if (lineItem.InventoryItem != null && lineItem2.InventoryItem != null)
					{
						var item = lineItem.InventoryItem;
						var item2 = lineItem2.InventoryItem;
						if (item.Id != item2.Id)
						{
							if (item2.Id == "BOX")
							{
								JObject newLine = new JObject();
								newLine.Add("type", "AddBOX");
								newLine.Add("box", JObject.FromObject(lineItem2));
								diffArray.Add(newLine);
								ds--;
							}
							else if (item.Id == "BOX")
							{
								JObject line = new JObject();
								line.Add("type", "RemoveBOX");
								diffArray.Add(line);
								sd--;
							}
						}
						else if (lineItem.UnitPrice != lineItem2.UnitPrice)
						{
							JObject newLine = new JObject();
							newLine.Add("type", "PriceChange");
							// newPrice carries the stored order's price, formatted as a string.
							newLine.Add("newPrice", lineItem2.UnitPrice.ToString());
							diffArray.Add(newLine);
						}
						else
						{
							JObject sameLine = new JObject();
							sameLine.Add("type", "Same");
							diffArray.Add(sameLine);
						}
					}
				}
			}
			return diffArray;
		}

		/// <summary>
		/// Every id mismatch is reported as AddBOX with the stored line, and prices are not
		/// compared. The result wraps the entries together with the stored order's orderID.
		/// </summary>
		public static JObject GetDiff(this NewSalesOrder self, SalesOrder fullOrder)
		{
			JObject return_object = new JObject();
			return_object.Add("orderID", fullOrder.OrderId);
			int selfCount = self.LineItems.Count;
			int theirCount = fullOrder.LineItems.Count;
			var diffArray = new JArray();
			if (selfCount != theirCount)
			{
				for (int ds = 0, sd = 0; ds < selfCount && sd < theirCount; ds++, sd++)
				{
					var lineItem = self.LineItems[ds];
					var lineItem2 = fullOrder.LineItems[sd];
					if (lineItem.InventoryItem != null && lineItem2.InventoryItem != null)
					{
						var item = lineItem.InventoryItem;
						var item2 = lineItem2.InventoryItem;
						if (item.Id != item2.Id)
						{
							JObject newLine = new JObject();
							newLine.Add("type", "AddBOX");
							newLine.Add("box", JObject.FromObject(lineItem2));
							diffArray.Add(newLine);
							ds--;
							continue;
						}

						JObject sameLine = new JObject();
						sameLine.Add("type", "Same");
						diffArray.Add(sameLine);
					}
				}
			}
			return_object.Add("lineItems", diffArray);
			return return_object;
		}

		public static bool IsValid(this NewSalesOrder self)
		{
			return !string.IsNullOrEmpty(self.CustomerID);
		}
	}
}
