/*
 * Covers the name service: filing a new ship-to for a customer, searching names, and linking or
 * unlinking a name as end user or ship-to. Results are read back through the salesOrders end-user
 * and ship-to lists for the customer. The link tests change seeded links, N0901 with C1002 and
 * N0903 with C1001. Each of them checks the state it expects before and after.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WebServices.Tests
{
	public class NameTests
	{
		/// <summary>
		/// Ids of every end user linked to the customer, in the order listed.
		/// </summary>
		private static string[] EndUserIds(string customer)
			=> Web.Ok("salesOrders", "select_endUserList", new JObject { ["customerID"] = customer }).Select(n => (string)n["Id"]).ToArray();

		/// <summary>
		/// Returns the whole response, so callers can read the status or a warning message, or pass
		/// it to Web.Error.
		/// </summary>
		private static JObject Link(string method, string name, string customer, string type)
			=> Web.Call("name", method, new JObject { ["NameID"] = name, ["CustomerID"] = customer, ["Type"] = type });

		[Fact]
		public void InsertNameFilesAShipToOfTheCustomer()
		{
			var name = new JObject { ["Id"] = "new", ["Name"] = "Birch Depot", ["Address1"] = "5 Rail Rd", ["City"] = "Salina", ["State"] = "KS", ["Zip"] = "67401", ["Phone"] = "555-0444" };
			// insert_name answers the new name's id, which the ship-to list must then contain.
			string id = (string)Web.Ok("name", "insert_name", new JObject { ["CustomerID"] = "C1002", ["Type"] = "shipTo", ["Name"] = name });
			var shipTo = Web.Ok("salesOrders", "select_shipToList", new JObject { ["customerID"] = "C1002" }).Single(n => (string)n["Id"] == id);
			Assert.Equal("Birch Depot", (string)shipTo["Name"]);
			Assert.Equal("555-0444", (string)shipTo["Phone"]);
			name["Name"] = "";
			Assert.Equal("Could not add name", Web.Error("name", "insert_name", new JObject { ["CustomerID"] = "C1002", ["Type"] = "shipTo", ["Name"] = name }));
			// The name is still empty here, yet the non-customer id N0901 gives its own message,
			// so the customer check comes before the name check.
			Assert.Equal("Customer ID required.", Web.Error("name", "insert_name", new JObject { ["CustomerID"] = "N0901", ["Type"] = "shipTo", ["Name"] = name }));
		}

		[Fact]
		public void CheckNameFindsLinkedNamesByNameAndPlace()
		{
			// The search matches on both name and state: the same name in KS finds nothing. The
			// query name carries a placeholder Id.
			var found = Web.Ok("name", "check_name", new JObject { ["Name"] = new JObject { ["Id"] = "q", ["Name"] = "Dale", ["State"] = "IA" } });
			Assert.Equal("N0902", (string)Assert.Single(found)["Id"]);
			Assert.Empty(Web.Ok("name", "check_name", new JObject { ["Name"] = new JObject { ["Id"] = "q", ["Name"] = "Dale", ["State"] = "KS" } }));
			// Without an Id, the query name is refused.
			Assert.Equal("Bad Request", Web.Error("name", "check_name", new JObject { ["Name"] = new JObject { ["Name"] = "Dale" } }));
		}

		[Fact]
		public void AssociateNameLinksAnEndUserOnce()
		{
			// N0901 must start out unlinked from C1002.
			Assert.DoesNotContain("N0901", EndUserIds("C1002"));
			Assert.Equal("success", (string)Link("associate_name", "N0901", "C1002", "endUser")["status"]);
			Assert.Contains("N0901", EndUserIds("C1002"));
			// A second link is not an error; it answers a warning message.
			Assert.Equal("warning: Already has end user.", (string)Link("associate_name", "N0901", "C1002", "endUser")["message"]);
			Assert.Equal("Could not find name C7777", Web.Error(Link("associate_name", "N0901", "C7777", "endUser")));
			// An unknown customer and an unknown name give the same form of message, naming
			// whichever id was not found.
			Assert.Equal("Could not find name N7777", Web.Error(Link("associate_name", "N7777", "C1002", "endUser")));
		}

		[Fact]
		public void DisassociateNameUnlinksAShipTo()
		{
			Assert.Equal("success", (string)Link("associate_name", "N0903", "C1001", "shipTo")["status"]);
			Assert.Equal("success", (string)Link("disassociate_name", "N0903", "C1001", "shipTo")["status"]);
			var shipTos = Web.Ok("salesOrders", "select_shipToList", new JObject { ["customerID"] = "C1001" });
			Assert.DoesNotContain("N0903", shipTos.Select(n => (string)n["Id"]));
			// Unlinking again answers a warning, not an error.
			Assert.Equal("warning: Does not have name associated.", (string)Link("disassociate_name", "N0903", "C1001", "shipTo")["message"]);
			// An empty customer id is refused.
			Assert.Equal("Bad request.", Web.Error(Link("disassociate_name", "N0903", "", "shipTo")));
		}
	}
}
