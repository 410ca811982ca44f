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
		/// (selfIndex-- holds B back), then Same when B meets B. A line whose InventoryItem is null
		/// on either side adds no entry. Differing ids where neither is BOX also add no entry. The
		/// walk stops at the end of the shorter list.
		/// </summary>
		public static JArray GetDiff(this SalesOrder self, SalesOrder fullOrder)
		{
			int selfCount = self.LineItems.Count;
			int theirCount = fullOrder.LineItems.Count;
			var diffArray = new JArray();
			if (selfCount != theirCount)
			{
				for (int selfIndex = 0, theirIndex = 0; selfIndex < selfCount && theirIndex < theirCount; selfIndex++, theirIndex++)
				{
					var lineItem = self.LineItems[selfIndex];
					var theirLineItem = fullOrder.LineItems[theirIndex];
					if (lineItem.InventoryItem != null && theirLineItem.InventoryItem != null)
					{
						var item = lineItem.InventoryItem;
						var theirItem = theirLineItem.InventoryItem;
						if (item.Id != theirItem.Id)
						{
							if (theirItem.Id == "BOX")
							{
								JObject newLine = new JObject();
								newLine.Add("type", "AddBOX");
								newLine.Add("box", JObject.FromObject(theirLineItem));
								diffArray.Add(newLine);
								selfIndex--;
							}
							else if (item.Id == "BOX")
							{
								JObject line = new JObject();
								line.Add("type", "RemoveBOX");
								diffArray.Add(line);
								theirIndex--;
							}
						}
						else if (lineItem.UnitPrice != theirLineItem.UnitPrice)
						{
							JObject newLine = new JObject();
							newLine.Add("type", "PriceChange");
							// newPrice carries the stored order's price, formatted as a string.
							newLine.Add("newPrice", theirLineItem.UnitPrice.ToString());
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
				for (int selfIndex = 0, theirIndex = 0; selfIndex < selfCount && theirIndex < theirCount; selfIndex++, theirIndex++)
				{
					var lineItem = self.LineItems[selfIndex];
					var theirLineItem = fullOrder.LineItems[theirIndex];
					if (lineItem.InventoryItem != null && theirLineItem.InventoryItem != null)
					{
						var item = lineItem.InventoryItem;
						var theirItem = theirLineItem.InventoryItem;
						if (item.Id != theirItem.Id)
						{
							JObject newLine = new JObject();
							newLine.Add("type", "AddBOX");
							newLine.Add("box", JObject.FromObject(theirLineItem));
							diffArray.Add(newLine);
							selfIndex--;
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
