/*
 * Tests the odata service and the model beneath it. Queries go through Web as OData URL text and
 * are checked for metadata, selection, expansion, filters, search and paging against seeded LOT,
 * INVENTORY, NAME, AR and SO records. Other tests work with the model directly: FixedFieldDef
 * values written into a native record, and an ODataBuilder chain over a hand-made FileEntry.
 * Internal types are found by name through reflection, including two export routines whose C#
 * output is parsed or compiled with Roslyn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Belrelor;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.OData.Edm;
using Newtonsoft.Json.Linq;
using WebServices.Models.OData;
using Xunit;

namespace WebServices.Tests
{
	public class ODataTests
	{
		/// <summary>
		/// Collects Number from each record of the answer's value array, in answer order.
		/// </summary>
		private static string[] Numbers(string query)
			=> Web.Ok("odata", "get", query)["value"].Select(v => (string)v["Number"]).ToArray();

		[Fact]
		public void GetMetaDataDescribesTheFilesAsEntitySets()
		{
			string metadata = (string)Web.Ok("odata", "GetMetaData", null);
			// Entity sets take the file name plus s, and types sit in the Pilot.NS namespace.
			Assert.Contains("<EntitySet Name=\"INVENTORYs\" EntityType=\"Pilot.NS.INVENTORY\">", metadata);
			Assert.Contains("<EnumType Name=\"UnitOfMeasure\">", metadata);
			Assert.Contains("Name=\"Lot\"", metadata);
		}

		[Fact]
		public void GetAnswersTheSelectedFieldsOfMatchingRecords()
		{
			// Of the four seeded lots, L-0001 and L-0003 hold more than 3000.
			var lots = Web.Ok("odata", "get", "LOTs?$filter=OnHand gt 3000&$select=Number,OnHand")["value"];
			Assert.Equal(new[] { "L-0001", "L-0003" }, lots.Select(l => (string)l["Number"]).ToArray());
			Assert.Equal(5000.0, (double)lots[0]["OnHand"]);
			// A field left out of $select is absent altogether; a JSON null would come back as a
			// JValue and fail Assert.Null.
			Assert.Null(lots[0]["LocationDesc"]);
			// A key in parentheses answers the record itself, with no value array around it.
			var item = Web.Ok("odata", "get", "INVENTORYs('SOY-202')");
			Assert.Equal("BLUE 202", (string)item["Variety"]);
		}

		[Fact]
		public void RecordsAndGroupRowsWriteOnlyTheFieldsOfTheirTypes()
		{
			var names = Web.Ok("odata", "get", "NAMEs?$top=2")["value"];
			Assert.Equal("Ames", (string)names[0]["City"]);
			// NAME rows leave out Telephone and AR rows leave out Password, even without a
			// $select.
			Assert.Null(names[0]["Telephone"]);
			Assert.Null(Web.Ok("odata", "get", "ARs")["value"][0]["Password"]);
			var phone = Web.Ok("odata", "get", "NAMEs('C1001')?$select=IdNumber&$expand=Phones")["Phones"][0];
			Assert.Equal("555-0101", (string)phone["Telephone"]);
			// The expanded phone row writes only the fields of its own group type.
			Assert.Null(phone["Flag"]);
			// A nested $expand carries its own options, separated by a semicolon.
			var line = Web.Ok("odata", "get", "SOs?$select=OrderNumber&$expand=LineItems($select=OriginalQuantity;$expand=Inventory($select=Number))")["value"][0]["LineItems"][0];
			Assert.Equal("CORN-101", (string)line["Inventory"]["Number"]);
		}

		[Fact]
		public void FiltersCombineComparisonsAndDates()
		{
			// Dates are compared as ISO literals, and both bounds must hold.
			Assert.Equal(new[] { "L-0002", "L-0003" }, Numbers("LOTs?$filter=Received ge 2026-11-01 and Received lt 2026-12-10&$select=Number"));
			Assert.Equal(new[] { "L-0001", "L-0002", "L-0004" }, Numbers("LOTs?$filter=Received eq 2026-10-05 or OnHand le 2000&$select=Number"));
			// A decimal literal can be compared with a numeric field.
			Assert.Equal(new[] { "L-0004" }, Numbers("LOTs?$filter=Received ne 2026-10-05 and OnHand lt 5000 and OnHand ge 1000.5&$select=Number"));
			// has tests an enum value written with its full type name; all four lots are in LB.
			Assert.Equal(new[] { "L-0001", "L-0002", "L-0003", "L-0004" }, Numbers("LOTs?$filter=UnitOfMeasure has Pilot.NS.UnitOfMeasure'LB'&$select=Number"));
		}

		[Fact]
		public void SearchTopAndSkipNarrowTheSet()
		{
			Assert.Equal(new[] { "SOY-202" }, Numbers("INVENTORYs?$search=soy&$select=Number"));
			// Skip comes before top: the second and third of the four lots.
			Assert.Equal(new[] { "L-0002", "L-0003" }, Numbers("LOTs?$skip=1&$top=2&$select=Number"));
			// Skip applies after the filter, dropping L-0001 from the two matches.
			Assert.Equal(new[] { "L-0003" }, Numbers("LOTs?$filter=OnHand gt 3000&$skip=1&$select=Number"));
		}

		[Fact]
		public void InvalidQueriesAnswerTheParsersError()
		{
			// Parser messages reach the caller unchanged.
			Assert.Equal("Could not find a property named 'Bogus' on type 'Pilot.NS.INVENTORY'.", Web.Error("odata", "get", "INVENTORYs?$filter=Bogus eq 1"));
			Assert.Equal("Resource not found for the segment 'STOCK'.", Web.Error("odata", "get", "STOCK"));
			Assert.Equal("error", (string)Web.Call("odata", "get", "INVENTORYs?$filter=Specie eq 'CORN'")["status"]);
		}

		[Fact]
		public void FixedFieldsStoreTheValuesWrittenFromJson()
		{
			var record = ManagedMMD.MakeMMD();
			// A hand-made field at offset 0, six bytes wide; the four-letter text fits and reads
			// back unchanged.
			var text = new FixedFieldDef { Offset = 0, FieldType = 8, FieldSize = 6 };
			text.SetValue(record, new JValue("BARN"));
			Assert.Equal("BARN", text.GetValue(record));
			// The model's own definitions: LOT Received takes ISO date text and reads back a Date,
			// and INVENTORY Onhand takes an integer and reads back a double.
			var received = Web.EntityTypes["LOT"][0].FixedProperties["Received"];
			received.SetValue(record, new JValue("2026-12-01"));
			Assert.Equal(new Date(2026, 12, 1), received.GetValue(record));
			var onhand = Web.EntityTypes["INVENTORY"][0].FixedProperties["Onhand"];
			onhand.SetValue(record, new JValue(12L));
			Assert.Equal(12.0, onhand.GetValue(record));
			// Releases the native memory behind the record made by MakeMMD.
			ManagedMMD.FreeMMD(record.Native);
		}

		[Fact]
		public void DatesConvertBackToText()
		{
			// ConvertBack is reached by name through reflection; it is static, hence the null
			// target.
			var convertBack = typeof(WebResponder).Assembly.GetType("WebServices.Services.OData.EdmExtensions").GetMethod("ConvertBack");
			Assert.Equal("2026-12-01", convertBack.Invoke(null, new object[] { EdmPrimitiveTypeKind.Date, new Date(2026, 12, 1) }));
		}

		[Fact]
		public void ModelLeavesOutUnmappedFieldsAndSkippedRelations()
		{
			// One table with two fields and two relations, one whose name has non-ASCII letters
			// and one with an empty name; only Qty may reach the model.
			var table = new FileEntry { Name = "X" };
			table.FixedProperties["Qty"] = new FixedFieldDef { FieldName = "Qty", FieldType = 3 };
			table.FixedProperties["Odd"] = new FixedFieldDef { FieldName = "Odd", FieldType = 11 };
			table.RelationProperties["Größe"] = new RelationDef { RelationName = "Größe", DADNameOfRelation = "X" };
			table.RelationProperties[""] = new RelationDef { DADNameOfRelation = "X" };
			// Each builder step returns the builder, so the steps chain and GetModel ends the
			// chain.
			var model = new ODataBuilder(new Dictionary<string, FileEntry>()).BuildCommonTypes().BuildDefaultContainer()
				.BuildEntities(new Dictionary<string, List<FileEntry>> { ["X"] = new List<FileEntry> { table } }).BuildEntityRelations().GetModel();
			Assert.Equal(new[] { "Qty" }, ((IEdmStructuredType)model.FindDeclaredType("Pilot.NS.X")).Properties().Select(p => p.Name).ToArray());
		}

		[Fact]
		public void ServiceFailsWhenItsModelCannotBeBuilt()
		{
			var service = typeof(WebResponder).Assembly.GetType("WebServices.Services.ODataService");
			var noEntries = new Dictionary<string, List<FileEntry>> { ["LOT"] = new List<FileEntry>() };
			// With an empty entry list for LOT the constructor throws, and Activator wraps that
			// exception in TargetInvocationException.
			Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(service, noEntries));
		}

		[Fact]
		public void OverridesExportWritesCSharpThatCompiles()
		{
			string path = Path.Combine(Path.GetTempPath(), "ODataBuilder.Overrides.Generated.cs");
			// Export gets the first FileEntry of each entity type and the path to write to.
			typeof(WebResponder).Assembly.GetType("WebServices.Services.CollectionOverrideExport").GetMethod("Export")
				.Invoke(null, new object[] { Web.EntityTypes.ToDictionary(e => e.Key, e => e.Value[0]), path });
			string code = File.ReadAllText(path);
			// The output must not contain an override with a null name.
			Assert.Contains("new WebServices.TableOverrideInfo(Pilot.Shared.Models.PrimaryModules.GeneralJournalEntry)", code);
			Assert.DoesNotContain("AddPropertyOverride(null", code);
			// Stub declarations for the types and constructor shapes the generated code calls, so
			// the output compiles on its own.
			string host = "namespace WebServices { partial class ODataBuilder { System.Collections.Generic.Dictionary<string, TableOverrideInfo> overrides; }"
				+ " class TableOverrideInfo { public TableOverrideInfo(Pilot.Shared.Models.PrimaryModules module) { } public void AddPropertyOverride(string name, object fieldOverride) { } }"
				+ " class ElasticOverride { public ElasticOverride(ElasticCollectionType isCollection) { } } class RelationOverride { public RelationOverride(bool isCollection) { } } }";
			// References every assembly in the running app's trusted platform list, which holds
			// the assemblies the generated code names.
			var references = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator).Select(p => MetadataReference.CreateFromFile(p));
			var compilation = CSharpCompilation.Create("Overrides", new[] { CSharpSyntaxTree.ParseText(code), CSharpSyntaxTree.ParseText(host) },
				references, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
			// Warnings are ignored; only errors fail the test.
			Assert.Empty(compilation.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error));
		}

		[Fact]
		public void ExportWritesTheFieldIndexClassesAsCSharp()
		{
			string path = Path.Combine(Path.GetTempPath(), "FieldIndices.Generated.cs");
			ExampleHost.ExportIndexes(Web.EntityTypes, path);
			string code = File.ReadAllText(path);
			// This output is only parsed, not compiled.
			Assert.Empty(CSharpSyntaxTree.ParseText(code).GetDiagnostics());
			Assert.Contains("public class InventoryFields", code);
			Assert.Contains("public static int HowSold => 8;", code);
		}
	}
}
