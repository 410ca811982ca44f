/*
 * Runs end-to-end checks through the shared Web helper on the system service and on request
 * handling. Login and refresh must return tokens that later requests accept. Bad passwords, bad
 * tokens and broken request envelopes must each get a fixed error message. The last test turns on
 * web logging through a private static flag and a shared log writer, and restores both in a
 * finally block; Web.cs turns off parallel test runs, so no other test sees logging switched on.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Belrelor;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WebServices.Tests
{
	public class SystemTests
	{
		/// <summary>
		/// Goes through Web.Ok, so it sends the web user's login, fails the test unless status is
		/// success, and returns only the response's data object.
		/// </summary>
		private static JToken Login() => Web.Ok("system", "login", new JObject { ["Username"] = "clerk", ["Password"] = "clerk-pass" });

		[Fact]
		public void LoginAnswersTokensForTheHostUserAndTheAccessTokenIsAccepted()
		{
			var data = Login();
			Assert.Equal("clerk", (string)data["User"]["Id"]);
			Assert.Equal(new[] { 4, 9 }, data["User"]["ModsPrivs"]["Privs"].ToObject<int[]>());
			// Passing a token makes Call send it instead of user and password, so this search
			// works only if the access token is accepted as the login.
			var items = Web.Call("inventory", "select", new JObject { ["Keywords"] = new JArray("CORN") }, (string)data["AccessToken"]);
			Assert.Equal("CORN-101", (string)items["data"][0]["ItemId"]);
		}

		[Fact]
		public void RefreshAnswersANewAccessTokenForTheRefreshTokensUser()
		{
			// The refresh request's data is the refresh token itself, as a bare string.
			var refreshed = Web.Ok("system", "refresh", Login()["RefreshToken"]);
			var token = new JwtSecurityTokenHandler().ReadJwtToken((string)refreshed["AccessToken"]);
			Assert.Equal("clerk", token.Claims.First(c => c.Type == "unique_name").Value);
			Assert.Equal("success", (string)Web.Call("purchaseInvoice", "select_purchaseInvoice", new JObject { ["Id"] = "PI-500" }, (string)refreshed["AccessToken"])["status"]);
			var expired = Token("example-access-signing-key-at-least-32-chars", DateTime.UtcNow.AddMinutes(-10));
			// Refresh is expected to succeed even when the envelope's login is an access token
			// that expired ten minutes ago.
			Assert.Equal("success", (string)Web.Call("system", "refresh", Login()["RefreshToken"], expired)["status"]);
		}

		[Fact]
		public void LoginRefusesAWrongPasswordOrMissingName()
		{
			Assert.Equal("Incorrect login", Web.Error("system", "login", new JObject { ["Username"] = "clerk", ["Password"] = "wrong" }));
			Assert.Equal("No login info", Web.Error("system", "login", new JObject { ["Password"] = "clerk-pass" }));
		}

		/// <summary>
		/// Builds an HMAC-SHA256 JWT with a name claim and a random RevokeId. It is valid from two
		/// hours before expires, so passing now minus 10 minutes gives a token that is well formed
		/// but already expired. The test keys are at least 32 ASCII characters, which is 256 bits.
		/// </summary>
		private static string Token(string key, DateTime expires, string name = "clerk")
		{
			var descriptor = new SecurityTokenDescriptor
			{
				Subject = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, name), new Claim("RevokeId", Guid.NewGuid().ToString()) }),
				NotBefore = expires.AddHours(-2),
				IssuedAt = expires.AddHours(-2),
				Expires = expires,
				Audience = "CompanyDatabaseName",
				Issuer = "Pilot",
				SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.ASCII.GetBytes(key)), SecurityAlgorithms.HmacSha256Signature)
			};
			var handler = new JwtSecurityTokenHandler();
			return handler.WriteToken(handler.CreateToken(descriptor));
		}

		[Fact]
		public void ExpiredForgedOrRefreshTokensAreRefusedForRequests()
		{
			var search = new JObject { ["Keywords"] = new JArray("CORN") };
			// An expired token, a token signed with another key, a refresh token and text that is
			// not a token all get the same message as a wrong password.
			Assert.Equal("Incorrect db login", Web.Error(Web.Call("inventory", "select", search, Token("example-access-signing-key-at-least-32-chars", DateTime.UtcNow.AddMinutes(-10)))));
			Assert.Equal("Incorrect db login", Web.Error(Web.Call("inventory", "select", search, Token("a-different-key-that-is-also-32-chars-long", DateTime.UtcNow.AddHours(1)))));
			Assert.Equal("Incorrect db login", Web.Error(Web.Call("inventory", "select", search, (string)Login()["RefreshToken"])));
			Assert.Equal("Incorrect db login", Web.Error(Web.Call("inventory", "select", search, "not a token")));
		}

		[Fact]
		public void RequestsNeedTheWebLoginAFunctionAKnownServiceAndValidJson()
		{
			var request = JObject.Parse("{\"function\":{\"Class\":\"inventory\",\"Method\":\"select\"},\"user\":\"webuser\",\"password\":\"wrong\",\"data\":{}}");
			Assert.Equal("Incorrect db login", Web.Error(Web.Send(request)));
			Assert.Equal("No function given.", Web.Error(Web.Send(new JObject { ["user"] = "webuser", ["password"] = "webpass" })));
			Assert.Equal("No service of type billing.", Web.Error("billing", "select", new JObject()));
			// Logout is answered as if no function had been named.
			Assert.Equal("No function given.", Web.Error("system", "logout", new JObject()));
			// Raw sends the truncated text as it is, because building a JObject from it would fail
			// before the request is sent.
			Assert.Equal("Error parsing JSON.", Web.Error(JObject.Parse(Web.Raw("{\"function\": {"))));
		}

		[Fact]
		public void AFailingHandlerRestoresTheWebWorkArea()
		{
			var pws = new ManagedPWS(1);
			string refresh = "{\"function\":{\"Class\":\"system\",\"Method\":\"refresh\"},\"user\":\"webuser\",\"password\":\"webpass\",\"data\":\"not a token\"}";
			Assert.StartsWith("Unknown error", Web.Error(JObject.Parse(WebResponder.ReceiveRequest(pws, refresh))));
			// Even after the refresh handler fails on the bad token, the current work area must
			// still be the instance passed in.
			Assert.Same(pws, ManagedPWS.Current);
		}

		[Fact]
		public void TheWebLogLeavesOutLoginPasswordsAndTokens()
		{
			var logWeb = typeof(WebResponder).GetField("logWeb", BindingFlags.NonPublic | BindingFlags.Static);
			var log = new StringWriter();
			var probeLog = NativeShims.ProbeLog;
			logWeb.SetValue(null, true);
			NativeShims.ProbeLog = log;
			try
			{
				Web.Ok("system", "refresh", Login()["RefreshToken"]);
				Web.Ok("customer", "login", new JObject { ["UserName"] = "acme", ["password"] = "acme-pw" });
			}
			finally
			{
				logWeb.SetValue(null, false);
				NativeShims.ProbeLog = probeLog;
			}
			Assert.Contains("\"refresh\"", log.ToString());
			Assert.DoesNotContain("clerk-pass", log.ToString());
			Assert.DoesNotContain("acme-pw", log.ToString());
			// Every JWT begins with "eyJ", so this checks that no token text reached the log.
			Assert.DoesNotContain("eyJ", log.ToString());
		}
	}
}
