/*
 * Example host program: does the host's part for the WebServices library on the stand-in in
 * stubs/. It defines the record files, sets the preferences and users from settings.json, seeds
 * the records from data.json, calls WebResponder.Initialize with the files' entity types, and then
 * prints what ReceiveRequest answers for each request line (from a file argument or stdin).
 * "--export-indexes PATH" writes the field-index C# file for the same entity types instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belrelor;
using Newtonsoft.Json.Linq;
using WebServices;
using WebServices.Models.OData;
using WebServices.Services;

public static class ExampleHost
{
	/// <summary>Sets up the stand-in from the settings and data files, initializes the library and returns its entity types.</summary>
	public static Dictionary<string, List<FileEntry>> Start(string settingsPath, string dataPath)
	{
		RecordFiles.Define();
		var settings = JObject.Parse(File.ReadAllText(settingsPath));
		foreach (var pref in (JObject)settings["preferences"])
			Defusr.SetPref(pref.Key, (string)pref.Value);
		foreach (var user in settings["users"])
			Defusr.AddUser((string)user["name"], (string)user["password"], new ModsPrivs
			{
				Apl = (ushort)user["apl"],
				MainModules = (int)user["mainModules"],
				SecondaryModules = (int)user["secondaryModules"],
				Privs = user["privs"].ToObject<int[]>()
			});
		Seed(JObject.Parse(File.ReadAllText(dataPath)));
		NativeShims.Install(typeof(WebResponder).Assembly);
		var entityTypes = EntityTypes();
		WebResponder.Initialize(entityTypes);
		return entityTypes;
	}

	/// <summary>Saves the data file's records, then their relations by reference, then the document counters.</summary>
	private static void Seed(JObject data)
	{
		var dmas = new Dictionary<string, ulong>();
		var records = data["records"].ToList();
		foreach (var record in records)
		{
			var file = RecordStore.File((string)record["file"]);
			var mmd = ManagedMMD.MakeMMD(1, file.Id);
			foreach (var field in (JObject)record["fields"] ?? new JObject())
			{
				var values = field.Value is JArray array ? array.Select(v => (string)v) : new[] { (string)field.Value };
				int sub = 0;
				foreach (var value in values)
					mmd.PutField(file.Fields[field.Key], ++sub, value);
			}
			foreach (var fixedField in (JObject)record["fixed"] ?? new JObject())
			{
				var (offset, _, size) = file.Fixed[fixedField.Key];
				long value = (long)fixedField.Value;
				if (size == 8)
					mmd.PutFixedField64(offset, value);
				else if (size == 4)
					mmd.PutFixedField32(offset, (int)value);
				else if (size == 2)
					mmd.PutFixedField16(offset, (ushort)value);
				else
					mmd.PutFixedField8(offset, (byte)value);
			}
			dmas[(string)record["ref"]] = ManagedMMD.SaveMMD(1, mmd.Native);
			ManagedMMD.FreeMMD(mmd.Native);
		}
		foreach (var record in records.Where(r => r["rels"] != null))
		{
			var file = RecordStore.File((string)record["file"]);
			var mmd = ManagedMMD.GetMMD(1, dmas[(string)record["ref"]]);
			foreach (var rel in (JObject)record["rels"])
				foreach (var target in rel.Value)
					mmd.AddRelation(file.Rels[rel.Key].Index, 0, dmas[(string)target]);
			ManagedMMD.SaveMMD(1, mmd.Native);
			ManagedMMD.FreeMMD(mmd.Native);
		}
		foreach (var counter in (JObject)data["counters"] ?? new JObject())
		{
			var parts = counter.Key.Split('/');
			ModScrn.PutModscreenCounter(1, parts[0], parts[1], 0, ManagedGlobal.StationIdP, (string)counter.Value);
		}
	}

	/// <summary>The entity types of the stand-in's files, as the host hands them to Initialize.</summary>
	private static Dictionary<string, List<FileEntry>> EntityTypes()
	{
		var entityTypes = new Dictionary<string, List<FileEntry>>();
		foreach (var file in RecordStore.Files.Values)
		{
			var stored = RecordStore.RecordsOf(file.Id).ToList();
			var entry = new FileEntry { Id = file.Id, Name = file.Name, MasterLinkDMA = MasterListElement.First(file.Id) };
			foreach (var (name, (offset, type, size)) in file.Fixed)
				entry.FixedProperties[name] = new FixedFieldDef { Index = offset, Offset = offset, FieldType = type, FieldSize = size, FieldName = name };
			foreach (var (name, index) in file.Fields)
				entry.ElasticProperties[name] = new ElasticFieldDef
				{
					Index = index,
					FieldName = name,
					IsCollection = stored.Any(r => r.Fields.TryGetValue(index, out var subs) && subs.Count > 1) ? ElasticCollectionType.Collection : ElasticCollectionType.None
				};
			foreach (var (name, (index, target)) in file.Rels)
				entry.RelationProperties[name] = new RelationDef { Index = index, RelationName = name, DADNameOfRelation = target };
			foreach (var (num, (name, fields, _)) in file.Indexes)
				entry.IndexDefs[name] = new IndexDef { FieldName = name, IndexNum = num, IndexElements = fields.Select(f => new IndexElement { Field = f }).ToList() };
			entityTypes[file.Name] = new List<FileEntry> { entry };
		}
		return entityTypes;
	}

	/// <summary>Writes the field-index C# file for the entity types, one file entry a record file.</summary>
	public static void ExportIndexes(Dictionary<string, List<FileEntry>> entityTypes, string path)
		=> RecordIndexExport.Export(entityTypes.ToDictionary(e => e.Key, e => e.Value[0]), path);

	public static void Main(string[] args)
	{
		var dir = AppContext.BaseDirectory;
		var entityTypes = Start(Path.Combine(dir, "settings.json"), Path.Combine(dir, "data.json"));
		if (args.Length == 2 && args[0] == "--export-indexes")
		{
			ExportIndexes(entityTypes, args[1]);
			return;
		}
		var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		for (string line; (line = input.ReadLine()) != null; )
			if (line.Trim().Length > 0)
				Console.WriteLine(WebResponder.ReceiveRequest(new ManagedPWS(1), line));
	}
}
