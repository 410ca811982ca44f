/*
 * Passes a message to outprobe in tile0.dll, marshalled as an ANSI C string.
 */
using System.Runtime.InteropServices;

namespace WebServices.Native
{
	internal static class Tile0
	{
		public static void OutProbe(string message) => Native.outprobe(message);

		static class Native
		{
			[DllImport("tile0.dll", EntryPoint = "outprobe")]
			public static extern void outprobe([MarshalAs(UnmanagedType.LPStr)]string message);
		}
	}
}
