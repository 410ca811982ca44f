/*
 * Reads a lot's committed quantity from _sedinv.dll. GetLotCommitted pins its out parameter and
 * passes 0 as the DMA and null for every other output, so committed is the only value written
 * back.
 */
using System;
using System.Runtime.InteropServices;

namespace WebServices.Native
{
	internal static class SedInv
	{
		public static void GetLotCommitted(IntPtr lotMMD, out double committed)
		{
			unsafe
			{
				fixed (double* committedPtr = &committed)
				{
					Native.get_lot_committedf(0, lotMMD, committedPtr,
						null, null, null, null, null, null, null, null, null, null);
				}
			}
		}

		static class Native
		{
			[DllImport("_sedinv.dll", EntryPoint = "get_lot_committedf")]
			public unsafe static extern void get_lot_committedf(ulong lotDMA, IntPtr lotMMD,
				double* committed, double* expected, sbyte* tu, sbyte* howpak, sbyte* HowpakArray, double* HowpakQty, sbyte* expHowpakArray,
				double* expHowpakQty, double* rejected, double* nosale, byte* expLocation);
		}
	}
}
