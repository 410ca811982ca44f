/*
 * Stand-in for the work of the host's native DLLs. stubs/native/shim.c is built under each DLL
 * name that src/Native imports and forwards every call to the functions here, which Install
 * registers: the probe log, index lookups, lot quantities and units of measure, and the dealer
 * sales-order calls, all on the stand-in's record store.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Belrelor.Records.FieldIndices;
using SO = Belrelor.Records.FieldIndices.SalesOrderFields;

namespace Belrelor
{
	public static unsafe class NativeShims
	{
		private static readonly string[] libraries = { "tile0.dll", "Record.dll", "_sedinv.dll", "_sedsi.dll", "_sedso.dll" };
		private static bool installed;

		/// <summary>Points the library's DllImports at the shims beside this assembly and registers the managed side.</summary>
		public static void Install(Assembly library)
		{
			if (installed)
				return;
			installed = true;
			var dir = Path.GetDirectoryName(typeof(NativeShims).Assembly.Location);
			var handles = libraries.ToDictionary(l => l, l => NativeLibrary.Load(Path.Combine(dir, l)), StringComparer.OrdinalIgnoreCase);
			NativeLibrary.SetDllImportResolver(library, (name, asm, path) => handles.TryGetValue(name, out var h) ? h : IntPtr.Zero);
			var fns = new IntPtr[]
			{
				(IntPtr)(delegate* unmanaged[Cdecl]<byte*, void>)&Probe,
				(IntPtr)(delegate* unmanaged[Cdecl]<ushort, IntPtr, byte*, short, int, ulong>)&IndexLookup,
				(IntPtr)(delegate* unmanaged[Cdecl]<ushort, ulong, uint, byte*, void>)&Sumin,
				(IntPtr)(delegate* unmanaged[Cdecl]<ulong, IntPtr, double*, void>)&LotCommitted,
				(IntPtr)(delegate* unmanaged[Cdecl]<double*, byte*, double*, ulong, IntPtr, byte*, double>)&FromLotUom,
				(IntPtr)(delegate* unmanaged[Cdecl]<ulong, IntPtr, int>)&AddLots,
				(IntPtr)(delegate* unmanaged[Cdecl]<ulong, int, int>)&Finalize,
				(IntPtr)(delegate* unmanaged[Cdecl]<int, IntPtr, int>)&Dealer,
			};
			foreach (var h in handles.Values)
			{
				var register = (delegate* unmanaged[Cdecl]<int, IntPtr, void>)NativeLibrary.GetExport(h, "shim_register");
				for (int i = 0; i < fns.Length; i++)
					register(i, fns[i]);
			}
		}

		/// <summary>Where probe messages go; standard error unless set.</summary>
		public static TextWriter ProbeLog { get; set; } = Console.Error;

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		private static void Probe(byte* message) => ProbeLog.WriteLine("probe: " + Marshal.PtrToStringAnsi((IntPtr)message));

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		private static ulong IndexLookup(ushort db, IntPtr index, byte* key, short step, int mode) => Index.Lookup(index, key, step, mode);

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		private static void Sumin(ushort db, ulong dma, uint bytes, byte* buffer)
		{
			var record = RecordStore.Get(dma);
			if (record != null)
				Marshal.Copy(record.Fixed, StoredRecord.FixedBase, (IntPtr)buffer, (int)Math.Min(bytes, (uint)(record.Fixed.Length - StoredRecord.FixedBase)));
		}

		#region Lots and units of measure
		/// <summary>Pounds in one unit, by the letters and codes of UnitOfMeasureExtensions; 0 for units with no weight.</summary>
		private static double Pounds(char letter, string howpak)
		{
			switch (letter)
			{
				case 'L': return 1;
				case 'O': return 1 / 16d;
				case 'T': return 2000;
				case 'K': return 2.20462;
				case 'X': return 100;
				case 'B': return 56;
				case 'A':
					var m = Regex.Match(howpak ?? "", @"[0-9]*\.?[0-9]+");
					return m.Success ? double.Parse(m.Value, CultureInfo.InvariantCulture) : 0;
				default: return 0;
			}
		}

		private static readonly (int Code, char Letter)[] codes = { (0x00, 'L'), (0x01, 'O'), (0x02, 'T'), (0x04, 'K'), (0x08, 'G'), (0x10, 'S'), (0x20, 'M'), (0x40, 'X'), (0x80, 'C'), (0x100, 'Z'), (0x200, 'U'), (0x400, 'E'), (0x800, 'A'), (0x1000, 'B') };

		private static char LotLetter(StoredRecord lot)
		{
			var code = BitConverter.ToUInt16(lot.Fixed, StoredRecord.FixedBase + LotFields.FixedFields.UnitOfMeasure);
			return codes.FirstOrDefault(c => c.Code == code).Letter;
		}

		/// <summary>How many units of 'to' make one unit of 'from'; 1 when the two are the same or either has no weight.</summary>
		private static double Factor(char from, char to, string howpak)
		{
			double a = Pounds(from, howpak), b = Pounds(to, howpak);
			return from == to || a == 0 || b == 0 ? 1 : a / b;
		}

		/// <summary>Lot quantity taken by the lines of orders that are not voided.</summary>
		internal static double Committed(ulong lot, ulong exceptOrder = 0)
		{
			double total = 0;
			foreach (var so in RecordStore.RecordsOf(RecordFiles.SalesOrder).Where(s => s.Dma != exceptOrder && Get(s, SO.Fields.Voided, 1) != "1"))
			{
				var lots = so.Rels.GetValueOrDefault((int)SO.Rels.Lot) ?? new List<ulong>();
				for (int i = 0; i < lots.Count; i++)
					if (lots[i] == lot)
						total += Num(Get(so, SO.Fields.LotQuantity, i + 1));
			}
			return total;
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		private static void LotCommitted(ulong lotDMA, IntPtr lotMMD, double* committed)
			=> *committed = Committed(lotDMA != 0 ? lotDMA : ManagedMMD.Of(lotMMD).Dma);

		/// <summary>Converts units (and the cost of one unit) from the lot's unit of measure to tum.</summary>
		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		private static double FromLotUom(double* units, byte* tum, double* cost, ulong lotDMA, IntPtr lotMMD, byte* howpak)
		{
			var lot = RecordStore.Get(lotDMA) ?? ManagedMMD.Of(lotMMD);
			var target = Marshal.PtrToStringAnsi((IntPtr)tum);
			if (target.Length > 0)
			{
				double factor = Factor(LotLetter(lot), target[0], Marshal.PtrToStringAnsi((IntPtr)howpak));
				*units *= factor;
				*cost /= factor;
			}
			return *units;
		}

		/// <summary>
		/// Puts each line of an order on a lot of its item that has the quantity left, replacing the
		/// order's earlier lot choices. Lines no lot can fill go into results (item ids, line
		/// numbers, quantities) and give 1; 0 when every line is filled, 3 for a voided order, 4
		/// for no order.
		/// </summary>
		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		private static int AddLots(ulong soDMA, IntPtr results)
		{
			var so = RecordStore.Get(soDMA);
			if (so == null || so.FileId != RecordFiles.SalesOrder)
				return 4;
			if (Get(so, SO.Fields.Voided, 1) == "1")
				return 3;
			var res = ManagedMMD.FromNative(results);
			var items = so.Rels.GetValueOrDefault((int)SO.Rels.Inventory) ?? new List<ulong>();
			so.Rels[(int)SO.Rels.Lot] = new List<ulong>();
			so.Fields[(int)SO.Fields.LotQuantity] = new List<string>();
			int missing = 0;
			for (int i = 1; i <= items.Count; i++)
			{
				var inv = RecordStore.Get(items[i - 1]);
				double qty = Num(Get(so, SO.Fields.OriginalQuantity, i));
				var uom = Get(so, SO.Fields.UnitOfMeasure, i);
				var howpak = Get(so, SO.Fields.Packaging, i);
				ulong chosen = 0;
				double lotQty = 0;
				foreach (var lotDma in inv?.Rels.GetValueOrDefault((int)InventoryFields.Rels.Lot) ?? new List<ulong>())
				{
					var lot = RecordStore.Get(lotDma);
					if (lot == null)
						continue;
					double need = qty * Factor(uom.Length > 0 ? uom[0] : LotLetter(lot), LotLetter(lot), howpak);
					double left = BitConverter.ToInt64(lot.Fixed, StoredRecord.FixedBase + LotFields.FixedFields.OnHand) / 10000d - Committed(lotDma, soDMA) - TakenHere(so, lotDma, i);
					if (left >= need)
					{
						(chosen, lotQty) = (lotDma, need);
						break;
					}
				}
				Put(so, SO.Rels.Lot, i, chosen);
				SetSub(so, (int)SO.Fields.LotQuantity, i, chosen == 0 ? "" : Str(lotQty));
				if (chosen == 0)
				{
					missing++;
					res.PutRelation(1, missing, items[i - 1]);
					res.PutField(1, missing, inv == null ? "" : Get(inv, InventoryFields.Fields.Number, 1));
					res.PutRelation(2, missing, (ulong)i);
					res.PutField(2, missing, Str(qty));
				}
			}
			RecordStore.Save(so);
			return missing > 0 ? 1 : 0;
		}

		private static double TakenHere(StoredRecord so, ulong lot, int beforeLine)
		{
			var lots = so.Rels[(int)SO.Rels.Lot];
			double total = 0;
			for (int i = 1; i < beforeLine && i <= lots.Count; i++)
				if (lots[i - 1] == lot)
					total += Num(Get(so, SO.Fields.LotQuantity, i));
			return total;
		}
		#endregion

		#region Sales orders
		// Field numbers of the web sales-order record that the dealer calls fill and read.
		private const int W_number = 1, W_order_date = 2, W_customer = 3, W_ship_to = 4, W_ship_via = 5, W_ordered_by = 6, W_ship_date = 7,
			W_comments = 8, W_zipcode = 9, W_finalized = 10, W_voided = 11, W_enduser = 12, W_qty_ordered = 13, W_uom = 14, W_inventory = 15,
			W_howpak = 16, W_description = 17, W_unit_price = 18, W_corn_size = 19, W_treatment = 20, W_species = 21, W_variety = 22,
			W_total_dollars = 25, W_program = 28, W_customDataKey = 29, W_customDataValue = 30;

		private static string Get(StoredRecord r, Enum field, int sub)
		{
			var subs = r.Fields.GetValueOrDefault(Convert.ToInt32(field));
			return subs != null && sub >= 1 && sub <= subs.Count ? subs[sub - 1] : "";
		}

		private static void SetSub(StoredRecord r, int field, int sub, string value)
		{
			if (!r.Fields.TryGetValue(field, out var subs))
				r.Fields[field] = subs = new List<string>();
			while (subs.Count < sub)
				subs.Add("");
			subs[sub - 1] = value ?? "";
		}

		private static void Put(StoredRecord r, Enum rel, int sub, ulong dma)
		{
			if (!r.Rels.TryGetValue(Convert.ToInt32(rel), out var list))
				r.Rels[Convert.ToInt32(rel)] = list = new List<ulong>();
			while (list.Count < sub)
				list.Add(0);
			list[sub - 1] = dma;
		}

		private static double Num(string s) => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
		private static string Str(double d) => d.ToString(CultureInfo.InvariantCulture);
		private static string IdOf(ulong nameDma) => RecordStore.Get(nameDma) is StoredRecord n ? Get(n, NameFields.Fields.IdNumber, 1) : "";

		private static string NormalizeDate(string date)
			=> DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.ToString("MM/dd/yy", CultureInfo.InvariantCulture) : DateTime.Today.ToString("MM/dd/yy", CultureInfo.InvariantCulture);

		/// <summary>Copies the header fields that a web record gives onto the stored order.</summary>
		private static void HeaderFromWeb(ManagedMMD w, StoredRecord so)
		{
			SetSub(so, (int)SO.Fields.OrderDate, 1, NormalizeDate(w.GetFieldString(W_order_date, 0)));
			(int web, SO.Fields field)[] header = { (W_ship_via, SO.Fields.ShipVia), (W_ordered_by, SO.Fields.OrderedBy), (W_ship_date, SO.Fields.ShipDate), (W_comments, SO.Fields.Comments), (W_zipcode, SO.Fields.Zipcode) };
			foreach (var (web, field) in header)
				SetSub(so, (int)field, 1, w.GetFieldString(web, 0));
			ulong shipTo = w.GetRelation(W_ship_to, 0);
			Put(so, SO.Rels.ShipTo, 1, shipTo != 0 ? shipTo : DmaManagement.Find(RecordFiles.Name, w.GetFieldString(W_ship_to, 0)));
		}

		/// <summary>Appends the web record's line items to the order; false when a line names no known item.</summary>
		private static bool LinesFromWeb(ManagedMMD w, StoredRecord so)
		{
			int first = (so.Rels.GetValueOrDefault((int)SO.Rels.Inventory)?.Count ?? 0) + 1;
			int count = Math.Max(w.RelationCount(W_inventory), w.SubfieldCount(W_inventory));
			for (int i = 1; i <= count; i++)
			{
				ulong inv = w.GetRelation(W_inventory, i);
				if (inv == 0)
					inv = DmaManagement.Find(RecordFiles.Inventory, w.GetFieldString(W_inventory, i));
				var item = RecordStore.Get(inv);
				if (item == null)
					return false;
				int line = first + i - 1;
				Put(so, SO.Rels.Inventory, line, inv);
				ulong endUser = w.GetRelation(W_enduser, i);
				Put(so, SO.Rels.EndUser, line, endUser != 0 ? endUser : DmaManagement.Find(RecordFiles.Name, w.GetFieldString(W_enduser, i)));
				var price = w.GetFieldString(W_unit_price, i);
				if (price.Length == 0)
					price = Str(Num(Get(item, InventoryFields.Fields.UnitPrice, 1)) / 10000);
				(int web, SO.Fields field)[] fields = { (W_qty_ordered, SO.Fields.OriginalQuantity), (W_uom, SO.Fields.UnitOfMeasure), (W_howpak, SO.Fields.Packaging), (W_description, SO.Fields.Description), (W_corn_size, SO.Fields.RawSize), (W_treatment, SO.Fields.Treat), (W_program, SO.Fields.Program) };
				foreach (var (web, field) in fields)
					SetSub(so, (int)field, line, w.GetFieldString(web, i));
				SetSub(so, (int)SO.Fields.UnitPrice, line, price);
			}
			return true;
		}

		/// <summary>Replaces the web record's contents with the stored order.</summary>
		private static void ToWeb(StoredRecord so, ManagedMMD w)
		{
			var r = ManagedMMD.Of(w.Native);
			r.Fields.Clear();
			r.Rels.Clear();
			w.PutField(W_number, 0, Get(so, SO.Fields.OrderNumber, 1));
			w.PutRelation(W_number, 0, so.Dma);
			w.PutField(W_order_date, 0, Get(so, SO.Fields.OrderDate, 1));
			ulong name = so.Rels.GetValueOrDefault((int)SO.Rels.Name)?.FirstOrDefault() ?? 0;
			w.PutRelation(W_customer, 0, name);
			w.PutField(W_customer, 0, IdOf(name));
			ulong shipTo = so.Rels.GetValueOrDefault((int)SO.Rels.ShipTo)?.FirstOrDefault() ?? 0;
			w.PutRelation(W_ship_to, 0, shipTo);
			w.PutField(W_ship_to, 0, IdOf(shipTo));
			(int web, SO.Fields field)[] header = { (W_ship_via, SO.Fields.ShipVia), (W_ordered_by, SO.Fields.OrderedBy), (W_ship_date, SO.Fields.ShipDate), (W_comments, SO.Fields.Comments), (W_zipcode, SO.Fields.Zipcode) };
			foreach (var (web, field) in header)
				w.PutField(web, 0, Get(so, field, 1));
			w.PutField(W_finalized, 0, Get(so, SO.Fields.Finalized, 1) == "1" ? "1" : "0");
			w.PutField(W_voided, 0, Get(so, SO.Fields.Voided, 1) == "1" ? "1" : "0");
			var items = so.Rels.GetValueOrDefault((int)SO.Rels.Inventory) ?? new List<ulong>();
			double total = 0;
			for (int i = 1; i <= items.Count; i++)
			{
				var item = RecordStore.Get(items[i - 1]);
				ulong endUser = so.Rels.GetValueOrDefault((int)SO.Rels.EndUser)?.ElementAtOrDefault(i - 1) ?? 0;
				w.PutRelation(W_enduser, i, endUser);
				w.PutField(W_enduser, i, IdOf(endUser));
				w.PutRelation(W_inventory, i, items[i - 1]);
				w.PutField(W_inventory, i, item == null ? "" : Get(item, InventoryFields.Fields.Number, 1));
				w.PutField(W_species, i, item == null ? "" : Get(item, InventoryFields.Fields.Specie, 1));
				w.PutField(W_variety, i, item == null ? "" : Get(item, InventoryFields.Fields.Variety, 1));
				(int web, SO.Fields field)[] fields = { (W_qty_ordered, SO.Fields.OriginalQuantity), (W_uom, SO.Fields.UnitOfMeasure), (W_howpak, SO.Fields.Packaging), (W_description, SO.Fields.Description), (W_unit_price, SO.Fields.UnitPrice), (W_corn_size, SO.Fields.RawSize), (W_treatment, SO.Fields.Treat), (W_program, SO.Fields.Program) };
				foreach (var (web, field) in fields)
					w.PutField(web, i, Get(so, field, i));
				total += Num(Get(so, SO.Fields.OriginalQuantity, i)) * Num(Get(so, SO.Fields.UnitPrice, i));
			}
			w.PutField(W_total_dollars, 0, Str(total));
		}

		private static bool Open(StoredRecord so) => so != null && so.FileId == RecordFiles.SalesOrder && Get(so, SO.Fields.Finalized, 1) != "1" && Get(so, SO.Fields.Voided, 1) != "1";

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		private static int Finalize(ulong orderDMA, int flag)
		{
			var so = RecordStore.Get(orderDMA);
			if (!Open(so))
				return 0;
			SetSub(so, (int)SO.Fields.Finalized, 1, "1");
			RecordStore.Save(so);
			return 1;
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		private static int Dealer(int op, IntPtr native)
		{
			var w = ManagedMMD.FromNative(native);
			switch (op)
			{
				case 0: return CreateOrder(w);
				case 1: return GetOrder(w) ? 1 : 0;
				case 2: return UpdateOrder(w) ? 1 : 0;
				case 3: return VoidOrder(w) ? 1 : 0;
				case 4: return AddLineItems(w) ? 1 : 0;
				case 5: return ListAll(w) ? 1 : 0;
				case 6: return ListNames(w, AccountsReceivableFields.Rels.EndUser) ? 1 : 0;
				case 7: return ListOrders(w) ? 1 : 0;
				case 8: return ListNames(w, AccountsReceivableFields.Rels.ShipTo) ? 1 : 0;
				default: return 0;
			}
		}

		/// <summary>0 when created (the order is then in the web record), 1 when it can't be, 2 when the number is taken.</summary>
		private static int CreateOrder(ManagedMMD w)
		{
			ulong customer = w.GetRelation(W_customer, 0);
			if (RecordStore.Get(customer) == null)
				return 1;
			var number = w.GetFieldString(W_number, 0);
			if (number.Length > 0 && DmaManagement.Find(RecordFiles.SalesOrder, number) != 0)
				return 2;
			if (number.Length == 0)
			{
				number = ModScrn.GetModscreenCounter(1, "so", "number", 0, ManagedGlobal.StationIdP, "SO1000");
				while (DmaManagement.Find(RecordFiles.SalesOrder, number) != 0)
					number = Acstuf.IncDoc(number);
				ModScrn.PutModscreenCounter(1, "so", "number", 0, ManagedGlobal.StationIdP, Acstuf.IncDoc(number));
			}
			var so = new StoredRecord { Db = 1, FileId = RecordFiles.SalesOrder };
			SetSub(so, (int)SO.Fields.OrderNumber, 1, number);
			Put(so, SO.Rels.Name, 1, customer);
			HeaderFromWeb(w, so);
			for (int i = 1; i <= w.SubfieldCount(W_customDataKey); i++)
			{
				SetSub(so, (int)SO.Fields.CustomKey, i, w.GetFieldString(W_customDataKey, i));
				SetSub(so, (int)SO.Fields.CustomValue, i, w.GetFieldString(W_customDataValue, i));
			}
			if (!LinesFromWeb(w, so))
				return 1;
			RecordStore.Save(so);
			ToWeb(so, w);
			return 0;
		}

		/// <summary>Reads the order in relation 2 when it belongs to the customer (AR) in relation 1.</summary>
		private static bool GetOrder(ManagedMMD w)
		{
			var so = RecordStore.Get(w.GetRelation(2, 0));
			ulong ar = w.GetRelation(1, 0);
			if (so == null || so.FileId != RecordFiles.SalesOrder)
				return false;
			ulong name = so.Rels.GetValueOrDefault((int)SO.Rels.Name)?.FirstOrDefault() ?? 0;
			if (DmaManagement.GetARDMA(null, name) != ar)
				return false;
			ToWeb(so, w);
			return true;
		}

		/// <summary>Replaces an open order's header and lines with the web record's.</summary>
		private static bool UpdateOrder(ManagedMMD w)
		{
			var so = RecordStore.Get(w.GetRelation(W_number, 0));
			if (!Open(so))
				return false;
			HeaderFromWeb(w, so);
			foreach (var f in new[] { SO.Fields.OriginalQuantity, SO.Fields.UnitOfMeasure, SO.Fields.Packaging, SO.Fields.Description, SO.Fields.UnitPrice, SO.Fields.RawSize, SO.Fields.Treat, SO.Fields.Program, SO.Fields.LotQuantity })
				so.Fields.Remove((int)f);
			foreach (var r in new[] { SO.Rels.Inventory, SO.Rels.EndUser, SO.Rels.Lot })
				so.Rels.Remove((int)r);
			if (!LinesFromWeb(w, so))
				return false;
			RecordStore.Save(so);
			ToWeb(so, w);
			return true;
		}

		/// <summary>Voids the open order in relation 1, position 3.</summary>
		private static bool VoidOrder(ManagedMMD w)
		{
			var so = RecordStore.Get(w.GetRelation(1, 3));
			if (!Open(so))
				return false;
			SetSub(so, (int)SO.Fields.Voided, 1, "1");
			RecordStore.Save(so);
			return true;
		}

		private static bool AddLineItems(ManagedMMD w)
		{
			var so = RecordStore.Get(w.GetRelation(W_number, 0));
			if (!Open(so) || !LinesFromWeb(w, so))
				return false;
			RecordStore.Save(so);
			return true;
		}

		/// <summary>The LIST file's lists: names in field 1, values joined by '|' in field 4.</summary>
		private static bool ListAll(ManagedMMD w)
		{
			int i = 0;
			foreach (var list in RecordStore.RecordsOf(RecordFiles.List))
			{
				i++;
				w.PutField(1, i, Get(list, ListFields.Fields.Name, 1));
				w.PutField(4, i, string.Join("|", list.Fields.GetValueOrDefault((int)ListFields.Fields.Values) ?? new List<string>()));
			}
			return true;
		}

		/// <summary>The end users or ship-tos of the customer (AR) in relation 1: DMAs in relation 2, then id, name, phone, address 1 and 2, city, state and zip in fields 2-9.</summary>
		private static bool ListNames(ManagedMMD w, AccountsReceivableFields.Rels rel)
		{
			var ar = RecordStore.Get(w.GetRelation(1, 0));
			if (ar == null || ar.FileId != RecordFiles.Ar)
				return false;
			int i = 0;
			foreach (var dma in ar.Rels.GetValueOrDefault((int)rel) ?? new List<ulong>())
			{
				var n = RecordStore.Get(dma);
				if (n == null)
					continue;
				i++;
				w.PutRelation(2, i, dma);
				w.PutField(2, i, Get(n, NameFields.Fields.IdNumber, 1));
				w.PutField(3, i, Get(n, NameFields.Fields.Name, 1));
				w.PutField(4, i, Get(n, NameFields.Fields.Telephone, 1));
				w.PutField(5, i, Get(n, NameFields.Fields.Address, 1));
				w.PutField(6, i, Get(n, NameFields.Fields.Address, 2));
				w.PutField(7, i, Get(n, NameFields.Fields.City, 1));
				w.PutField(8, i, Get(n, NameFields.Fields.State, 1));
				w.PutField(9, i, Get(n, NameFields.Fields.Zip, 1));
			}
			return true;
		}

		/// <summary>The orders of the name in relation 1: DMAs replace relation 1, with numbers, dates, finalized and voided in fields 1-4.</summary>
		private static bool ListOrders(ManagedMMD w)
		{
			ulong name = w.GetRelation(1, 0);
			if (RecordStore.Get(name) == null)
				return false;
			ManagedMMD.Of(w.Native).Rels.Remove(1);
			int i = 0;
			foreach (var so in RecordStore.RecordsOf(RecordFiles.SalesOrder).Where(s => s.Rels.GetValueOrDefault((int)SO.Rels.Name)?.FirstOrDefault() == name))
			{
				i++;
				w.PutRelation(1, i, so.Dma);
				w.PutField(1, i, Get(so, SO.Fields.OrderNumber, 1));
				w.PutField(2, i, Get(so, SO.Fields.OrderDate, 1));
				w.PutField(3, i, Get(so, SO.Fields.Finalized, 1) == "1" ? "1" : "0");
				w.PutField(4, i, Get(so, SO.Fields.Voided, 1) == "1" ? "1" : "0");
			}
			return true;
		}
		#endregion
	}
}
