// Stand-in for the app's web server: the game catalogue (SampleData/games.json), the game zips and images.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Xml;

namespace LocalServer
{
	/// <summary>
	/// games.json is a list of entries. Each entry's keys are served as they are, except the server's own:
	/// "Content" (folder under SampleGames, default the Id), "Password" (download/check password),
	/// "Rewards" ({"EndOfGameReward": {...}, "ChallengeRewards": [{"ChallengeId", "ChallengeReward": {...}}]}).
	/// Computed on each answer: FileSize, ChallengeCount, Downloads, Rating, IsPasswordProtected,
	/// GameImageLink, ImageUris, Author.ImageUris, AllNames.
	/// </summary>
	public sealed class Catalogue
	{
		static readonly string[] Private = { "Content", "Password", "Rewards" };

		public readonly string Root;
		public readonly List<Dictionary<string, object>> Entries;
		readonly Dictionary<string, (string Stamp, byte[] Zip)> zips = new Dictionary<string, (string, byte[])>();

		public Catalogue(string root)
		{
			Root = root;
			string file = Path.Combine(root, "SampleData", "games.json");
			// The catalogue comes only from local files. It holds the games.json entries first,
			// then one generated entry per SampleGames folder, in ordinal name order, that no
			// entry names as its Id or its Content.
			Entries = File.Exists(file)
				? ((List<object>)Reply.ToPlain(JsonDocument.Parse(File.ReadAllText(file)).RootElement)).Cast<Dictionary<string, object>>().ToList()
				: new List<Dictionary<string, object>>();
			string games = Path.Combine(root, "SampleGames");
			if (Directory.Exists(games))
				foreach (string dir in Directory.GetDirectories(games).OrderBy(d => d, StringComparer.Ordinal))
					if (Find(Path.GetFileName(dir)) == null && !Entries.Any(e => Str(e, "Content") == Path.GetFileName(dir)))
					{
						var entry = FromDefinition(Path.GetFileName(dir), Path.Combine(dir, "GameDefinition.xml"));
						if (entry != null) Entries.Add(entry);
					}
		}

		/// <summary>A free catalogue entry for a content folder games.json does not list, from its GameDefinition.xml attributes.</summary>
		static Dictionary<string, object> FromDefinition(string id, string file)
		{
			if (!File.Exists(file)) return null;
			var doc = new XmlDocument();
			try { doc.Load(file); }
			catch (XmlException) { return null; }
			var root = doc.DocumentElement;
			string A(string name) => root.GetAttribute(name);
			string name = A("Name").Length > 0 ? A("Name") : id;
			string language = A("LanguageCode").Length > 0 ? A("LanguageCode") : "en";
			var at = A("StartLocation").Split(',');
			bool located = at.Length == 2 & double.TryParse(at[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double lat)
				& double.TryParse(at.Length == 2 ? at[1] : string.Empty, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double lon);
			int.TryParse(A("TimeLimit"), out int seconds);
			string intro = root.SelectSingleNode("GameStoryBoard/Pages/Text")?.InnerText;
			// Every game made from a folder gets the same fixed sample author and a Free price,
			// whatever else its GameDefinition.xml holds.
			return new Dictionary<string, object>
			{
				{ "Id", id }, { "Name", name }, { "AllNames", name }, { "Description", string.IsNullOrEmpty(intro) ? name : intro },
				{ "Languages", language }, { "AllLanguages", language }, { "LanguageCode", language },
				{ "Type", A("Type") }, { "Difficulty", A("Difficulty") }, { "GameCategories", new List<object>() }, { "Tools", new List<object>() },
				{ "Duration", seconds > 0 ? "PT" + (seconds / 60) + "M" : null }, { "OpeningDays", new List<object>() },
				{ "OpenFrom", null }, { "OpenTill", null }, { "LockTime", null }, { "UnlockTime", null },
				{ "Location", located ? new Dictionary<string, object> { { "Latitude", lat }, { "Longitude", lon } } : null },
				{ "PriceInfo", new Dictionary<string, object> { { "PriceLevel", "Free" } } },
				{ "LatestRevision", 1L }, { "PublicRevision", 1L },
				{ "Author", new Dictionary<string, object> { { "Id", "99999999-9999-9999-9999-999999999999" }, { "FirstName", "sample" }, { "LastName", "author" }, { "Description", string.Empty } } },
			};
		}

		public Dictionary<string, object> Find(string id)
		{
			if (string.IsNullOrEmpty(id)) return null;
			return Entries.FirstOrDefault(e => string.Equals(Str(e, "Id"), id.Trim(), StringComparison.OrdinalIgnoreCase));
		}

		public static string Str(Dictionary<string, object> e, string key)
		{
			return e != null && e.TryGetValue(key, out object v) && v != null ? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : null;
		}

		public static string Password(Dictionary<string, object> e)
		{
			return Str(e, "Password");
		}

		public static bool IsPriced(Dictionary<string, object> e)
		{
			var price = e.TryGetValue("PriceInfo", out object p) ? p as Dictionary<string, object> : null;
			string level = Str(price, "PriceLevel");
			return !string.IsNullOrEmpty(level) && level != "Free";
		}

		public int GamesBy(string userId)
		{
			return Entries.Count(e => e.TryGetValue("Author", out object a) && Store.Same(Str(a as Dictionary<string, object>, "Id"), userId));
		}

		public string ContentFolder(Dictionary<string, object> e)
		{
			return Path.Combine(Root, "SampleGames", Str(e, "Content") ?? Str(e, "Id"));
		}

		/// <summary>The game's folder zipped, files at the zip root (GameDefinition.xml first level). Made again when the folder changes.</summary>
		public byte[] Zip(Dictionary<string, object> e)
		{
			string folder = ContentFolder(e);
			var files = Directory.Exists(folder)
				? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToList()
				: new List<string>();
			string stamp = string.Join("|", files.Select(f => f + ":" + new FileInfo(f).Length + ":" + File.GetLastWriteTimeUtc(f).Ticks));
			lock (zips)
			{
				// The cached zip is reused only while every file's path, size and write time are
				// unchanged. Entries get one fixed write time, so an unchanged folder zips to the
				// same bytes.
				if (zips.TryGetValue(folder, out var cached) && cached.Stamp == stamp) return cached.Zip;
				var ms = new MemoryStream();
				using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				{
					foreach (string f in files)
					{
						var entry = zip.CreateEntry(Path.GetRelativePath(folder, f).Replace('\\', '/'), CompressionLevel.Optimal);
						entry.LastWriteTime = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero);
						using var to = entry.Open();
						using var from = File.OpenRead(f);
						from.CopyTo(to);
					}
					// The download code only unzips archives of 1 KB or more; a tiny sample is padded with an archive comment.
					if (ms.Length < 1100) zip.Comment = new string(' ', 1100 - (int)ms.Length);
				}
				byte[] bytes = ms.ToArray();
				zips[folder] = (stamp, bytes);
				return bytes;
			}
		}

		public int ChallengeCount(Dictionary<string, object> e)
		{
			string def = Path.Combine(ContentFolder(e), "GameDefinition.xml");
			if (!File.Exists(def)) return 0;
			try
			{
				var doc = new XmlDocument();
				doc.Load(def);
				return doc.SelectNodes("GameDefinition/ChallengeRoutes/*/Challenges/*").Count;
			}
			catch (XmlException)
			{
				return 0;
			}
		}

		/// <summary>The image a game shows: GameImage.png/.jpg in its folder, else a blank placeholder.</summary>
		public byte[] Image(Dictionary<string, object> e, bool portrait, out string contentType)
		{
			foreach (string name in new[] { "GameImage.png", "GameImage.jpg" })
			{
				string path = Path.Combine(ContentFolder(e), name);
				if (File.Exists(path))
				{
					contentType = name.EndsWith(".png") ? "image/png" : "image/jpeg";
					return File.ReadAllBytes(path);
				}
			}
			contentType = "image/png";
			return portrait ? Png.Blank(90, 160) : Png.Blank(160, 90);
		}

		/// <summary>Whether the user is the author of a catalogue entry (an author without a stored picture is shown a blank placeholder).</summary>
		public bool IsAuthor(string userId)
		{
			return Entries.Any(e => e.TryGetValue("Author", out object a) && a is Dictionary<string, object> author && Store.Same(Str(author, "Id"), userId));
		}

		/// <summary>The entry as GameList and GameDetails answer it.</summary>
		public Dictionary<string, object> Describe(Dictionary<string, object> e, Store store, string apiBase)
		{
			var d = (Dictionary<string, object>)Reply.Clone(e);
			foreach (string k in Private) d.Remove(k);
			string id = Str(e, "Id");
			string image = apiBase + "GameImage?id=" + id;
			d["IsPasswordProtected"] = !string.IsNullOrEmpty(Password(e));
			d["FileSize"] = (long)Zip(e).Length;
			d["ChallengeCount"] = (long)ChallengeCount(e);
			d["GameImageLink"] = image + "&orientation=Landscape";
			d["ImageUris"] = new List<object>
			{
				new Dictionary<string, object> { { "Uri", image + "&orientation=Portrait" } },
				new Dictionary<string, object> { { "Uri", image + "&orientation=Landscape" } },
			};
			if (!d.ContainsKey("AllNames")) d["AllNames"] = Str(e, "Name");
			if (!d.ContainsKey("PublicRevision") && d.ContainsKey("LatestRevision")) d["PublicRevision"] = d["LatestRevision"];
			if (d.TryGetValue("Author", out object a) && a is Dictionary<string, object> author)
				author["ImageUris"] = new List<object> { new Dictionary<string, object> { { "Uri", apiBase + "AccountImage?userId=" + Str(author, "Id") } } };
			lock (store.Sync)
			{
				// Downloads and Rating come from this server's local store. Rating is left out
				// when the game has no ratings, and is otherwise the plain mean, so scores 4 and 5
				// give 4.5.
				d["Downloads"] = store.Data.Downloads.TryGetValue(id.ToLowerInvariant(), out long n) ? n : 0L;
				var ratings = store.Data.Ratings.Where(r => Store.Same(r.GameId, id)).ToList();
				if (ratings.Count > 0) d["Rating"] = ratings.Average(r => (double)r.Score);
			}
			return d;
		}
	}

	/// <summary>A plain PNG encoder for blank placeholder images.</summary>
	public static class Png
	{
		static uint[] table;

		public static byte[] Blank(int width, int height)
		{
			var raw = new byte[(width * 3 + 1) * height];
			// Each row is a 0 filter byte followed by width×3 bytes of 0xD8. A 100×100 placeholder
			// therefore has 301-byte rows and 30100 raw bytes, all one colour.
			for (int i = 0; i < raw.Length; i++) raw[i] = (i % (width * 3 + 1)) == 0 ? (byte)0 : (byte)0xD8;
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[12 + data.Length];
			BigEndian(b, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			BigEndian(b, 8 + data.Length, Crc(b, 4, 4 + data.Length));
			s.Write(b, 0, b.Length);
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static uint Crc(byte[] b, int start, int count)
		{
			if (table == null)
			{
				var t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				table = t;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = start; i < start + count; i++) crc = table[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
