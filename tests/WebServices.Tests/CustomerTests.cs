/*
 * Exercises the customer service through the shared Web helper: insert, get, login and update.
 * Each test checks its results by reading stored records back, either through customer get or the
 * odata service. The tests rely on seeded data: customer C1001 with account user name ACME, and a
 * host user named clerk. The insert and update tests create their own customers under e-mail
 * addresses of their own.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WebServices.Tests
{
	public class CustomerTests
	{
		/// <summary>
		/// Returns a fresh JObject on each call, so a test can change Id, Phones or Address without
		/// affecting any other request.
		/// </summary>
		private static JObject NewCustomer(string email, string name) => JObject.Parse(@"{
			""Names"": [""" + name + @"""], ""Email"": """ + email + @""",
			""Phones"": [{ ""Label"": ""Cell"", ""Country"": ""1"", ""Telephone"": ""555-0303"", ""Extension"": """" }],
			""Address"": { ""Streets"": [""3 Oak Ave""], ""City"": ""Fargo"", ""State"": ""ND"", ""Zip"": ""58102"", ""Country"": ""US"" } }");

		[Fact]
		public void InsertFilesANameAndAccountUnderTheNextCustomerId()
		{
			// Web.Call keeps the whole response, so both the message and the data part, which
			// holds the new id, can be checked.
			var inserted = Web.Call("customer", "insert", NewCustomer("cal@insert.example", "Cal Newman"));
			string id = (string)inserted["data"];
			Assert.Equal("Id is " + id, (string)inserted["message"]);
			Assert.StartsWith("C", id);
			var stored = Web.Ok("customer", "get", id);
			Assert.Equal("Cal Newman", (string)stored["Names"][0]);
			Assert.Equal("Fargo", (string)stored["Address"]["City"]);
			Assert.False((bool)stored["IsDealer"]);
			// The account is matched on UserName, which insert fills from the Email field; Single
			// fails unless exactly one such account was filed.
			var account = Web.Ok("odata", "get", "ARs?$select=UserName,OpenedDate")["value"].Single(a => (string)a["UserName"] == "cal@insert.example");
			// OpenedDate is stored as eight-digit yyyyMMdd text and is compared here with today's
			// local date.
			Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), (string)account["OpenedDate"]);
		}

		[Fact]
		public void InsertRefusesAUserNameThatHasAnAccount()
		{
			// The e-mail collides with the seeded account's user name, so the customer is refused.
			Assert.Equal("You are already a customer. Please log in.", Web.Error("customer", "post", NewCustomer("ACME", "Someone Else")));
		}

		[Fact]
		public void GetAnswersTheStoredNameOfACustomer()
		{
			var acme = Web.Ok("customer", "get", "C1001");
			Assert.Equal(new[] { "Acme Farms", "Jo Acme" }, acme["Names"].ToObject<string[]>());
			Assert.Equal("555-0101", (string)acme["Phones"][0]["Telephone"]);
			Assert.True((bool)acme["IsDealer"]);
		}

		[Fact]
		public void GetRefusesAnEmptyOrUnknownName()
		{
			// An empty name and an unknown id give different messages.
			Assert.Equal("No name given", Web.Error("customer", "get", ""));
			Assert.Equal("Name 'C9999' could not be found.", Web.Error("customer", "get", "C9999"));
		}

		[Fact]
		public void LoginChecksCustomerAccountsThenHostUsers()
		{
			// An account login answers the customer's id and the Dealer role; a host user login
			// answers the User role and its Mods value instead.
			var dealer = Web.Ok("customer", "login", new JObject { ["UserName"] = "acme", ["password"] = "acme-pw" });
			Assert.Equal("C1001", (string)dealer["Id"]);
			Assert.Equal("Dealer", (string)dealer["Role"]);
			var user = Web.Ok("customer", "login", new JObject { ["UserName"] = "clerk", ["password"] = "clerk-pass" });
			Assert.Equal("User", (string)user["Role"]);
			Assert.Equal(3, (int)user["Mods"]);
			Assert.Equal("Login Failure.", Web.Error("customer", "login", new JObject { ["UserName"] = "acme", ["password"] = "wrong" }));
			// A missing UserName is reported before any password check.
			Assert.Equal("No username given", Web.Error("customer", "login", new JObject { ["password"] = "acme-pw" }));
		}

		[Fact]
		public void UpdateReplacesTheNamesPhonesAndAddress()
		{
			// Web.Ok answers only the data part, here the new id, unlike Web.Call above.
			string id = (string)Web.Ok("customer", "insert", NewCustomer("dora@update.example", "Dora Old"));
			var change = NewCustomer("dora@update.example", "Dora New");
			change["Id"] = id;
			change["Address"]["Streets"] = new JArray("8 Elm St", "Unit 2");
			// An empty Phones array must clear the stored phones rather than leave them as they
			// were.
			change["Phones"] = new JArray();
			Web.Ok("customer", "update", change);
			var stored = Web.Ok("customer", "get", id);
			Assert.Equal("Dora New", (string)stored["Names"][0]);
			Assert.Equal(new[] { "8 Elm St", "Unit 2" }, stored["Address"]["Streets"].ToObject<string[]>());
			Assert.Empty(stored["Phones"]);
			// A body holding only an Id is refused, so update needs the whole customer.
			Assert.Equal("Bad Request", Web.Error("customer", "update", new JObject { ["Id"] = id }));
			change["Id"] = "C9999";
			Assert.Equal("Could not find account with id C9999", Web.Error("customer", "update", change));
		}
	}
}
