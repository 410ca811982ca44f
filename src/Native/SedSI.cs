/*
 * Calls FromLotUOMf in _sedsi.dll with both strings copied into NUL-terminated ASCII buffers and
 * with units and cost pinned. Anything the native code writes through those pointers lands in the
 * caller's ref variables.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace WebServices.Native
{
	internal static class SedSI
	{
		public static double FromLotUOMf(ref double units, string tum, ref double cost, ulong lotDMA, IntPtr lotMMD, string howpak)
		{
			// Adding one to GetByteCount leaves a trailing zero byte after the text. An empty
			// string still gives a one-byte buffer, so &tumData[0] is valid.
			byte[] tumData = new byte[ASCIIEncoding.ASCII.GetByteCount(tum) + 1];
			ASCIIEncoding.ASCII.GetBytes(tum, 0, tum.Length, tumData, 0);

			byte[] howpakData = new byte[ASCIIEncoding.ASCII.GetByteCount(howpak) + 1];
			ASCIIEncoding.ASCII.GetBytes(howpak, 0, howpak.Length, howpakData, 0);

			unsafe
			{
				fixed (double* unitsPoint = &units, costPoint = &cost)
				{
					fixed (byte* tumPoint = &tumData[0], howpakPoint = &howpakData[0])
					{
						return Native.FromLotUOMf(unitsPoint, tumPoint, costPoint, lotDMA, lotMMD, howpakPoint);
					}
				}
			}
		}

		static class Native
		{
			[DllImport("_sedsi.dll", EntryPoint = "FromLotUOMf", CallingConvention = CallingConvention.Cdecl)]
			public unsafe static extern double FromLotUOMf(double* units, byte* tum, double* cost,
				ulong lotDMA, IntPtr lotMMD, byte* howpak);
		}
	}
}
