// Stand-in for the app's web server: connection check, brand settings, catalogue, game details, zips, passwords, purchases, images.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace LocalServer
{
	public sealed partial class Endpoints
	{
		/// <summary>The text checkinternet looks for in Check/Get's answer.</summary>
		public const string AliveText = "joo is alive";

		void MapGames(WebApplication app, string[] any)
		{
			app.MapMethods("/api/Check/Get", any, ctx => Reply.Json(ctx, AliveText));
			app.MapMethods("/api/BrandConfig", any, BrandConfig);
			app.MapMethods("/api/GameList/{kind}", any, GameList);
			app.MapMethods("/api/GameList", any, GameList);
			app.MapMethods("/api/GameDetails", any, GameDetails);
			app.MapMethods("/api/CompiledGame", any, CompiledGame);
			app.MapMethods("/api/GameCheckPassword", any, GameCheckPassword);
			app.MapMethods("/api/GamePurchase", any, GamePurchase);
			app.MapMethods("/api/GameImage", any, GameImage);
			app.MapMethods("/api/GameSuggestions/details", any, GameSuggestions);
			app.MapGet("/appwebpages/{page}", FrontPage);
		}

		/// <summary>BrandConfig: the lines of SampleData/BrandConfig.txt ("Brand_Key = value") as XmlSerializer writes a List&lt;string&gt;.</summary>
		Task BrandConfig(HttpContext ctx)
		{
			string file = Path.Combine(catalogue.Root, "SampleData", "BrandConfig.txt");
			var lines = File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).ToList() : new List<string>();
			var text = new Reply.Utf8StringWriter();
			new XmlSerializer(typeof(List<string>)).Serialize(text, lines);
			return Reply.Text(ctx, text.ToString(), "application/xml; charset=utf-8");
		}

		/// <summary>
		/// GameList/applist (also /professional, /community: the same list): the catalogue, filtered by search (name and
		/// description), gameType, gameCategory, languageFilter (comma lists), latitude+longitude+maxDistance (km), take.
		/// </summary>
		async Task GameList(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string search = f.Get("search")?.Trim();
			var types = List(f.Get("gameType"));
			var categories = List(f.Get("gameCategory"));
			var languages = List(f.Get("languageFilter"));
			bool near = Number(f.Get("latitude"), out double lat) & Number(f.Get("longitude"), out double lon);
			if (!Number(f.Get("maxDistance"), out double range)) range = 60;
			int take = int.TryParse(f.Get("take"), out int t) && t > 0 ? t : int.MaxValue;
			string apiBase = Reply.ApiBase(ctx);
			var list = new List<object>();
			foreach (var e in catalogue.Entries)
			{
				if (!string.IsNullOrEmpty(search) && !Matches(e, search)) continue;
				if (types.Count > 0 && !types.Contains(Catalogue.Str(e, "Type") ?? string.Empty)) continue;
				if (categories.Count > 0 && !(e.TryGetValue("GameCategories", out object c) && c is List<object> cl && cl.Any(x => categories.Contains(Convert.ToString(x))))) continue;
				if (languages.Count > 0 && !List(Catalogue.Str(e, "Languages")).Overlaps(languages)) continue;
				if (near && !(e.TryGetValue("Location", out object l) && l is Dictionary<string, object> loc &&
					Distance(lat, lon, Convert.ToDouble(loc["Latitude"]), Convert.ToDouble(loc["Longitude"])) <= range)) continue;
				list.Add(catalogue.Describe(e, store, apiBase));
				if (list.Count >= take) break;
			}
			await Reply.Json(ctx, list);
		}

		static bool Matches(Dictionary<string, object> e, string search)
		{
			string all = Catalogue.Str(e, "Name") + " " + Catalogue.Str(e, "AllNames") + " " + Catalogue.Str(e, "Description");
			return search.Split(' ', StringSplitOptions.RemoveEmptyEntries).All(w => all.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0);
		}

		static HashSet<string> List(string text)
		{
			return new HashSet<string>((text ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries), StringComparer.OrdinalIgnoreCase);
		}

		static bool Number(string text, out double value)
		{
			return double.TryParse((text ?? string.Empty).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		static double Distance(double lat1, double lon1, double lat2, double lon2)
		{
			double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLon = (lon2 - lon1) * r;
			double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
			return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
		}

		/// <summary>GameDetails?id=: the catalogue entry with its computed values (FileSize = byte count of CompiledGame's zip).</summary>
		async Task GameDetails(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			var e = catalogue.Find(f.Get("id"));
			if (e == null) await Reply.NotFound(ctx, "Game");
			else await Reply.Json(ctx, catalogue.Describe(e, store, Reply.ApiBase(ctx)));
		}

		/// <summary>
		/// CompiledGame?id=&amp;LanguageCode=&amp;quality=[&amp;password=]: the game's zip. Refused as DownloadAndDecompress reads it:
		/// 401 "Unauthorised" without the right password or for a priced game nobody paid for, 410 "Gone" after its
		/// LockTime, 400 "BadRequest" before its UnlockTime.
		/// </summary>
		async Task CompiledGame(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			var e = catalogue.Find(f.Get("id"));
			if (e == null)
			{
				await Reply.NotFound(ctx, "Game");
				return;
			}
			string id = Catalogue.Str(e, "Id");
			string password = Catalogue.Password(e);
			if (!string.IsNullOrEmpty(password) && f.Get("password") != password)
			{
				await Reply.Fail(ctx, 401, "Unauthorised", "PasswordNeeded");
				return;
			}
			if (Catalogue.IsPriced(e) && !Bought(id, Caller(ctx)))
			{
				await Reply.Fail(ctx, 401, "Unauthorised", "NotPurchased");
				return;
			}
			if (Time(e, "LockTime") is DateTime locked && locked < DateTime.UtcNow)
			{
				await Reply.Fail(ctx, 410, "Gone", "GameClosed");
				return;
			}
			if (Time(e, "UnlockTime") is DateTime unlock && unlock > DateTime.UtcNow)
			{
				await Reply.Fail(ctx, 400, "BadRequest", "GameNotOpenYet");
				return;
			}
			byte[] zip = catalogue.Zip(e);
			lock (store.Sync)
			{
				store.Data.Downloads.TryGetValue(id.ToLowerInvariant(), out long n);
				store.Data.Downloads[id.ToLowerInvariant()] = n + 1;
				store.Save();
			}
			await Reply.Bytes(ctx, zip, "application/zip");
		}

		static DateTime? Time(Dictionary<string, object> e, string key)
		{
			return DateTime.TryParse(Catalogue.Str(e, key), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime d) ? d : null;
		}

		bool Bought(string gameId, UserRecord user)
		{
			lock (store.Sync)
				return store.Data.Purchases.Any(p => p.Accepted && Store.Same(p.GameId, gameId) && user != null && Store.Same(p.UserId, user.Id));
		}

		/// <summary>GameCheckPassword?id=&amp;languageCode=&amp;password=: the JSON string "valid" or "invalid".</summary>
		async Task GameCheckPassword(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			var e = catalogue.Find(f.Get("id"));
			if (e == null)
			{
				await Reply.NotFound(ctx, "Game");
				return;
			}
			string password = Catalogue.Password(e);
			await Reply.Json(ctx, string.IsNullOrEmpty(password) || f.Get("password") == password ? "valid" : "invalid");
		}

		/// <summary>
		/// GamePurchase: GET ?GameId=&amp;MachineId= → "UserCanPlay" (free game), "AlreadyBought" (paid) or "NotBought".
		/// PUT (a store receipt as field Content) → recorded and refused: there is no store here to confirm a payment.
		/// </summary>
		async Task GamePurchase(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string gameId = f.Get("GameId") ?? f.Get("id");
			var e = catalogue.Find(gameId);
			if (HttpMethods.IsGet(ctx.Request.Method))
			{
				if (e == null) await Reply.NotFound(ctx, "Game");
				else await Reply.Json(ctx, !Catalogue.IsPriced(e) ? "UserCanPlay" : Bought(gameId, Caller(ctx)) ? "AlreadyBought" : "NotBought");
				return;
			}
			lock (store.Sync)
			{
				store.Data.Purchases.Add(new PurchaseRecord
				{
					GameId = gameId, UserId = Caller(ctx)?.Id ?? f.Get("UserId"), MachineId = f.Get("MachineId"),
					Query = ctx.Request.QueryString.Value, Receipt = f.Content(), Accepted = false, Time = DateTime.UtcNow,
				});
				store.Save();
			}
			await Reply.Fail(ctx, 400, "BadRequest", "ReceiptNotValid");
		}

		/// <summary>GameImage?id=[&amp;orientation=Landscape|Portrait][&amp;imageStyle=...]: the game's image (a blank placeholder PNG unless its folder holds GameImage.png/.jpg).</summary>
		async Task GameImage(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			var e = catalogue.Find(f.Get("id"));
			if (e == null)
			{
				await Reply.NotFound(ctx, "Game");
				return;
			}
			bool portrait = string.Equals(f.Get("orientation"), "Portrait", StringComparison.OrdinalIgnoreCase);
			byte[] image = catalogue.Image(e, portrait, out string type);
			await Reply.Bytes(ctx, image, type);
		}

		/// <summary>GameSuggestions/details?gameId=&amp;BrandName=: up to five other games, each as GameDetails answers it.</summary>
		async Task GameSuggestions(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string id = f.Get("gameId");
			string apiBase = Reply.ApiBase(ctx);
			var list = catalogue.Entries.Where(e => !Store.Same(Catalogue.Str(e, "Id"), id)).Take(5)
				.Select(e => (object)catalogue.Describe(e, store, apiBase)).ToList();
			await Reply.Json(ctx, list);
		}

		/// <summary>/appwebpages/frontpage_&lt;lang&gt;.html (checkinternet's front page; BrandData's prod_blob_link points here): SampleData/appwebpages, English when the language has none.</summary>
		async Task FrontPage(HttpContext ctx)
		{
			string page = Path.GetFileName((string)ctx.Request.RouteValues["page"] ?? string.Empty);
			string folder = Path.Combine(catalogue.Root, "SampleData", "appwebpages");
			string file = Path.Combine(folder, page);
			if (!File.Exists(file) && page.StartsWith("frontpage_")) file = Path.Combine(folder, "frontpage_en.html");
			if (!File.Exists(file)) await Reply.NotFound(ctx, "Page");
			else await Reply.Text(ctx, File.ReadAllText(file), "text/html; charset=utf-8");
		}
	}
}
