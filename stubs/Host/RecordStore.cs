/*
 * Stand-in for the host program's record store (Belrelor.ManagedMMD and the global database
 * lookups). Records live in memory: each has numbered elastic fields made of subfields, numbered
 * relations to records of other files, and a small block of fixed fields. A ManagedMMD is a
 * working copy reached through a handle; SaveMMD writes it back under its DMA. Index lookups are
 * computed from the stored records on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belrelor
{
	/// <summary>A file of the store: its id, its name and its field layout.</summary>
	public class FileDef
	{
		public short Id { get; set; }
		public string Name { get; set; }
		/// <summary>Elastic fields by name, relations by name to (index, target file name), fixed fields by name.</summary>
		public Dictionary<string, int> Fields { get; } = new Dictionary<string, int>();
		public Dictionary<string, (int Index, string Target)> Rels { get; } = new Dictionary<string, (int, string)>();
		public Dictionary<string, (int Offset, int Type, int Size)> Fixed { get; } = new Dictionary<string, (int, int, int)>();
		/// <summary>Index number to the fields it keys on; a keyword index keys on every word.</summary>
		public Dictionary<ushort, (string Name, int[] Fields, bool Words)> Indexes { get; } = new Dictionary<ushort, (string, int[], bool)>();
	}

	public class StoredRecord
	{
		public const int FixedBase = 64;
		public ushort Db;
		public short FileId;
		public ulong Dma;
		public Dictionary<int, List<string>> Fields = new Dictionary<int, List<string>>();
		public Dictionary<int, List<ulong>> Rels = new Dictionary<int, List<ulong>>();
		public byte[] Fixed = new byte[FixedBase + 256];

		public StoredRecord Copy()
		{
			return new StoredRecord
			{
				Db = Db, FileId = FileId, Dma = Dma,
				Fields = Fields.ToDictionary(f => f.Key, f => new List<string>(f.Value)),
				Rels = Rels.ToDictionary(r => r.Key, r => new List<ulong>(r.Value)),
				Fixed = (byte[])Fixed.Clone()
			};
		}
	}

	public static class RecordStore
	{
		public static readonly Dictionary<short, FileDef> Files = new Dictionary<short, FileDef>();
		/// <summary>Saved records by DMA, kept in the order they were first saved.</summary>
		public static readonly SortedDictionary<ulong, StoredRecord> Records = new SortedDictionary<ulong, StoredRecord>();
		private static ulong nextDma = 100;

		public static FileDef File(string name) => Files.Values.First(f => f.Name == name);

		public static IEnumerable<StoredRecord> RecordsOf(short fileId) => Records.Values.Where(r => r.FileId == fileId);

		public static StoredRecord Get(ulong dma) => Records.TryGetValue(dma, out var r) ? r : null;

		public static ulong Save(StoredRecord record)
		{
			if (record.Dma == 0 || !Records.ContainsKey(record.Dma))
			{
				if (record.Dma == 0)
					record.Dma = nextDma++;
			}
			Records[record.Dma] = record.Copy();
			return record.Dma;
		}

		/// <summary>Sorted (key, DMA) entries of one index of a file.</summary>
		public static List<(string Key, ulong Dma)> IndexEntries(short fileId, ushort indexNum)
		{
			var def = Files[fileId].Indexes[indexNum];
			var entries = new List<(string, ulong)>();
			foreach (var record in RecordsOf(fileId))
			{
				foreach (var field in def.Fields)
				{
					if (!record.Fields.TryGetValue(field, out var subs))
						continue;
					foreach (var sub in subs)
					{
						var keys = def.Words ? sub.Split(new[] { ' ', ',', '-' }, StringSplitOptions.RemoveEmptyEntries) : new[] { sub };
						foreach (var key in keys.Where(k => k.Length > 0))
							entries.Add((key.ToUpperInvariant(), record.Dma));
					}
				}
			}
			return entries.OrderBy(e => e.Item1, StringComparer.Ordinal).ThenBy(e => e.Item2).ToList();
		}
	}

	/// <summary>
	/// A working copy of a record reached through its handle, Native. The default value has no
	/// handle; reading through it gives empty values and writing does nothing.
	/// </summary>
	public struct ManagedMMD
	{
		private static readonly Dictionary<IntPtr, StoredRecord> open = new Dictionary<IntPtr, StoredRecord>();
		private static long nextHandle = 0x1000;

		public IntPtr Native;

		private ManagedMMD(StoredRecord record)
		{
			Native = new IntPtr(nextHandle += 16);
			open[Native] = record;
		}

		/// <summary>The record behind a handle, or a throw-away empty one for an unknown handle.</summary>
		public static StoredRecord Of(IntPtr native) => open.TryGetValue(native, out var r) ? r : new StoredRecord();
		public static ManagedMMD FromNative(IntPtr native) => new ManagedMMD { Native = native };
		private StoredRecord R => Of(Native);

		public static ManagedMMD MakeMMD() => new ManagedMMD(new StoredRecord());
		public static ManagedMMD MakeMMD(int db, int fileId) => new ManagedMMD(new StoredRecord { Db = (ushort)db, FileId = (short)fileId });

		public static ManagedMMD GetMMD(ushort db, ulong dma)
		{
			var stored = RecordStore.Get(dma);
			return stored == null ? default : new ManagedMMD(stored.Copy());
		}

		public static void FreeMMD(IntPtr native) => open.Remove(native);

		public static ulong SaveMMD(int db, IntPtr native)
		{
			if (!open.TryGetValue(native, out var record))
				return 0;
			record.Db = (ushort)db;
			return RecordStore.Save(record);
		}

		/// <summary>Saves like SaveMMD; the record stays open for the caller to free.</summary>
		public static ulong SaveMMDAndDump(int db, IntPtr native) => SaveMMD(db, native);

		public ulong DMA => R.Dma;
		public short FileId => R.FileId;

		private List<string> Subs(int field, bool create)
		{
			if (!R.Fields.TryGetValue(field, out var subs))
			{
				subs = new List<string>();
				if (create && Native != IntPtr.Zero)
					R.Fields[field] = subs;
			}
			return subs;
		}

		/// <summary>Subfield 0 is the whole field, its subfields joined by 0xFF; subfield n is the nth.</summary>
		public void PutField(int field, int subfield, string value)
		{
			var subs = Subs(field, true);
			value = value ?? "";
			if (subfield <= 0)
			{
				subs.Clear();
				if (value.Length > 0)
					subs.AddRange(value.Split('\xff'));
				return;
			}
			while (subs.Count < subfield)
				subs.Add("");
			subs[subfield - 1] = value;
		}

		public void PutField(Enum field, int subfield, string value) => PutField(Convert.ToInt32(field), subfield, value);

		public string GetFieldString(int field, int subfield)
		{
			var subs = Subs(field, false);
			if (subfield <= 0)
				return string.Join("\xff", subs);
			return subfield <= subs.Count ? subs[subfield - 1] : "";
		}

		public string GetFieldString(Enum field, int subfield) => GetFieldString(Convert.ToInt32(field), subfield);

		public double GetFieldDouble(int field, int subfield)
			=> double.TryParse(GetFieldString(field, subfield), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : 0;

		public int GetField32(int field, int subfield) => (int)GetFieldDouble(field, subfield);

		public string[] GetSubfieldArray(int field) => Subs(field, false).ToArray();
		public string[] GetSubfieldArray(Enum field) => GetSubfieldArray(Convert.ToInt32(field));

		public int SubfieldCount(int field) => Subs(field, false).Count;
		public int SubfieldCount(Enum field) => SubfieldCount(Convert.ToInt32(field));

		/// <summary>Multiline text: the subfields joined by new lines.</summary>
		public string GetAllSubfieldsString(int field) => string.Join("\n", Subs(field, false));

		private List<ulong> RelList(int rel, bool create)
		{
			if (!R.Rels.TryGetValue(rel, out var list))
			{
				list = new List<ulong>();
				if (create && Native != IntPtr.Zero)
					R.Rels[rel] = list;
			}
			return list;
		}

		/// <summary>Relation positions count from 1; position 0 means the first.</summary>
		public ulong GetRelation(int rel, int position)
		{
			var list = RelList(rel, false);
			position = Math.Max(position, 1);
			return position <= list.Count ? list[position - 1] : 0;
		}

		public ulong GetRelation(Enum rel, int position) => GetRelation(Convert.ToInt32(rel), position);

		public int RelationCount(int rel) => RelList(rel, false).Count;

		public void PutRelation(int rel, int position, ulong dma)
		{
			var list = RelList(rel, true);
			position = Math.Max(position, 1);
			while (list.Count < position)
				list.Add(0);
			list[position - 1] = dma;
		}

		public void PutRelation(int rel, ulong dma) => PutRelation(rel, 0, dma);
		public void PutRelation(Enum rel, int position, ulong dma) => PutRelation(Convert.ToInt32(rel), position, dma);

		/// <summary>Inserts at a position from 1; position 0 or past the end appends.</summary>
		public void AddRelation(int rel, int position, ulong dma)
		{
			var list = RelList(rel, true);
			if (position <= 0 || position > list.Count)
				list.Add(dma);
			else
				list.Insert(position - 1, dma);
		}

		public void DeleteRelation(int rel, int position)
		{
			var list = RelList(rel, true);
			if (position >= 1 && position <= list.Count)
				list.RemoveAt(position - 1);
		}

		private Span<byte> FixedAt(int offset, int size) => R.Fixed.AsSpan(StoredRecord.FixedBase + offset, size);

		public byte GetFixedField8(int offset) => FixedAt(offset, 1)[0];
		public ushort GetFixedField16(int offset) => BitConverter.ToUInt16(FixedAt(offset, 2));
		public int GetFixedField32(int offset) => BitConverter.ToInt32(FixedAt(offset, 4));
		public long GetFixedField64(int offset) => BitConverter.ToInt64(FixedAt(offset, 8));
		public float GetFixedFieldSingle(int offset) => BitConverter.ToSingle(FixedAt(offset, 4));
		public double GetFixedFieldDouble(int offset) => BitConverter.ToDouble(FixedAt(offset, 8));
		public string GetFixedString(int offset, int size)
		{
			var bytes = FixedAt(offset, size).ToArray();
			int end = Array.IndexOf(bytes, (byte)0);
			return System.Text.Encoding.ASCII.GetString(bytes, 0, end < 0 ? bytes.Length : end);
		}

		public void PutFixedField8(int offset, byte value) => FixedAt(offset, 1)[0] = value;
		public void PutFixedField16(int offset, ushort value) => BitConverter.TryWriteBytes(FixedAt(offset, 2), value);
		public void PutFixedField32(int offset, int value) => BitConverter.TryWriteBytes(FixedAt(offset, 4), value);
		public void PutFixedField64(int offset, long value) => BitConverter.TryWriteBytes(FixedAt(offset, 8), value);
		public void PutFixedFieldSingle(int offset, float value) => BitConverter.TryWriteBytes(FixedAt(offset, 4), value);
		public void PutFixedFieldDouble(int offset, double value) => BitConverter.TryWriteBytes(FixedAt(offset, 8), value);
	}

	/// <summary>One link of a file's record chain: the record and the next one of the same file.</summary>
	public struct MasterListElement
	{
		public ulong ML_rcdDMA;
		public ulong ML_fwdDMA;

		/// <summary>A record's DMA is also the address of its own element in the chain.</summary>
		public static MasterListElement GetMLE(ushort db, ulong address)
		{
			var record = RecordStore.Get(address);
			if (record == null)
				return default;
			var next = RecordStore.RecordsOf(record.FileId).FirstOrDefault(r => r.Dma > address);
			return new MasterListElement { ML_rcdDMA = record.Dma, ML_fwdDMA = next?.Dma ?? 0 };
		}

		/// <summary>The head of a file's chain, as the host hands it on in FileEntry.MasterLinkDMA.</summary>
		public static ulong First(short fileId) => RecordStore.RecordsOf(fileId).FirstOrDefault()?.Dma ?? 0;
	}

	/// <summary>An open index: its file, its number, and the entry its last lookup stopped at.</summary>
	public class IndexCursor
	{
		public short FileId;
		public ushort IndexNum;
		public string Key;
		public ulong Dma;
	}

	public struct ManagedIndex
	{
		public IntPtr Native;
	}

	public static class Index
	{
		internal static readonly Dictionary<IntPtr, IndexCursor> Open = new Dictionary<IntPtr, IndexCursor>();

		public static IntPtr OpenIndex(ushort db, ushort fileId, ushort indexNum)
		{
			if (!RecordStore.Files.TryGetValue((short)fileId, out var file) || !file.Indexes.ContainsKey(indexNum))
				return IntPtr.Zero;
			var handle = new IntPtr(0x7000 + fileId * 0x100 + indexNum);
			if (!Open.ContainsKey(handle))
				Open[handle] = new IndexCursor { FileId = (short)fileId, IndexNum = indexNum };
			return handle;
		}

		/// <summary>
		/// Mode 0 finds the key exactly, mode 1 the first entry at or after it, and mode 2 steps
		/// from the entry the last lookup found, whatever the key holds (step 0 starts at the key). The found key is
		/// written back, at most 30 characters and a zero.
		/// </summary>
		public static unsafe ulong Lookup(IntPtr handle, byte* key, short step, int mode)
		{
			if (!Open.TryGetValue(handle, out var cursor))
				return 0;
			int len = 0;
			while (key[len] != 0) len++;
			var wanted = System.Text.Encoding.ASCII.GetString(key, len).ToUpperInvariant();
			var entries = RecordStore.IndexEntries(cursor.FileId, cursor.IndexNum);

			int at;
			if (mode == 0)
				at = entries.FindIndex(e => e.Key == wanted);
			else
			{
				at = entries.FindIndex(e => string.CompareOrdinal(e.Key, wanted) >= 0);
				if (mode == 2 && step != 0 && cursor.Key != null)
				{
					at = entries.FindIndex(e => e.Key == cursor.Key && e.Dma == cursor.Dma);
					at = at < 0 ? -1 : at + step;
				}
			}
			if (at < 0 || at >= entries.Count)
			{
				if (mode != 0)
					key[0] = 0;
				cursor.Key = null;
				return 0;
			}
			var found = entries[at];
			cursor.Key = found.Key.Length > 30 ? found.Key.Substring(0, 30) : found.Key;
			cursor.Dma = found.Dma;
			for (int i = 0; i < cursor.Key.Length; i++)
				key[i] = (byte)cursor.Key[i];
			key[cursor.Key.Length] = 0;
			return found.Dma;
		}
	}
}
