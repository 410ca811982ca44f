/*
 * Wraps the Record.dll entry points that look up records by key (ixexac, ixbest, ixstep) and the
 * one that copies record bytes into a caller's buffer (sumin). The string overloads copy the key
 * into a zero-padded ASCII buffer and pin it. The byte-array overloads pin the caller's array as
 * it is.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace WebServices.Native
{
	internal static class Record
	{
		public unsafe static ulong IndexBest(ushort dbcur, IntPtr handle, string key)
		{
			// The buffer is at least 31 bytes and one byte longer than the key, so zero bytes
			// always follow the key. For example, "AB" gives 31 bytes: 'A', 'B', then 29 zeros.
			// Characters outside ASCII become '?'.
			byte[] vKey = new byte[Math.Max(31, key.Length + 1)];
			ASCIIEncoding.ASCII.GetBytes(key, 0, key.Length, vKey, 0);

			fixed (byte* keyPtr = &vKey[0])
				return Native.ixbest(dbcur, handle, keyPtr);
		}

		/// <summary>
		/// The array is pinned and passed without copying or padding, and an empty array throws
		/// IndexOutOfRangeException at &amp;key[0].
		/// </summary>
		public unsafe static ulong IndexBest(ushort dbcur, IntPtr handle, byte[] key)
		{
			fixed (byte* keyPtr = &key[0])
				return Native.ixbest(dbcur, handle, keyPtr);
		}

		public unsafe static ulong IndexExact(ushort dbcur, IntPtr handle, string key)
		{
			byte[] vKey = new byte[Math.Max(31, key.Length + 1)];
			ASCIIEncoding.ASCII.GetBytes(key, 0, key.Length, vKey, 0);

			fixed (byte* keyPtr = &vKey[0])
				return Native.ixexac(dbcur, handle, keyPtr);
		}

		public unsafe static ulong IndexExact(ushort dbcur, IntPtr handle, byte[] key)
		{
			fixed (byte* keyPtr = &key[0])
				return Native.ixexac(dbcur, handle, keyPtr);
		}

		public unsafe static ulong IndexStep(ushort dbcur, IntPtr handle, byte[] key, short step)
		{
			fixed (byte* keyPtr = &key[0])
				return Native.ixstep(dbcur, handle, keyPtr, step);
		}

		/// <summary>
		/// The pointer that sumin returns is discarded, so this call gives the caller no result.
		/// </summary>
		public unsafe static void Sumin(ushort dbcur, ulong dma, uint size, IntPtr destination)
		{
			_ = Native.sumin(dbcur, dma, size, (byte*)destination.ToPointer());
		}

		public static class Native
		{
			[DllImport("Record.dll", EntryPoint = "ixexac")]
			public unsafe static extern ulong ixexac(ushort dbcur, IntPtr handle, byte* key);

			[DllImport("Record.dll", EntryPoint = "ixbest")]
			public unsafe static extern ulong ixbest(ushort dbcur, IntPtr handle, byte* key);

			[DllImport("Record.dll", EntryPoint = "ixstep")]
			public unsafe static extern ulong ixstep(ushort dbcur, IntPtr handle, byte* key, short step);

			[DllImport("Record.dll", EntryPoint = "sumin", CallingConvention = CallingConvention.Cdecl)]
			public unsafe static extern byte* sumin(ushort dbcur, ulong pos, uint bytes, byte* buffer);

		}
	}
}
