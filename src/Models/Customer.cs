/*
 * Plain data holders for customers and new accounts, with simple validity checks. The Phone and
 * Address setters are public, so they are filled from the request.
 */
using System.Collections.Generic;

namespace WebServices.Models
{
	internal class SimpleEntity 
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string Phone { get; set; }
		public string Address1 { get; set; }
		public string Address2 { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string Zip { get; set; }

		/// <summary>
		/// Only Id is checked, so an entity that has an Id but no other fields counts as valid.
		/// </summary>
		public bool IsValid()
		{
			return !string.IsNullOrEmpty(this.Id);
		}
	}

	internal class NewEntity 
	{
		public NameEntity Customer { get; set; }
		public string Password { get; set; }
	}

	internal class Phone
	{
		public string Label { get; set; }
		public string Country { get; set; }
		public string Telephone { get; set; }
		public string Extension { get; set; }
	}

	internal class Address
	{
		public List<string> Streets { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string Zip { get; set; }
		public string Country { get; set; }
	}

	internal class NameEntity 
	{
		public string Id { get; set; }
		public string[] Names { get; set; }
		public string Email { get; set; }
		public Phone[] Phones { get; set; }
		public Address Address { get; set; }
		public bool IsDealer { get; set; }

		/// <summary>
		/// True when Names has at least one element, even if that element is empty. Id is not
		/// checked.
		/// </summary>
		internal bool IsValid()
		{
			return this.Names != null && this.Names.Length > 0;
		}
	}
	internal class AREntity
	{

	}
}
