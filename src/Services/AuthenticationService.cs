/*
 * Issues and validates HMAC-SHA256 signed JWTs: one-hour access tokens and three-month refresh
 * tokens, each signed with its own key from the JWTKEY_ACCESS or JWTKEY_REFRESH preference. Both
 * kinds carry the user id as the Name claim plus a RevokeId claim, and both must match the same
 * fixed issuer and audience. HasTokenService reports whether both keys are configured. The Confirm
 * methods return null rather than throwing for unreadable, expired or otherwise invalid tokens, so
 * a null principal means rejection.
 */
using Microsoft.IdentityModel.Tokens;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Principal;
using System.Text;
using WebServices.Native;

namespace WebServices.Services {
	static class AuthenticationService {

		// "constants"
		public static string GetIssuer() => "Pilot";
		/// <summary>
		/// Issuer and audience are written into every token and must match exactly on validation,
		/// so changing either rejects all outstanding tokens.
		/// </summary>
		public static string GetAudience() => "CompanyDatabaseName";
		/// <summary>
		/// Each call yields a new random Guid, so every issued token carries a distinct revoke id.
		/// </summary>
		public static Guid GetAccessRevokeId(string userName) => Guid.NewGuid();
		public static Guid GetRefreshRevokeId(string userName) => Guid.NewGuid();
		public static string RevokeId { get; } = "RevokeId";

		/// <summary>
		/// True only when both signing-key preferences are non-empty; the preferences are read on
		/// every access, not cached.
		/// </summary>
		public static bool HasTokenService {
			get {
				var key_token = Defusr.GetPref(IntPtr.Zero, 0, "JWTKEY_ACCESS");
				var key_refresh = Defusr.GetPref(IntPtr.Zero, 0, "JWTKEY_REFRESH");
				return !string.IsNullOrEmpty(key_token) && !string.IsNullOrEmpty(key_refresh);
			}
		}

		/// <summary>
		/// The preference string becomes key bytes through ASCII encoding, so any non-ASCII
		/// characters are replaced by '?' before use as the HMAC key.
		/// </summary>
		public static SecurityKey GetJwtAccessKey() {
			var keyStr = Defusr.GetPref(IntPtr.Zero, 0, "JWTKEY_ACCESS");
			return new SymmetricSecurityKey(Encoding.ASCII.GetBytes(keyStr));
		}

		public static SecurityKey GetJwtRefreshKey() {
			var keyStr = Defusr.GetPref(IntPtr.Zero, 0, "JWTKEY_REFRESH");
			return new SymmetricSecurityKey(Encoding.ASCII.GetBytes(keyStr));
		}

		/// <summary>
		/// Returns the compact JWT string with its expiry, one hour from now in UTC; the user's Id
		/// becomes the Name claim that ConfirmAccessToken later requires.
		/// </summary>
		public static (string, DateTime) CreateAccessTokenForUser(Pilot.Shared.Models.User user) {
			var signingKey = GetJwtAccessKey();
			var tokenHandler = new JwtSecurityTokenHandler();
			var expires = DateTime.UtcNow.AddHours(1);
			var tokenDescriptor = new SecurityTokenDescriptor();
			tokenDescriptor.Subject = new ClaimsIdentity(new Claim[] { new Claim(ClaimTypes.Name, user.Id.ToString()), new Claim(RevokeId, GetAccessRevokeId(user.Id).ToString()) });
			tokenDescriptor.Expires = expires;
			tokenDescriptor.Audience = AuthenticationService.GetAudience();
			tokenDescriptor.Issuer = AuthenticationService.GetIssuer();
			tokenDescriptor.IssuedAt = DateTime.UtcNow;
			tokenDescriptor.SigningCredentials = new SigningCredentials(signingKey, SecurityAlgorithms.HmacSha256Signature);
			var token = tokenHandler.CreateToken(tokenDescriptor);
			string tokenString = tokenHandler.WriteToken(token);
			return ( tokenString, expires );
		}

		/// <summary>
		/// Same shape as the access token but valid for three months and signed with the refresh
		/// key, so it validates through ConfirmRefreshToken, not ConfirmAccessToken, unless both
		/// preferences hold the same key.
		/// </summary>
		public static (string, DateTime) CreateRefreshTokenForUser(string userId) {
			var signingKey = GetJwtRefreshKey();
			var expires = DateTime.UtcNow.AddMonths(3);
			var tokenDescriptor = new SecurityTokenDescriptor();
			tokenDescriptor.Subject = new ClaimsIdentity(new Claim[] { new Claim(ClaimTypes.Name, userId.ToString()), new Claim(RevokeId, GetRefreshRevokeId(userId).ToString()) });
			tokenDescriptor.Expires = expires;
			tokenDescriptor.Audience = AuthenticationService.GetAudience();
			tokenDescriptor.Issuer = AuthenticationService.GetIssuer();
			tokenDescriptor.IssuedAt = DateTime.UtcNow;
			tokenDescriptor.SigningCredentials = new SigningCredentials(signingKey, SecurityAlgorithms.HmacSha256Signature);
			JwtSecurityTokenHandler tokenHandler = new JwtSecurityTokenHandler();
			var token = tokenHandler.CreateToken(tokenDescriptor);
			string tokenString = tokenHandler.WriteToken(token);
			return (tokenString, expires);
		}

		/// <summary>
		/// Returns null when the string is not a JWT, fails the signature, issuer, audience or
		/// lifetime checks, or lacks the Name or RevokeId claim; only SecurityTokenException and
		/// its subclasses are caught, other exceptions propagate.
		/// </summary>
		public static ClaimsPrincipal ConfirmRefreshToken(string token) {
			JwtSecurityTokenHandler tokenHandler = new JwtSecurityTokenHandler();
			if (tokenHandler.CanReadToken(token)) {
				try {
					var signingKey = GetJwtRefreshKey();
					ClaimsPrincipal claimsPrincipal = tokenHandler.ValidateToken(token, new TokenValidationParameters { ValidAudience = GetAudience(), ValidIssuer = GetIssuer(), IssuerSigningKey = signingKey, RequireExpirationTime = true, RequireAudience = true, RequireSignedTokens = true }, out SecurityToken validatedToken);
					var userId = claimsPrincipal.FindFirst(ClaimTypes.Name);
					var revokeId = claimsPrincipal.FindFirst(RevokeId);
					if (userId == null || revokeId == null || IsRevoked(userId.Value, revokeId.Value))
						return null;
					return claimsPrincipal;
				}
				catch (SecurityTokenException) {
					return null;
				}
			}
			return null;
		}

		/// <summary>
		/// Mirrors ConfirmRefreshToken but validates against the access key; the returned
		/// principal's Name claim holds the user id.
		/// </summary>
		public static ClaimsPrincipal ConfirmAccessToken(string token) {
			var tokenHandler = new JwtSecurityTokenHandler();
			if (tokenHandler.CanReadToken(token)) {
				try {
					var signingKey = GetJwtAccessKey();
					ClaimsPrincipal claimsPrincipal = tokenHandler.ValidateToken(token, new TokenValidationParameters { ValidAudience = GetAudience(), ValidIssuer = GetIssuer(), IssuerSigningKey = signingKey, RequireExpirationTime = true, RequireAudience = true, RequireSignedTokens = true }, out SecurityToken validatedToken);
					var userId = claimsPrincipal.FindFirst(ClaimTypes.Name);
					var revokeId = claimsPrincipal.FindFirst(RevokeId);
					if (userId == null || revokeId == null || IsRevoked(userId.Value, revokeId.Value))
						return null;
					return claimsPrincipal;
				}
				catch (SecurityTokenException) {
					return null;
				}
			}
			return null;
		}

		/// <summary>
		/// Consulted by both Confirm methods after validation; as written it returns false for
		/// every pair.
		/// </summary>
		private static bool IsRevoked(string userId, string revokeId) {
			return false;
		}

	}
}
