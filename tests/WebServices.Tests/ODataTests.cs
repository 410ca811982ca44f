using System.IO;
using System.Linq;
using Microsoft.CodeAnalysis.CSharp;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WebServices.Tests
{
	public class ODataTests
	{
		private static string[] Numbers(string query)
			=> Web.Ok("odata", "get", query)["value"].Select(v => (string)v["Number"]).ToArray();

		[Fact]
		public void GetMetaDataDescribesTheFilesAsEntitySets()
		{
			string metadata = (string)Web.Ok("odata", "GetMetaData", null);
			Assert.Contains("<EntitySet Name=\"INVENTORYs\" EntityType=\"Pilot.NS.INVENTORY\">", metadata);
			Assert.Contains("<EnumType Name=\"UnitOfMeasure\">", metadata);
			Assert.Contains("Name=\"Lot\"", metadata);
		}

		[Fact]
		public void GetAnswersTheSelectedFieldsOfMatchingRecords()
		{
			var lots = Web.Ok("odata", "get", "LOTs?$filter=OnHand gt 3000&$select=Number,OnHand")["value"];
			Assert.Equal(new[] { "L-0001", "L-0003" }, lots.Select(l => (string)l["Number"]).ToArray());
			Assert.Equal(5000.0, (double)lots[0]["OnHand"]);
			Assert.Null(lots[0]["LocationDesc"]);
			var item = Web.Ok("odata", "get", "INVENTORYs('SOY-202')");
			Assert.Equal("BLUE 202", (string)item["Variety"]);
		}

		[Fact]
		public void RecordsAndGroupRowsWriteOnlyTheFieldsOfTheirTypes()
		{
			var names = Web.Ok("odata", "get", "NAMEs?$top=2")["value"];
			Assert.Equal("Ames", (string)names[0]["City"]);
			Assert.Null(names[0]["Telephone"]);
			Assert.Null(Web.Ok("odata", "get", "ARs")["value"][0]["Password"]);
			var phone = Web.Ok("odata", "get", "NAMEs('C1001')?$select=IdNumber&$expand=Phones")["Phones"][0];
			Assert.Equal("555-0101", (string)phone["Telephone"]);
			Assert.Null(phone["Flag"]);
			var line = Web.Ok("odata", "get", "SOs?$select=OrderNumber&$expand=LineItems($select=OriginalQuantity;$expand=Inventory($select=Number))")["value"][0]["LineItems"][0];
			Assert.Equal("CORN-101", (string)line["Inventory"]["Number"]);
		}

		[Fact]
		public void FiltersCombineComparisonsAndDates()
		{
			Assert.Equal(new[] { "L-0002", "L-0003" }, Numbers("LOTs?$filter=Received ge 2026-11-01 and Received lt 2026-12-10&$select=Number"));
			Assert.Equal(new[] { "L-0001", "L-0002", "L-0004" }, Numbers("LOTs?$filter=Received eq 2026-10-05 or OnHand le 2000&$select=Number"));
			Assert.Equal(new[] { "L-0004" }, Numbers("LOTs?$filter=Received ne 2026-10-05 and OnHand lt 5000 and OnHand ge 1000.5&$select=Number"));
			Assert.Empty(Numbers("LOTs?$filter=UnitOfMeasure has Pilot.NS.UnitOfMeasure'LB'&$select=Number"));
		}

		[Fact]
		public void SearchTopAndSkipNarrowTheSet()
		{
			Assert.Equal(new[] { "SOY-202" }, Numbers("INVENTORYs?$search=soy&$select=Number"));
			Assert.Equal(new[] { "L-0002", "L-0003" }, Numbers("LOTs?$skip=1&$top=2&$select=Number"));
			Assert.Equal(new[] { "L-0003" }, Numbers("LOTs?$filter=OnHand gt 3000&$skip=1&$select=Number"));
		}

		[Fact]
		public void InvalidQueriesAnswerTheParsersError()
		{
			Assert.Equal("Could not find a property named 'Bogus' on type 'Pilot.NS.INVENTORY'.", Web.Error("odata", "get", "INVENTORYs?$filter=Bogus eq 1"));
			Assert.Equal("Resource not found for the segment 'STOCK'.", Web.Error("odata", "get", "STOCK"));
			Assert.Equal("error", (string)Web.Call("odata", "get", "INVENTORYs?$filter=Specie eq 'CORN'")["status"]);
		}

		[Fact]
		public void ExportWritesTheFieldIndexClassesAsCSharp()
		{
			string path = Path.Combine(Path.GetTempPath(), "FieldIndices.Generated.cs");
			ExampleHost.ExportIndexes(Web.EntityTypes, path);
			string code = File.ReadAllText(path);
			Assert.Empty(CSharpSyntaxTree.ParseText(code).GetDiagnostics());
			Assert.Contains("public class InventoryFields", code);
			Assert.Contains("public static int HowSold => 8;", code);
		}
	}
}
