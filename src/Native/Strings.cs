/*
 * Tests whether a comma-separated flag list shares any entry with a second comma-separated list,
 * comparing entries without regard to case.
 */
using System;
using System.Collections.Generic;

namespace WebServices.Native
{
	internal static class Strings
	{
		/// <summary>
		/// Returns false when either string is null or empty. Example: data "A, C" and find "B,c"
		/// give the find entries B and c. The data entries A and then C are checked, and C equals c
		/// when case is ignored, so the result is true.
		/// </summary>
		public static bool CheckFlagString(string dataFlags, string findFlags)
		{
			if (string.IsNullOrEmpty(dataFlags) || string.IsNullOrEmpty(findFlags)) return false;

			ReadOnlySpan<char> data = dataFlags.AsSpan().Trim();
			// Entries are kept as ReadOnlyMemory slices because a ReadOnlySpan cannot be stored in
			// a List. Empty or whitespace-only pieces before a comma are skipped, so "A,,B" gives
			// A and B.
			List<ReadOnlyMemory<char>> flags = new List<ReadOnlyMemory<char>>();
			ReadOnlyMemory<char> findMem = findFlags.AsMemory();

			int index;
			while ((index = findMem.Span.IndexOf(',')) >= 0)
			{
				var slice = findMem.Slice(0, index);
				var trimmed = slice.Span.Trim();
				if (trimmed.Length != slice.Length)
				{
					if (trimmed.Length > 0)
					{
						var span = slice.Span;
						int start = 0;
						while (start < span.Length && Char.IsWhiteSpace(span[start])) { start++; }
						flags.Add(slice.Slice(start, trimmed.Length));
					}
				}
				else
				{
					if (slice.Length > 0)
						flags.Add(slice);
				}
				findMem = findMem.Slice(index + 1);
			}
			findMem = findMem.Trim();
			if (findMem.Length > 0)
				flags.Add(findMem);

			while (data.Length > 0)
			{
				// strip off first flag and compare against all find flags
				var dataindex = data.IndexOf(',');
				if (dataindex > -1)
				{
					var datum = data.Slice(0, dataindex).Trim();
					foreach (ReadOnlyMemory<char> find in flags)
					{
						if (datum.Equals(find.Span, StringComparison.InvariantCultureIgnoreCase))
							return true;
					}
					data = data.Slice(dataindex + 1);
				}
				else
				{
					var datum = data.Trim();
					foreach (ReadOnlyMemory<char> find in flags)
					{
						if (datum.Equals(find.Span, StringComparison.InvariantCultureIgnoreCase))
							return true;
					}
					break;
				}
			}
			return false;
		}
	}
}
