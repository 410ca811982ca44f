/*
 * Search input made of a keyword list and a ById flag, both set only within this assembly.
 */
using System.Collections.Generic;

namespace WebServices.Models
{
	internal class Search
	{
		public List<string> Keywords { get; internal set; }
		public bool ById { get; internal set; }
	}
}
