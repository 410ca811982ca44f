/*
 * Contract that dispatches a named method with JSON data and the caller's claims, returning a
 * string.
 */
using System.Security.Claims;
using Belrelor;

namespace WebServices.Services {
  using Newtonsoft.Json.Linq;

  interface IWebService {
    string Route(ManagedPWS pws, string method, JToken data, ClaimsPrincipal claimsPrincipal);
  }
}
