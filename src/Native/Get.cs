/*
 * Calls web_list_shipto in _sedso.dll on a record handle, like the dealer list calls in SedSO:
 * the customer (AR) DMA goes in relation 1, and the ship-to names come back in fields 2 to 9.
 */
using Belrelor;
using System;
using System.Runtime.InteropServices;

namespace WebServices.Native
{
	internal static class Get
	{
		public static bool WebListShipto(ManagedMMD mmd)
			=> Native.web_list_shipto(mmd.Native);

		static class Native
		{
			[DllImport("_sedso.dll", EntryPoint = "web_list_shipto", CallingConvention = CallingConvention.Cdecl)]
			public static extern bool web_list_shipto(IntPtr mmd);
		}
	}
}
