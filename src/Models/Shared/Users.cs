/*
 * The program's user and login models: the user a token is made for, the modules a table's
 * overrides belong to, and the login and refresh messages of the system service.
 */
using System;
using Belrelor;

namespace Pilot.Shared.Models
{
	[Flags]
	public enum PrimaryModules
	{
		None = 0,
		SalesOrderEntry = 0x1,
		InventoryMaintenance = 0x2,
		TransactionJournal = 0x4,
		GeneralJournalEntry = 0x8,
		SalesOrderPro = 0x10,
		AccountsPayable = 0x20
	}

	public class User
	{
		public string Id { get; set; }
		public string Role { get; set; }
		public ModsPrivs ModsPrivs { get; set; }
	}
}

namespace Pilot.Direct.Messages
{
	using Pilot.Shared.Models;

	public class UserLogin
	{
		public string Username { get; set; }
		public string Password { get; set; }
	}

	public class LoginResponse
	{
		public User User { get; set; }
		public string AccessToken { get; set; }
		public DateTime AccessExpires { get; set; }
		public string RefreshToken { get; set; }
		public DateTime RefreshExpires { get; set; }
	}

	public class RefreshResponse
	{
		public string AccessToken { get; set; }
		public DateTime AccessExpires { get; set; }
	}
}

// Named in the services' usings; nothing of theirs is used yet.
namespace Pilot.Shared { }
namespace Pilot.Direct { }
namespace DAD { }
