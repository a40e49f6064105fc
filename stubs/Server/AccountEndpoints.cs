// Stand-in for the app's web server: accounts, logins, tokens, profiles and profile pictures.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.WebUtilities;

namespace LocalServer
{
	public sealed partial class Endpoints
	{
		readonly Store store;
		readonly Catalogue catalogue;

		Endpoints(Store store, Catalogue catalogue)
		{
			this.store = store;
			this.catalogue = catalogue;
		}

		public static void Map(WebApplication app, Store store, Catalogue catalogue)
		{
			var e = new Endpoints(store, catalogue);
			string[] any = { "GET", "POST", "PUT" };
			app.MapMethods("/api/Account", any, e.Account);
			app.MapMethods("/api/AccountDetails", any, e.AccountDetails);
			app.MapMethods("/api/AccountImage", any, e.AccountImage);
			app.MapMethods("/api/RecoverPassword", any, e.RecoverPassword);
			app.MapMethods("/api/ConfirmEmail", any, e.ConfirmEmail);
			app.MapMethods("/api/VerifyLogin", any, e.VerifyLogin);
			app.MapMethods("/api/Organization", any, e.Organization);
			e.MapGames(app, any);
			e.MapPlay(app, any);
			e.MapOutsideHosts(app);
		}

		static UserRecord Caller(HttpContext ctx)
		{
			return ctx.Items.TryGetValue("user", out object u) ? (UserRecord)u : null;
		}

		/// <summary>The caller's own record when its token belongs to userId; else null (and a 401 is written).</summary>
		async Task<UserRecord> Own(HttpContext ctx, string userId)
		{
			var caller = Caller(ctx);
			if (caller != null && Store.Same(caller.Id, userId)) return caller;
			await Reply.Fail(ctx, 401, "Unauthorised", caller == null ? "An AuthorizationToken is needed." : "The token belongs to another user.");
			return null;
		}

		/// <summary>
		/// Account: Facebook login (facebookId + facebookAccessToken: any pair is accepted, the user is found or made by
		/// facebook id), email login (email + password), email registration (email + password + firstName/lastName, or
		/// register=true), all answering {"Id","Token"}; or the account of userId (token of that user needed).
		/// Fields may come in the query, a form or a JSON object body; names are not case-sensitive.
		/// </summary>
		async Task Account(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string fbId = f.Get("facebookId"), fbToken = f.Get("facebookAccessToken");
			string email = (f.Get("email") ?? f.Get("login") ?? f.Get("userName"))?.Trim();
			string password = f.Get("password");
			string brand = f.Get("brand") ?? f.Get("brandName");
			string first = f.Get("firstName"), last = f.Get("lastName");
			bool register = !string.IsNullOrEmpty(first) || !string.IsNullOrEmpty(last) || string.Equals(f.Get("register"), "true", StringComparison.OrdinalIgnoreCase);

			if (fbId != null || fbToken != null)
			{
				if (string.IsNullOrEmpty(fbId) || string.IsNullOrEmpty(fbToken))
				{
					await Reply.Fail(ctx, 400, "BadRequest", "FacebookTokenInvalid");
					return;
				}
				string token;
				UserRecord u;
				// Neither value is checked with Facebook here. A facebookId that is not yet stored
				// always creates a new user, and that user only takes the given email if no other
				// account already uses it.
				lock (store.Sync)
				{
					u = store.Data.Users.FirstOrDefault(x => x.FacebookId == fbId);
					if (u == null)
					{
						u = store.NewUser(brand);
						u.FacebookId = fbId;
						u.FirstName = first ?? string.Empty;
						u.LastName = last ?? string.Empty;
						if (!string.IsNullOrEmpty(email) && store.UserByEmail(email) == null) u.Email = email;
					}
					token = store.IssueToken(u);
					store.Save();
				}
				await Reply.Json(ctx, Login(u, token));
				return;
			}

			if (!string.IsNullOrEmpty(email))
			{
				UserRecord u;
				string token = null, failure = null;
				lock (store.Sync)
				{
					u = store.UserByEmail(email);
					if (register && u == null)
					{
						if (!email.Contains("@")) failure = "InvalidEmail";
						else if (string.IsNullOrEmpty(password)) failure = "MissingPassword";
						else
						{
							u = store.NewUser(brand);
							u.Email = email;
							u.PasswordHash = Store.Hash(password);
							u.FirstName = first ?? string.Empty;
							u.LastName = last ?? string.Empty;
							string language = f.Get("languageCode");
							if (!string.IsNullOrEmpty(language)) u.LanguageCode = language;
						}
					}
					else if (u == null) failure = "UnknownEmail";
					else if (u.PasswordHash == null || u.PasswordHash != Store.Hash(password ?? string.Empty))
						failure = register ? "EmailAlreadyExists" : "IncorrectPassword";
					if (failure == null)
					{
						token = store.IssueToken(u);
						store.Save();
					}
				}
				if (failure != null)
					await Reply.Fail(ctx, failure == "EmailAlreadyExists" ? 409 : 400, failure == "EmailAlreadyExists" ? "Conflict" : "BadRequest", failure);
				else
					await Reply.Json(ctx, Login(u, token));
				return;
			}

			string userId = f.Get("userId");
			if (userId != null)
			{
				var own = await Own(ctx, userId);
				if (own == null) return;
				object profile;
				lock (store.Sync) profile = store.Profile(own, catalogue);
				await Reply.Json(ctx, profile);
				return;
			}
			await Reply.Fail(ctx, 400, "BadRequest", "Give facebookId and facebookAccessToken, email and password, or userId.");
		}

		static Dictionary<string, object> Login(UserRecord u, string token)
		{
			return new Dictionary<string, object> { { "Id", u.Id }, { "Token", token } };
		}

		/// <summary>AccountDetails: GET ?email= → true/false (address in use); GET ?userId= → profile; PUT ?userId=&amp;Data=(escaped query string) → update.</summary>
		async Task AccountDetails(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string userId = f.Get("userId");
			if (userId == null && f.Get("email") != null)
			{
				bool used;
				lock (store.Sync) used = store.UserByEmail(f.Get("email")) != null;
				await Reply.Json(ctx, used);
				return;
			}
			var own = await Own(ctx, userId);
			if (own == null) return;
			string data = f.Get("Data");
			if (HttpMethods.IsGet(ctx.Request.Method) || data == null)
			{
				object profile;
				lock (store.Sync) profile = store.Profile(own, catalogue);
				await Reply.Json(ctx, profile);
				return;
			}
			var values = QueryHelpers.ParseQuery(data.StartsWith("?") ? data : "?" + data)
				.ToDictionary(kv => kv.Key, kv => kv.Value.ToString(), StringComparer.OrdinalIgnoreCase);
			string V(string k) => values.TryGetValue(k, out string v) ? v : null;
			string email = V("email");
			bool conflict = false;
			lock (store.Sync)
			{
				var other = store.UserByEmail(email);
				if (other != null && other != own)
				{
					conflict = true;
					goto refused;
				}
				else if (!string.IsNullOrEmpty(email) && !Store.Same(email, own.Email))
				{
					own.Email = email.Trim();
					own.IsEmailConfirmed = false;
				}
				own.FirstName = V("firstName") ?? own.FirstName;
				own.LastName = V("lastName") ?? own.LastName;
				own.Description = V("description") ?? own.Description;
				own.GenderCode = V("genderCode") ?? own.GenderCode;
				own.LanguageCode = V("languageCode") ?? own.LanguageCode;
				own.PropertyBag = V("propertyBag") ?? own.PropertyBag;
				own.City = V("City") ?? own.City;
				own.Country = V("Country") ?? own.Country;
				if (DateTime.TryParse(V("birthdate"), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime birth)) own.Birthdate = birth;
				store.Save();
			refused:;
			}
			if (conflict)
				await Reply.Fail(ctx, 409, "Conflict", "EmailAlreadyExists");
			else
			{
				object profile;
				lock (store.Sync) profile = store.Profile(own, catalogue);
				await Reply.Json(ctx, profile);
			}
		}

		/// <summary>AccountImage?userId=: GET → the stored picture (a blank placeholder PNG for a catalogue author without one, else 404 when none); POST/PUT with the image as body → stored (token of that user).</summary>
		async Task AccountImage(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string userId = f.Get("userId");
			if (HttpMethods.IsGet(ctx.Request.Method))
			{
				byte[] picture;
				lock (store.Sync) store.Data.ProfilePictures.TryGetValue((userId ?? string.Empty).ToLowerInvariant(), out picture);
				if (picture != null) await Reply.Bytes(ctx, picture, "image/jpeg");
				else if (catalogue.IsAuthor(userId)) await Reply.Bytes(ctx, Png.Blank(100, 100), "image/png");
				else await Reply.NotFound(ctx, "Picture");
				return;
			}
			var own = await Own(ctx, userId);
			if (own == null) return;
			byte[] body = f.Content() ?? f.Parts.Values.FirstOrDefault();
			if (body == null || body.Length == 0)
			{
				await Reply.Fail(ctx, 400, "BadRequest", "No picture");
				return;
			}
			lock (store.Sync)
			{
				store.Data.ProfilePictures[own.Id.ToLowerInvariant()] = body;
				store.Save();
			}
			await Reply.Json(ctx, true);
		}

		/// <summary>RecoverPassword: ?email= → a reset mail is sent (UnknownEmail when no account); ?userId=&amp;oldpassword=&amp;password= → password changed (IncorrectPassword when the old one is wrong).</summary>
		async Task RecoverPassword(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string userId = f.Get("userId");
			if (userId == null)
			{
				string email = f.Get("email");
				bool known;
				lock (store.Sync)
				{
					var u = store.UserByEmail(email);
					known = u != null;
					if (known)
					{
						store.Data.Mails.Add(new MailRecord { UserId = u.Id, To = u.Email, Subject = "PasswordReset", Code = Code(), Time = DateTime.UtcNow });
						store.Save();
					}
				}
				if (known) await Reply.Json(ctx, true);
				else await Reply.Fail(ctx, 400, "BadRequest", "UnknownEmail");
				return;
			}
			var own = await Own(ctx, userId);
			if (own == null) return;
			string password = f.Get("password");
			bool ok;
			lock (store.Sync)
			{
				// A user whose PasswordHash is null, such as one made by a Facebook login, may set
				// a password without giving an old one. Otherwise the old password must hash to
				// the stored value.
				ok = !string.IsNullOrEmpty(password) && (own.PasswordHash == null || own.PasswordHash == Store.Hash(f.Get("oldpassword") ?? string.Empty));
				if (ok)
				{
					own.PasswordHash = Store.Hash(password);
					store.Save();
				}
			}
			if (ok) await Reply.Json(ctx, true);
			else await Reply.Fail(ctx, 400, "BadRequest", "IncorrectPassword");
		}

		/// <summary>ConfirmEmail?userId=: PUT/POST → a confirmation mail (with a code) is sent; GET with &amp;code= (the mail's link) → the address is confirmed.</summary>
		async Task ConfirmEmail(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string userId = f.Get("userId"), code = f.Get("code");
			if (HttpMethods.IsGet(ctx.Request.Method) && code != null)
			{
				bool ok;
				lock (store.Sync)
				{
					var u = store.User(userId);
					// Any ConfirmEmail code ever recorded for the user is accepted, not only the
					// latest one, and no age limit is checked.
					ok = u != null && store.Data.Mails.Any(m => m.UserId == u.Id && m.Subject == "ConfirmEmail" && m.Code == code);
					if (ok)
					{
						u.IsEmailConfirmed = true;
						store.Save();
					}
				}
				if (ok) await Reply.Text(ctx, "Email confirmed");
				else await Reply.Fail(ctx, 400, "BadRequest", "InvalidCode");
				return;
			}
			var own = await Own(ctx, userId);
			if (own == null) return;
			bool sent;
			lock (store.Sync)
			{
				sent = !string.IsNullOrEmpty(own.Email);
				if (sent)
				{
					// As with resets, the confirmation mail is only recorded in store.Data.Mails.
					// Its Code is what a later GET with &code= must match.
					store.Data.Mails.Add(new MailRecord { UserId = own.Id, To = own.Email, Subject = "ConfirmEmail", Code = Code(), Time = DateTime.UtcNow });
					store.Save();
				}
			}
			if (sent) await Reply.Json(ctx, true);
			else await Reply.Fail(ctx, 400, "BadRequest", "UnknownEmail");
		}

		/// <summary>VerifyLogin: 200 with "Valid" for a token it issued, else 200 with "401" (game_loader and bufferme look for "401" in the body).</summary>
		Task VerifyLogin(HttpContext ctx)
		{
			return Reply.Json(ctx, Caller(ctx) != null ? "Valid" : "401");
		}

		/// <summary>Organization: the caller's organization ids as one JSON string "id1,id2" ("" when none or not logged in).</summary>
		Task Organization(HttpContext ctx)
		{
			var u = Caller(ctx);
			string ids;
			lock (store.Sync) ids = u == null ? string.Empty : string.Join(",", u.OrganizationIds);
			return Reply.Json(ctx, ids);
		}

		static string Code()
		{
			// Eight random bytes give a code of 16 upper-case hex characters.
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
		}
	}
}
