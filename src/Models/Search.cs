/*
 * Search input made of a keyword list and a ById flag, both filled from the request.
 */
using System.Collections.Generic;

namespace WebServices.Models
{
	internal class Search
	{
		public List<string> Keywords { get; set; }
		public bool ById { get; set; }
	}
}
