/*
 * Handles the service's login and token renewal calls. Route picks a handler from the method name.
 * Login checks the name and password through Defusr.GetPriv and returns an access token and a
 * refresh token. Refresh confirms a refresh token and returns only a new access token. Both
 * handlers stop early with an error when AuthenticationService reports no token service, and both
 * build the user through GetUserInfo, so the user's id is the login name.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pilot.Direct.Messages;
using Pilot.Shared.Models;
using Belrelor;
using WebServices.Native;

namespace WebServices.Services
{
    internal class SystemService : IWebService
    {
        public string Route(ManagedPWS pws, string method, JToken data, ClaimsPrincipal claimsPrincipal)
        {
            // Method names are matched exactly and case-sensitively; any other string falls
            // through to the error reply.
            switch (method)
            {
                case "login":
                    return Login(pws, data);
                case "refresh":
                    return Refresh(pws, data);
                default:
                    return Responses.CreateError("No function given.");
            }
        }

        private string Refresh(ManagedPWS pws, JToken data)
        {
            if (!AuthenticationService.HasTokenService)
            {
                return Responses.CreateError("Unsupported login method.");
            }

            // The whole token payload is passed in its string form, and the user id is read from
            // the Name claim of the confirmed principal.
            var claim = AuthenticationService.ConfirmRefreshToken(data.ToString()).FindFirst(ClaimTypes.Name);

            if (claim != null)
            {
                // The user rebuilt here has only the id and the fixed "User" role; the privileges
                // found at login are not carried over.
                var (accessToken, accessExpires) = AuthenticationService.CreateAccessTokenForUser(GetUserInfo(claim.Value));

                return Responses.CreateSuccess(
                    JObject.FromObject(
                        new RefreshResponse
                        {
                            AccessToken = accessToken,
                            AccessExpires = accessExpires
                        }));
            }

            return Responses.CreateError("Bad token or no user");
        }

        private string Login(ManagedPWS pws, JToken data)
        {
            if (!AuthenticationService.HasTokenService)
            {
                return Responses.CreateError("Unsupported login method.");
            }

            var userLogin = data.ToObject<UserLogin>();
            // An empty username is refused, but an empty password passes this check; only a null
            // password is rejected.
            if (userLogin == null || string.IsNullOrEmpty(userLogin.Username) || userLogin.Password == null)
            {
                return Responses.CreateError("No login info");
            }

            if (CheckLogin(userLogin.Username, userLogin.Password, out var user))
            {
                var (token, tokenExpires) = AuthenticationService.CreateAccessTokenForUser(user);
                // The refresh token is tied to the user id alone, which GetUserInfo set to the
                // login name.
                var (refreshToken, refreshExpires) = AuthenticationService.CreateRefreshTokenForUser(user.Id);


                return Responses.CreateSuccess(
                    "Success",
                    JObject.FromObject(
                        new LoginResponse
                        {
                            User = user,
                            AccessToken = token,
                            AccessExpires = tokenExpires,
                            RefreshToken = refreshToken,
                            RefreshExpires = refreshExpires
                        }));
            }

            return Responses.CreateError("Incorrect login");
        }

        /// <summary>
        /// Every user gets the same "User" role, and the id is whatever string is passed in.
        /// </summary>
        private User GetUserInfo(string userId)
        {
            return (new User
            {
                Id = userId,
                Role = "User"
            });
        }

        private bool CheckLogin(string userName, string password, out User user)
        {
            // On success the privileges returned through modsPrivs are attached to the user; on
            // failure user is set to null so the out parameter is always assigned.
            if (Defusr.GetPriv(userName, password, out var modsPrivs))
            {
                user = GetUserInfo(userName);
                user.ModsPrivs = modsPrivs;
                return true;
            }

            user = null;
            return false;
        }
    }
}
