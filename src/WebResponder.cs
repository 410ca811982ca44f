/*
 * Entry point for JSON web requests: ReceiveRequest parses the body, authenticates it, optionally
 * logs a scrubbed copy, and dispatches to the service registered under function.Class with
 * function.Method and the request's data. Services live in a static case-insensitive table, and
 * Initialize adds the OData service once entity types are known. Each dispatch runs inside its own
 * operation PWS, created from the caller's and torn down afterwards. Results come back as JSON
 * strings built by Responses.
 */
using DAD;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pilot.Direct;
using Belrelor;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using WebServices.Models.OData;
using WebServices.Native;
using WebServices.Services;
using Microsoft;


namespace WebServices {
	public static class WebResponder {
		public static bool LogWeb
		{
			get
			{
				// Read once and cached, so changing the LOGWEB preference later has no effect for
				// the life of the process; "true" in any casing enables it.
				if (logWeb == null) logWeb = string.Equals("true", Defusr.GetPref(IntPtr.Zero, 0, "LOGWEB"), StringComparison.InvariantCultureIgnoreCase);
				return (bool)logWeb;
			}
		}

		/// <summary>
		/// Lookup ignores case, so "SalesOrders" and "salesorders" both reach SalesOrderService.
		/// </summary>
		private static Dictionary<string, IWebService> webServices 
			= new Dictionary<string, IWebService>(StringComparer.InvariantCultureIgnoreCase)
			{
				{ "image", new ImageService() },
				{ "customer", new CustomerService() },
				{ "salesOrders", new SalesOrderService() },
				{ "inventory", new InventoryService() },
				{ "name", new NameService() },
				{ "system", new SystemService() },
				{ "purchaseInvoice", new PurchaseInvoiceService() },
			};

		private static bool? logWeb;

		public static void Initialize(Dictionary<string, List<FileEntry>> entityTypes)
		{
			try
			{
				// Adds or replaces the "odata" entry; if construction throws, the failure is only
				// logged and requests for "odata" then get the no-such-service error.
				webServices["odata"] = new WebServices.Services.ODataService(entityTypes);
			}
			catch (Exception ex)
			{
				Tile0.OutProbe("Could not start the odata service: " + ex.Message);
			}
		}

		public static string ReceiveRequest(Belrelor.ManagedPWS web_pws, string request) {
			try {
				var jsonRequest = JObject.Parse(request);
				var function    = jsonRequest["function"]?.ToObject<RequestFunction>();
				if (function == null || string.IsNullOrEmpty(function.Class) || string.IsNullOrEmpty(function.Method))
					return Responses.CreateError("No function given.");

				ClaimsPrincipal claimsprincipal;
				// Class matches in any case, but Method must be exactly "login" or "refresh";
				// these requests may proceed without valid credentials.
				var isLoginRequest = string.Equals(function.Class, "system", StringComparison.InvariantCultureIgnoreCase) && (function.Method == "login" || function.Method == "refresh");
				// Rejection needs all three conditions: when no token keys are configured, failed
				// credentials do not block the request and claimsprincipal is passed on as null.
				if (!ConfirmDBConnection(jsonRequest, out claimsprincipal) && !isLoginRequest && Services.AuthenticationService.HasTokenService) {
					if (LogWeb) Tile0.OutProbe("Incorrect db login from " + (jsonRequest["user"]?.Value<string>() ?? "no user"));
					return Responses.CreateError("Incorrect db login");
				}

				// Credentials are blanked on jsonRequest itself, after ConfirmDBConnection has
				// read them; token is blanked only when present so no key is added, and login data
				// is blanked only in the logged copy.
				if (LogWeb) {
					jsonRequest["user"] = "";
					jsonRequest["password"] = "";
					if (jsonRequest["token"] != null) jsonRequest["token"] = "";
					var logged = (JObject)jsonRequest.DeepClone();
					if (isLoginRequest || function.Method == "login") logged["data"] = "";
					Tile0.OutProbe(logged.ToString());
				}

				if (webServices.TryGetValue(function.Class, out var service)) {
					var oppws = SetupOperationPWS(web_pws);
					try {
						// The payload comes from "data", falling back to "Content"; the finally
						// block makes web_pws current again even when the service throws.
						return service.Route(oppws, function.Method, (jsonRequest["data"] ?? jsonRequest["Content"]), claimsprincipal);
					}
					finally {
						CleanupOperationPWS(web_pws, oppws);
					}
				}
				Tile0.OutProbe("No service of type " + function.Class + ".");
				return Responses.CreateError("No service of type " + function.Class + ".");
			}
			catch (JsonReaderException) {
				return Responses.CreateError("Error parsing JSON.");
			}
			catch (Exception ex) {
				return Responses.CreateError("Unknown error: " + ex.Message);
			}
		}

		/// <summary>
		/// Confirms if the provided login request matches the server's setup
		/// </summary>
		/// <returns>If the request is correct.</returns>
		private static bool ConfirmDBConnection(JObject jsonRequest, out ClaimsPrincipal claimsPrincipal) {
			// A token is used only when present and the token keys exist; a non-string token value
			// then fails without trying user and password.
			if (jsonRequest["token"] is JValue token && Services.AuthenticationService.HasTokenService) {
				if (token.Value is string stringToken) {
					claimsPrincipal = Services.AuthenticationService.ConfirmAccessToken(stringToken);
					return claimsPrincipal != null;
				}
			}
			else {
				var devPass = Defusr.GetPref(IntPtr.Zero, 0, "WEBPASSWORD");
				var devUser = Defusr.GetPref(IntPtr.Zero, 0, "WEBUSER");
				// With no configured web user or password, password login always fails.
				if (devUser.Length == 0 || devPass.Length == 0) {
					claimsPrincipal = null;
					return false;
				}

				var user = jsonRequest["user"]?.Value<string>();
				var password = jsonRequest["password"]?.Value<string>();

				if (user == null || password == null) {
					claimsPrincipal = null;
					return false;
				}

				if (!(
					user == devUser &&
					password == devPass
				)) {
					claimsPrincipal = null;
					return false;
				}
				// Password logins get a fixed NameIdentifier claim, whereas token logins carry the
				// user id in the Name claim.
				claimsPrincipal = new ClaimsPrincipal();
				claimsPrincipal.AddIdentity(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "$$$WebUser") }));
				return true;
			}
			claimsPrincipal = null;
			return false;
		}

		/// <summary>
		/// Creates a PWS from the caller's, marks it in use, enables version stamping and makes it
		/// current; CleanupOperationPWS must follow to release it and make web_pws current again.
		/// </summary>
		private static Belrelor.ManagedPWS SetupOperationPWS(Belrelor.ManagedPWS web_pws) {
			var operation_pws = Belrelor.ManagedPWS.Create(web_pws);
			operation_pws.InUse += 1;
			operation_pws.Control14 |= PwsControl14Flags.fPwsVersionStamp;
			Belrelor.ManagedPWS.SetCurent(operation_pws);
			return operation_pws;
		}

		private static void CleanupOperationPWS(Belrelor.ManagedPWS web_pws, Belrelor.ManagedPWS oppws) {
			oppws.InUse -= 1;
			Belrelor.ManagedPWS.Destroy(oppws, null);
			Belrelor.ManagedPWS.SetCurent(web_pws);
		}
	}

	/// <summary>
	/// Builds the JSON envelope of every response: status is "success" or "error", with optional
	/// message, code and data properties.
	/// </summary>
	internal static class Responses {
		/// <summary>
		/// Serialized once at type initialization and reused for every caller.
		/// </summary>
		public static string Success { get; } = new JObject(new JProperty("status", "success")).ToString();

		public static string CreateError(string message)
			=> new JObject(
				new JProperty("status", "error"),
				new JProperty("message", message)
			).ToString();


		public static string CreateError<T>(T code, string message) where T : Enum
			=> new JObject(
				new JProperty("status", "error"),
				new JProperty("message", message),
				new JProperty("code", code)
			).ToString();

		public static string CreateError<T>(T code) where T : Enum
			=> new JObject(
				new JProperty("status", "error"),
				new JProperty("code", code)
			).ToString();

		public static string CreateError<T>(T code, string message, object data)
			where T : Enum
			=> new JObject(new JProperty("status", "error"),
				new JProperty("message", message),
				new JProperty("code", code),
				new JProperty("data", data)).ToString();

		public static string CreateSuccess(string message)
			=> new JObject(new JProperty("status", "success"),
				new JProperty("message", message)).ToString();

		public static string CreateSuccess(JToken data)
			=> new JObject(new JProperty("status", "success"),
				new JProperty("data", data)).ToString();

		public static string CreateSuccess(string message, JToken data)
			=> new JObject(new JProperty("status", "success"),
						   new JProperty("message", message),
						   new JProperty("data", data)).ToString();
	}
}
