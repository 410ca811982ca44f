/*
 * Tests the inventory service's select and select_quantities functions against seeded items. Corn
 * CORN-101 and soybeans SOY-202 are on the web; WHEAT-303 is not. select searches by keyword or by
 * exact id. select_quantities reports uncommitted lot quantities in selling units and refuses
 * malformed arguments.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WebServices.Tests
{
	public class InventoryTests
	{
		/// <summary>
		/// ById switches the keywords from text search to id lookup.
		/// </summary>
		private static JToken Select(bool byId, params string[] keywords)
			=> Web.Ok("inventory", "select", new JObject { ["Keywords"] = new JArray(keywords), ["ById"] = byId });

		[Fact]
		public void SelectFindsWebItemsByKeywordOrById()
		{
			var corn = Assert.Single(Select(false, "gold"));
			Assert.Equal("CORN-101", (string)corn["ItemId"]);
			Assert.Equal(125.0, (double)corn["UnitPrice"]);
			// The id is given in lower case and still finds SOY-202.
			var soy = Assert.Single(Select(true, "soy-202"));
			Assert.Equal("BLUE 202", (string)soy["Variety"]);
			Assert.Equal("BU", (string)soy["PriceUOM"]);
		}

		[Fact]
		public void SelectLeavesOutItemsNotOnTheWebAndUnknownIds()
		{
			Assert.Empty(Select(false, "wheat"));
			Assert.Empty(Select(true, "WHEAT-303"));
			// An id search needs the whole id; SOY alone matches nothing.
			Assert.Empty(Select(true, "SOY"));
		}

		[Fact]
		public void SelectQuantitiesAnswersUncommittedLotQuantitiesInSellingUnits()
		{
			// Corn: lot L-0001 holds 5000 lb, less 100 lb on order SO0900, sold in 50 lb bags; the
			// held lot L-0002 is left out. Soybeans: 5600 lb in 56 lb bushels.
			var all = Web.Ok("inventory", "select_quantities", new JObject());
			Assert.Equal(new[] { "CORN-101", "SOY-202" }, all.Select(i => (string)i["id"]).ToArray());
			// all[1] is soybeans because the list was just shown to run CORN-101 then SOY-202.
			Assert.Equal(100, (long)all[1]["quantity"]);
			var corn = Assert.Single(Web.Ok("inventory", "select_quantities", new JObject { ["for"] = new JArray("CORN-101") }));
			Assert.Equal(50.0, (double)corn["weight"]);
			// (5000 - 100) / 50 gives at most 98 bags; the range leaves room for further committed
			// amounts.
			Assert.InRange((long)corn["quantity"], 1, 98);
			Assert.Empty(Web.Ok("inventory", "select_quantities", new JObject { ["for"] = new JArray("WHEAT-303") }));
			// A since of 0 still answers both items.
			Assert.Equal(2, Web.Ok("inventory", "select_quantities", new JObject { ["since"] = 0 }).Count());
		}

		[Fact]
		public void SelectQuantitiesRefusesMalformedArguments()
		{
			Assert.Equal("'since' is not a number", Web.Error("inventory", "select_quantities", new JObject { ["since"] = "yesterday" }));
			Assert.Equal("'for' is not an array of ids", Web.Error("inventory", "select_quantities", new JObject { ["for"] = "CORN-101" }));
			// An unknown function name is answered as a bad request.
			Assert.Equal("Bad Request", Web.Error("inventory", "count", new JObject()));
		}
	}
}
