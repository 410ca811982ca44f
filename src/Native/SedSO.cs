/*
 * Thin wrappers over the sales-order entry points in _sedso.dll, all of them using the Cdecl
 * calling convention. Most take a ManagedMMD and pass its Native handle, so the native code works
 * on that same record. The finalize call takes an order DMA and a flag instead.
 * AddLotsToWebSalesorder takes both a DMA and a results record. Every wrapper returns the native
 * result unchanged.
 */
using Belrelor;
using System;
using System.Runtime.InteropServices;

namespace WebServices.Native
{
	internal static class SedSO
	{
		public static int AddLotsToWebSalesorder(ulong soDMA, ManagedMMD resultsMMD)
			=> Native.AddLotsToWebSalesorder(soDMA, resultsMMD.Native);


		/// <summary>
		/// Maps to the entry point dealer_create_salesorder2 and, unlike the other dealer calls,
		/// returns an int rather than a bool.
		/// </summary>
		public static int DealerCreateSalesorder(ManagedMMD mmd)
			=> Native.dealer_create_salesorder2(mmd.Native);

		public static bool DealerGetSalesorder(ManagedMMD mmd)
			=> Native.dealer_get_salesorder(mmd.Native);

		public static bool DealerUpdateSalesorder(ManagedMMD mmd)
			=> Native.dealer_update_salesorder(mmd.Native);

		/// <summary>
		/// The only dealer call that takes a DMA value instead of a record handle.
		/// </summary>
		public static bool DealerFinalizeSalesorder(ulong orderDMA, bool flag)
			=> Native.dealer_finalize_salesorder(orderDMA, flag);

		public static bool DealerVoidSalesorder(ManagedMMD mmd)
			=> Native.dealer_void_salesorder(mmd.Native);

		public static bool DealerAddLineItems(ManagedMMD mmd)
			=> Native.dealer_add_line_items(mmd.Native);

		public static bool DealerListAll(ManagedMMD mmd)
			=> Native.dealer_list_all(mmd.Native);

		public static bool DealerListEndusers(ManagedMMD mmd)
			=> Native.dealer_list_endusers(mmd.Native);

		public static bool DealerListSalesOrders(ManagedMMD mmd)
			=> Native.dealer_list_salesorders(mmd.Native);

		/// <summary>
		/// The bool returns and the bool flag parameter use default bool marshalling, which is a
		/// four-byte Win32 BOOL where any nonzero value reads as true.
		/// </summary>
		static class Native
		{
			[DllImport("_sedso.dll", EntryPoint = "AddLotsToWebSalesorder", CallingConvention = CallingConvention.Cdecl)]
			public static extern int AddLotsToWebSalesorder(ulong soDMA, IntPtr resultsMMD);

			[DllImport("_sedso.dll", EntryPoint = "dealer_create_salesorder2", CallingConvention = CallingConvention.Cdecl)]
			public static extern int dealer_create_salesorder2(IntPtr mmd);

			[DllImport("_sedso.dll", EntryPoint = "dealer_get_salesorder", CallingConvention = CallingConvention.Cdecl)]
			public static extern bool dealer_get_salesorder(IntPtr mmd);

			[DllImport("_sedso.dll", EntryPoint = "dealer_update_salesorder", CallingConvention = CallingConvention.Cdecl)]
			public static extern bool dealer_update_salesorder(IntPtr mmd);

			[DllImport("_sedso.dll", EntryPoint = "dealer_finalize_salesorder", CallingConvention = CallingConvention.Cdecl)]
			public static extern bool dealer_finalize_salesorder(ulong orderDMA, bool flag);

			[DllImport("_sedso.dll", EntryPoint = "dealer_void_salesorder", CallingConvention = CallingConvention.Cdecl)]
			public static extern bool dealer_void_salesorder(IntPtr mmd);

			[DllImport("_sedso.dll", EntryPoint = "dealer_add_line_items", CallingConvention = CallingConvention.Cdecl)]
			public static extern bool dealer_add_line_items(IntPtr mmd);

			[DllImport("_sedso.dll", EntryPoint = "dealer_list_all", CallingConvention = CallingConvention.Cdecl)]
			public static extern bool dealer_list_all(IntPtr mmd);

			[DllImport("_sedso.dll", EntryPoint = "dealer_list_endusers", CallingConvention = CallingConvention.Cdecl)]
			public static extern bool dealer_list_endusers(IntPtr mmd);

			[DllImport("_sedso.dll", EntryPoint = "dealer_list_salesorders", CallingConvention = CallingConvention.Cdecl)]
			public static extern bool dealer_list_salesorders(IntPtr mmd);
		}
	}
}
