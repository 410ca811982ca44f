/*
 * Tests the salesOrders service against seeded customer C1001, its finalized order SO0900, end
 * user N0902 and ship-to N0901. Helpers build order JSON and create a fresh one-line corn order,
 * so tests that finalize, void or change an order work on an order of their own. Results are
 * checked by reading orders back with select_salesOrder or the order list. The tests also cover
 * customer checks, lot quantity reports, and the list and user data lookups.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WebServices.Tests
{
	public class SalesOrderTests
	{
		/// <summary>
		/// The unit, packaging and end user are passed as given; the default end user is the seeded
		/// N0902.
		/// </summary>
		private static JObject Line(string item, int quantity, string uom = "L", string endUser = "N0902")
			=> new JObject { ["EndUser"] = new JObject { ["Id"] = endUser }, ["InventoryItem"] = new JObject { ["Id"] = item }, ["QuantityOrdered"] = quantity, ["UnitOfMeasure"] = uom, ["Packaging"] = "50#" };

		/// <summary>
		/// The order carries its own CustomerID beside the request's customerID; callers pass the
		/// same value to both.
		/// </summary>
		private static JObject Order(string customer, params JObject[] lines)
			=> new JObject { ["CustomerID"] = customer, ["OrderDate"] = "12/20/26", ["ShipToID"] = "N0901", ["ShipVia"] = "UPS", ["OrderedBy"] = "Jo", ["LineItems"] = new JArray(lines) };

		/// <summary>Creates an order for Acme with one line of corn and returns its id.</summary>
		private static string Create(int quantity = 10)
			=> (string)Web.Ok("salesOrders", "create_salesOrder", new JObject { ["customerID"] = "C1001", ["order"] = Order("C1001", Line("CORN-101", quantity)) })["orderID"];

		private static JToken Select(string order, string customer = "C1001")
			=> Web.Ok("salesOrders", "select_salesOrder", new JObject { ["customerID"] = customer, ["orderID"] = order });

		/// <summary>
		/// Request body naming a customer and an order, the shape most order functions take.
		/// </summary>
		private static JObject Ids(string order, string customer = "C1001") => new JObject { ["customerID"] = customer, ["orderID"] = order };

		[Fact]
		public void ListsAnswerTheCustomersEndUsersShipTosAndOrders()
		{
			Assert.Contains("Dale Grower", Web.Ok("salesOrders", "select_endUserList", new JObject { ["customerID"] = "C1001" }).Select(n => (string)n["Name"]));
			Assert.Equal("9 North Rd", (string)Web.Ok("salesOrders", "select_shipToList", new JObject { ["customerID"] = "C1001" })[0]["Address1"]);
			var seeded = Web.Ok("salesOrders", "select_salesOrderList", new JObject { ["customerID"] = "C1001" }).First(o => (string)o["OrderId"] == "SO0900");
			Assert.True((bool)seeded["Finalized"]);
			Assert.Equal("Customer Required", Web.Error("salesOrders", "select_endUserList", new JObject()));
		}

		[Fact]
		public void SelectSalesOrderReadsTheStoredOrderForItsCustomerOnly()
		{
			var order = Select("SO0900");
			// Status comes as an integer and is cast to SalesOrderStatuses to compare by name.
			Assert.Equal("Finalized", ((Pilot.Shared.Models.SalesOrderStatuses)(int)order["Status"]).ToString());
			Assert.Equal("GOLD 101", (string)order["LineItems"][0]["InventoryItem"]["Variety"]);
			Assert.Equal(100, (int)order["LineItems"][0]["QuantityOrdered"]);
			// Another customer asking for C1001's order is refused.
			Assert.Equal("User is not authorized to view order.", Web.Error("salesOrders", "select_salesOrder", Ids("SO0900", "C1002")));
			Assert.Equal("Order SO9999 does not exist.", Web.Error("salesOrders", "select_salesOrder", Ids("SO9999")));
			Assert.Equal("Order ID required.", Web.Error("salesOrders", "select_salesOrder", Ids("")));
		}

		[Fact]
		public void CreateSalesOrderStoresTheOrderAndAnswersAsAsked()
		{
			// sendUpdates Full makes the answer carry the whole order as item; it is given as text
			// here and as a number in the update test.
			var full = Web.Ok("salesOrders", "create_salesOrder", new JObject { ["customerID"] = "C1001", ["sendUpdates"] = "Full", ["order"] = Order("C1001", Line("CORN-101", 4), Line("SOY-202", 2, "B")) });
			Assert.Equal(2, full["item"]["LineItems"].Count());
			// The unit price comes back as the text 125, the corn price that the inventory tests
			// read as 125.0.
			Assert.Equal("125", (string)full["item"]["LineItems"][0]["UnitPrice"]);
			var stored = Select((string)full["item"]["OrderId"]);
			Assert.Equal("UPS", (string)stored["ShipVia"]);
			Assert.Equal("N0901", (string)stored["ShipTo"]["Id"]);
			// An order with no fields is refused, and a missing customer id gives its own message.
			Assert.Equal("Bad request.", Web.Error("salesOrders", "create_salesOrder", new JObject { ["customerID"] = "C1001", ["order"] = new JObject() }));
			Assert.Equal("Customer Required", Web.Error("salesOrders", "create_salesOrder", new JObject { ["order"] = Order("C1001") }));
			var taken = Order("C1001", Line("CORN-101", 1));
			// An order may name its own OrderID; reusing an existing one is refused.
			taken["OrderID"] = "SO0900";
			Assert.Equal("Sales order with id SO0900 already exists", Web.Error("salesOrders", "create_salesOrder", new JObject { ["customerID"] = "C1001", ["order"] = taken }));
		}

		[Fact]
		public void CreateWithLotInfoReportsLinesNoLotCanFill()
		{
			// With setupLotInfo the lines are matched to lots. The 99999 line cannot be filled, so
			// the answer is an error, yet the order is still created and data lists the unfilled
			// line as number 2.
			var response = Web.Call("salesOrders", "create_salesOrder", new JObject { ["customerID"] = "C1001", ["setupLotInfo"] = true, ["order"] = Order("C1001", Line("CORN-101", 2), Line("CORN-101", 99999)) });
			Assert.Equal("Items exceed lot quantity available. Sales order still created.", Web.Error(response));
			var missing = Assert.Single(response["data"]["missingItems"]);
			Assert.Equal(2, (int)missing["LineNumber"]);
			Assert.Equal("CORN-101", (string)missing["InventoryID"]);
		}

		[Fact]
		public void UpdateSalesOrderReplacesTheLines()
		{
			string id = Create();
			// Edits the order as read back, so every field not changed here keeps its stored
			// value.
			var order = (JObject)Select(id);
			order["ShipVia"] = "Truck";
			order["LineItems"] = new JArray(Line("SOY-202", 7, "B"));
			var answer = Web.Ok("salesOrders", "update_salesOrder", new JObject { ["customerID"] = "C1001", ["orderID"] = id, ["sendUpdates"] = 2, ["order"] = order });
			Assert.Equal("SOY-202", (string)answer["item"]["LineItems"].Single()["InventoryItem"]["Id"]);
			Assert.Equal("Truck", (string)Select(id)["ShipVia"]);
			// An empty order gives Bad Order here, unlike the Bad request. answer on create.
			Assert.Equal("Bad Order", Web.Error("salesOrders", "update_salesOrder", new JObject { ["customerID"] = "C1001", ["orderID"] = id, ["order"] = new JObject() }));
		}

		[Fact]
		public void AddLineItemsAppendsToTheOrder()
		{
			string id = Create();
			var added = Ids(id);
			added["items"] = new JArray(Line("SOY-202", 3, "B"));
			Assert.Equal("success", (string)Web.Call("salesOrders", "add_lineItems", added)["status"]);
			Assert.Equal(new[] { "CORN-101", "SOY-202" }, Select(id)["LineItems"].Select(l => (string)l["InventoryItem"]["Id"]).ToArray());
			// A line with neither item nor end user is refused.
			added["items"] = new JArray(new JObject { ["QuantityOrdered"] = 1 });
			Assert.Equal("Bad order.", Web.Error("salesOrders", "add_lineItems", added));
		}

		[Fact]
		public void FinalizeClosesTheOrderForChanges()
		{
			string id = Create();
			var finalize = Ids(id);
			finalize["setupLotInfo"] = true;
			finalize["sendUpdates"] = "Full";
			Assert.Equal("Finalized", ((Pilot.Shared.Models.SalesOrderStatuses)(int)Web.Ok("salesOrders", "finalize_salesOrder", finalize)["item"]["Status"]).ToString());
			// Finalizing the same order a second time fails.
			Assert.Equal("Couldn't finalize sales order.", Web.Error("salesOrders", "finalize_salesOrder", Ids(id)));
			var added = Ids(id);
			added["items"] = new JArray(Line("CORN-101", 1));
			// A finalized order takes no more lines.
			Assert.Equal("Could not add line items.", Web.Error("salesOrders", "add_lineItems", added));
		}

		[Fact]
		public void VoidMarksTheOrderVoided()
		{
			string id = Create();
			Assert.Equal("success", (string)Web.Call("salesOrders", "void_salesOrder", Ids(id))["status"]);
			// A voided order stays in the list with Voided set.
			Assert.True((bool)Web.Ok("salesOrders", "select_salesOrderList", new JObject { ["customerID"] = "C1001" }).Single(o => (string)o["OrderId"] == id)["Voided"]);
			// Voiding another customer's order is refused.
			Assert.Equal("User is not authorized to finalize order.", Web.Error("salesOrders", "void_salesOrder", Ids(id, "C1002")));
		}

		[Fact]
		public void ListContentsAndUserDataAnswerTheStoredLists()
		{
			var lists = Web.Ok("salesOrders", "select_listContents", new JObject());
			Assert.Equal(new[] { "50#", "60#", "Bulk" }, lists["packaging"].ToObject<string[]>());
			var user = Web.Ok("salesOrders", "select_userData", new JObject { ["customerID"] = "C1001" });
			Assert.Equal(new[] { "None", "Fungicide" }, user["common"]["treatment"].ToObject<string[]>());
			Assert.Contains("N0902", user["endUsers"].Select(n => (string)n["Id"]));
			Assert.Contains("SO0900", user["salesOrders"].Select(o => (string)o["OrderId"]));
			// An unknown function name is answered with No function given.
			Assert.Equal("No function given.", Web.Error("salesOrders", "select_everything", new JObject()));
		}
	}
}
