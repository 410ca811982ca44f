/*
 * Stand-in for the host program's global services: the work areas (ManagedPWS), the file and
 * index lookups, preferences and users (Defusr), document counters, and name and DMA helpers.
 * They work on the stand-in's record store (RecordStore.cs).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belrelor.Records.FieldIndices;

namespace Belrelor
{
	[Flags]
	public enum PwsControl14Flags
	{
		None = 0,
		fPwsVersionStamp = 0x1
	}

	/// <summary>A host work area: the database it works in and its use count.</summary>
	public class ManagedPWS
	{
		private static readonly Dictionary<IntPtr, ManagedPWS> all = new Dictionary<IntPtr, ManagedPWS>();
		private static long nextHandle = 0x100;

		public ushort dbapl;
		public IntPtr Native;
		public int InUse;
		public PwsControl14Flags Control14;
		public int WebPopupMsgID;

		public ManagedPWS(ushort dbapl)
		{
			this.dbapl = dbapl;
			Native = new IntPtr(nextHandle += 8);
			all[Native] = this;
		}

		public static ManagedPWS Current { get; private set; }

		public static ManagedPWS Create(ManagedPWS parent) => new ManagedPWS(parent?.dbapl ?? 1);
		public static void SetCurent(ManagedPWS pws) => Current = pws;
		public static void Destroy(ManagedPWS pws, object options) => all.Remove(pws.Native);
		internal static ManagedPWS Of(IntPtr native) => all.TryGetValue(native, out var p) ? p : null;
	}

	public static class PwsViews
	{
		public class PwsWebServiceView
		{
			private readonly ManagedPWS pws;
			public PwsWebServiceView(IntPtr pwsNative) { pws = ManagedPWS.Of(pwsNative); }
			public int WebPopupMsgID => pws?.WebPopupMsgID ?? 0;
		}
	}

	public class ModsPrivs
	{
		public ushort Apl { get; set; }
		public int MainModules { get; set; }
		public int SecondaryModules { get; set; }
		public int[] Privs { get; set; } = new int[0];
	}

	public static class RecordFiles
	{
		public const short Name = 1, Ar = 2, Inventory = 3, Lot = 4, SalesOrder = 5, PurchaseInvoice = 6, Image = 7, List = 8;

		/// <summary>Creates the stand-in's files with the layouts of Belrelor.Records.FieldIndices.</summary>
		public static void Define()
		{
			Add(Name, "NAME", typeof(NameFields.Fields), typeof(NameFields.Rels), ("Customer", "AR"));
			Add(Ar, "AR", typeof(AccountsReceivableFields.Fields), typeof(AccountsReceivableFields.Rels), ("Name", "NAME"), ("ShipTo", "NAME"), ("EndUser", "NAME"));
			Add(Inventory, "INVENTORY", typeof(InventoryFields.Fields), typeof(InventoryFields.Rels), ("Lot", "LOT"));
			Add(Lot, "LOT", typeof(LotFields.Fields), typeof(LotFields.Rels), ("Inventory", "INVENTORY"));
			Add(SalesOrder, "SO", typeof(SalesOrderFields.Fields), typeof(SalesOrderFields.Rels), ("Name", "NAME"), ("ShipTo", "NAME"), ("Inventory", "INVENTORY"), ("EndUser", "NAME"), ("Lot", "LOT"));
			Add(PurchaseInvoice, "PI", typeof(PurchaseInvoiceFields.Fields), null);
			Add(Image, "IMAGE", typeof(ImageFields.Fields), null);
			Add(List, "LIST", typeof(ListFields.Fields), null);

			RecordStore.Files[Name].Fixed["Flag"] = (NameFields.FixedFields.Flag, 2, 2);
			RecordStore.Files[Inventory].Fixed["Onhand"] = (InventoryFields.FixedFields.Onhand, 4, 8);
			RecordStore.Files[Lot].Fixed["OnHand"] = (LotFields.FixedFields.OnHand, 4, 8);
			RecordStore.Files[Lot].Fixed["UnitOfMeasure"] = (LotFields.FixedFields.UnitOfMeasure, 2, 2);
			RecordStore.Files[Lot].Fixed["Received"] = (LotFields.FixedFields.Received, 0xA, 2);

			RecordStore.Files[Name].Indexes[1] = ("IdNumber", new[] { (int)NameFields.Fields.IdNumber }, false);
			RecordStore.Files[Ar].Indexes[1] = ("UserName", new[] { (int)AccountsReceivableFields.Fields.UserName }, false);
			RecordStore.Files[Inventory].Indexes[1] = ("Number", new[] { (int)InventoryFields.Fields.Number }, false);
			RecordStore.Files[Inventory].Indexes[9] = ("Specie", new[] { (int)InventoryFields.Fields.Specie, (int)InventoryFields.Fields.Variety }, true);
			RecordStore.Files[Lot].Indexes[1] = ("Number", new[] { (int)LotFields.Fields.Number }, false);
			RecordStore.Files[SalesOrder].Indexes[1] = ("OrderNumber", new[] { (int)SalesOrderFields.Fields.OrderNumber }, false);
			RecordStore.Files[PurchaseInvoice].Indexes[1] = ("Number", new[] { (int)PurchaseInvoiceFields.Fields.Number }, false);
		}

		private static void Add(short id, string name, Type fields, Type rels, params (string Rel, string Target)[] targets)
		{
			var file = new FileDef { Id = id, Name = name };
			foreach (var f in Enum.GetValues(fields))
				file.Fields[f.ToString()] = (int)f;
			if (rels != null)
				foreach (var r in Enum.GetValues(rels))
					file.Rels[r.ToString()] = ((int)r, targets.First(t => t.Rel == r.ToString()).Target);
			RecordStore.Files[id] = file;
		}
	}

	public static class ManagedGlobalDatabases
	{
		public static int NameFile(int db) => RecordFiles.Name;
		public static int ArFile(int db) => RecordFiles.Ar;
		public static int ImageFile(int db) => RecordFiles.Image;
		public static ManagedIndex NameIx1(int db) => Ix(db, RecordFiles.Name, 1);
		public static ManagedIndex ArIx1(int db) => Ix(db, RecordFiles.Ar, 1);
		public static ManagedIndex InventoryIx1(int db) => Ix(db, RecordFiles.Inventory, 1);
		public static ManagedIndex InventoryIx9(int db) => Ix(db, RecordFiles.Inventory, 9);
		public static ManagedIndex SoIx1(int db) => Ix(db, RecordFiles.SalesOrder, 1);
		public static ManagedIndex PiIx1(int db) => Ix(db, RecordFiles.PurchaseInvoice, 1);
		private static ManagedIndex Ix(int db, short file, ushort num) => new ManagedIndex { Native = Index.OpenIndex((ushort)db, (ushort)file, num) };
	}

	public static class ManagedGlobal
	{
		public static int StationIdP { get; set; } = 1;
	}

	/// <summary>Per-screen document counters.</summary>
	public static class ModScrn
	{
		private static readonly Dictionary<string, string> counters = new Dictionary<string, string>();

		public static string GetModscreenCounter(int db, string module, string screen, int which, int station, string defaultValue)
			=> counters.TryGetValue(module + "/" + screen, out var v) && v.Length > 0 ? v : defaultValue;

		public static void PutModscreenCounter(int db, string module, string screen, int which, int station, string value)
			=> counters[module + "/" + screen] = value;
	}

	public static class Acstuf
	{
		/// <summary>The next document number: the trailing number goes up by one, keeping its width ("C0099" gives "C0100").</summary>
		public static string IncDoc(string doc)
		{
			int end = doc.Length, start = end;
			while (start > 0 && char.IsDigit(doc[start - 1])) start--;
			if (start == end)
				return doc + "1";
			var number = (long.Parse(doc.Substring(start)) + 1).ToString().PadLeft(end - start, '0');
			return doc.Substring(0, start) + number;
		}

		public static bool DatabaseIsSeedCompany() => Defusr.GetPref(IntPtr.Zero, 0, "SEED COMPANY") == "true";
	}

	public static class Helpers
	{
		public static int Strlen(byte[] bytes)
		{
			int i = Array.IndexOf(bytes, (byte)0);
			return i < 0 ? bytes.Length : i;
		}
	}

	public static class DmaManagement
	{
		public static ulong GetNameDMA(ManagedPWS pws, string id) => Find(RecordFiles.Name, id);
		public static ulong GetOrderDMA(ManagedPWS pws, string id) => Find(RecordFiles.SalesOrder, id);
		public static ulong GetInventoryItemDMA(ManagedPWS pws, string id) => Find(RecordFiles.Inventory, id);
		public static ulong GetPurchaseInvoiceDMA(ManagedPWS pws, string id) => Find(RecordFiles.PurchaseInvoice, id);

		/// <summary>The customer (AR) record of a name, through the name's Customer relation.</summary>
		public static ulong GetARDMA(ManagedPWS pws, ulong nameDMA)
			=> RecordStore.Get(nameDMA)?.Rels.GetValueOrDefault((int)NameFields.Rels.Customer)?.FirstOrDefault() ?? 0;

		/// <summary>Exact lookup on index 1 of a file.</summary>
		internal static ulong Find(short file, string id)
		{
			if (string.IsNullOrEmpty(id))
				return 0;
			var key = id.ToUpperInvariant();
			return RecordStore.IndexEntries(file, 1).FirstOrDefault(e => e.Key == key).Dma;
		}
	}

	public static class Names
	{
		/// <summary>Alphabetic sort name: the last word first, upper case ("John Smith" gives "SMITH JOHN").</summary>
		public static string MaleAlphaName(string name)
		{
			var words = (name ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length < 2)
				return (name ?? "").ToUpperInvariant();
			return (words.Last() + " " + string.Join(" ", words.Take(words.Length - 1))).ToUpperInvariant();
		}

		/// <summary>
		/// Files a new end user or ship-to name from fields 1-8 (name, id, address 1 and 2, city,
		/// state, zip, phone) and links it to the customer; the new id is written to field 1.
		/// </summary>
		public static void AddEndUserShipTo(IntPtr insert, bool shipTo, ref ulong newAddr, ulong customerAR)
		{
			var w = ManagedMMD.FromNative(insert);
			var ar = RecordStore.Get(customerAR);
			if (ar == null || w.GetFieldString(1, 0).Length == 0)
				return;
			var id = ModScrn.GetModscreenCounter(1, "name", "id", 0, ManagedGlobal.StationIdP, "N1000");
			while (DmaManagement.Find(RecordFiles.Name, id) != 0)
				id = Acstuf.IncDoc(id);
			ModScrn.PutModscreenCounter(1, "name", "id", 0, ManagedGlobal.StationIdP, Acstuf.IncDoc(id));

			var name = ManagedMMD.MakeMMD(1, RecordFiles.Name);
			name.PutField(NameFields.Fields.IdNumber, 0, id);
			name.PutField(NameFields.Fields.Name, 1, w.GetFieldString(1, 0));
			name.PutField(NameFields.Fields.AlphaName, 1, MaleAlphaName(w.GetFieldString(1, 0)));
			name.PutField(NameFields.Fields.Address, 1, w.GetFieldString(3, 0));
			name.PutField(NameFields.Fields.Address, 2, w.GetFieldString(4, 0));
			name.PutField(NameFields.Fields.City, 0, w.GetFieldString(5, 0));
			name.PutField(NameFields.Fields.State, 0, w.GetFieldString(6, 0));
			name.PutField(NameFields.Fields.Zip, 0, w.GetFieldString(7, 0));
			name.PutField(NameFields.Fields.Telephone, 1, w.GetFieldString(8, 0));
			newAddr = ManagedMMD.SaveMMD(1, name.Native);
			ManagedMMD.FreeMMD(name.Native);

			var arMMD = ManagedMMD.GetMMD(1, customerAR);
			arMMD.AddRelation((int)(shipTo ? AccountsReceivableFields.Rels.ShipTo : AccountsReceivableFields.Rels.EndUser), 0, newAddr);
			ManagedMMD.SaveMMD(1, arMMD.Native);
			ManagedMMD.FreeMMD(arMMD.Native);
			w.PutField(1, 0, id);
		}

		/// <summary>
		/// Finds end users and ship-tos whose name starts with field 1 and whose city, state and
		/// zip match fields 2-4 where given. Results replace the query: ids, names, first
		/// address lines, cities, states and zips in fields 1-6.
		/// </summary>
		public static void LookupEnduserShipto(IntPtr query)
		{
			var q = ManagedMMD.FromNative(query);
			var want = new[] { q.GetFieldString(1, 1), q.GetFieldString(2, 1), q.GetFieldString(3, 1), q.GetFieldString(4, 1) };
			var linked = RecordStore.RecordsOf(RecordFiles.Ar)
				.SelectMany(ar => ar.Rels.Where(r => r.Key == (int)AccountsReceivableFields.Rels.ShipTo || r.Key == (int)AccountsReceivableFields.Rels.EndUser).SelectMany(r => r.Value))
				.ToHashSet();
			for (int f = 1; f <= 6; f++)
				q.PutField(f, 0, "");
			int n = 0;
			foreach (var dma in linked.OrderBy(d => d))
			{
				var name = ManagedMMD.GetMMD(1, dma);
				var have = new[] { name.GetFieldString(NameFields.Fields.Name, 1), name.GetFieldString(NameFields.Fields.City, 0), name.GetFieldString(NameFields.Fields.State, 0), name.GetFieldString(NameFields.Fields.Zip, 0) };
				bool match = have[0].StartsWith(want[0] ?? "", StringComparison.OrdinalIgnoreCase)
					&& Enumerable.Range(1, 3).All(i => string.IsNullOrEmpty(want[i]) || string.Equals(want[i], have[i], StringComparison.OrdinalIgnoreCase));
				if (match)
				{
					n++;
					q.PutField(1, n, name.GetFieldString(NameFields.Fields.IdNumber, 0));
					q.PutField(2, n, have[0]);
					q.PutField(3, n, name.GetFieldString(NameFields.Fields.Address, 1));
					q.PutField(4, n, have[1]);
					q.PutField(5, n, have[2]);
					q.PutField(6, n, have[3]);
				}
				ManagedMMD.FreeMMD(name.Native);
			}
		}
	}
}

/// <summary>Host preferences and users, as the start sets them from its settings.</summary>
public static class Defusr
{
	private static readonly Dictionary<string, string> prefs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
	private static readonly Dictionary<string, (string Password, Belrelor.ModsPrivs Privs)> users = new Dictionary<string, (string, Belrelor.ModsPrivs)>(StringComparer.InvariantCultureIgnoreCase);

	public static void SetPref(string name, string value) => prefs[name] = value ?? "";
	public static void AddUser(string name, string password, Belrelor.ModsPrivs privs) => users[name] = (password, privs);

	/// <summary>A preference's value, or an empty string when it is not set.</summary>
	public static string GetPref(IntPtr pws, int which, string name) => prefs.TryGetValue(name, out var v) ? v : "";

	public static bool GetPriv(string userName, string password, out Belrelor.ModsPrivs privs)
	{
		if (userName != null && users.TryGetValue(userName, out var user) && user.Password == password)
		{
			privs = user.Privs;
			return true;
		}
		privs = null;
		return false;
	}
}

namespace Belrelor
{
	public static class Db
	{
		/// <summary>The database of the current work area.</summary>
		public static ushort GetThreadDbCur() => ManagedPWS.Current?.dbapl ?? 1;
	}
}
