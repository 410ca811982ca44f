/*
 * Test helper: starts the example host once (stand-in, settings, seed data, Initialize) and sends
 * requests through WebResponder.ReceiveRequest as the host does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Belrelor;
using Newtonsoft.Json.Linq;
using WebServices;
using WebServices.Models.OData;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebServices.Tests
{
	public static class Web
	{
		public static readonly Dictionary<string, List<FileEntry>> EntityTypes =
			ExampleHost.Start(Path.Combine(AppContext.BaseDirectory, "settings.json"), Path.Combine(AppContext.BaseDirectory, "data.json"));

		public static string Raw(string request)
		{
			_ = EntityTypes;
			return WebResponder.ReceiveRequest(new ManagedPWS(1), request);
		}

		public static JObject Send(JObject request) => JObject.Parse(Raw(request.ToString()));

		/// <summary>A request with the web user's login, or with a token when one is given.</summary>
		public static JObject Call(string service, string method, JToken data, string token = null)
		{
			var request = new JObject { ["function"] = new JObject { ["Class"] = service, ["Method"] = method }, ["data"] = data };
			if (token == null)
			{
				request["user"] = "webuser";
				request["password"] = "webpass";
			}
			else
				request["token"] = token;
			return Send(request);
		}

		public static JToken Ok(string service, string method, JToken data)
		{
			var response = Call(service, method, data);
			Assert.True((string)response["status"] == "success", response.ToString());
			return response["data"];
		}

		public static string Error(string service, string method, JToken data) => Error(Call(service, method, data));

		public static string Error(JObject response)
		{
			Assert.True((string)response["status"] == "error", response.ToString());
			return (string)response["message"];
		}
	}
}
