// Stand-in for the app's web server: what it stores (users, tokens, stats, scores, ratings, answers, pictures...) and what it computes from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace LocalServer
{
	public sealed class UserRecord
	{
		public string Id;
		public string Email;
		public string PasswordHash;
		public string FirstName = string.Empty;
		public string LastName = string.Empty;
		public string FacebookId;
		public string Description;
		public string GenderCode;
		public string LanguageCode = "en";
		public string PropertyBag;
		public string City;
		public string Country;
		public string Brand;
		public DateTime? Birthdate;
		public DateTime CreationDate;
		public DateTime? LastLoggedIn;
		public bool IsAdmin;
		public bool IsEmailConfirmed;
		public List<string> OrganizationIds = new List<string>();
	}

	/// <summary>One record of a PlayerStats upload ("gameplay": a play of a game; "gameplaystat": an event of a play).</summary>
	public sealed class StatRecord
	{
		public string Command;
		public string UserId;
		public string Brand;
		public string GamePlayId;
		public string GameId;
		public string GameLanguageCode;
		public string ChallengeId;
		public long EventCategory;
		public long EventType;
		public long IntValue;
		public bool Success;
		public string TextValue;
		public string EventTime;
		public string Json;
	}

	public sealed class ScoreRecord { public string UserId; public string GameId; public long Score; public bool Final; public DateTime Time; }
	public sealed class RatingRecord { public string UserId; public string GameId; public string LanguageCode; public string Revision; public int Score; public string Message; public DateTime Time; }
	public sealed class AnswerRecord { public string AnsweringUserId; public string QuestioningUserId; public string ChallengeId; public string Question; public string Answer; public string DateTime; }
	public sealed class PictureRecord { public string Id; public string GameId; public string UserId; public string ChallengeId; public string LanguageCode; public string Title; public string Description; public byte[] Data; public DateTime Time; }
	public sealed class ContactRecord { public string GameId; public string UserId; public string Message; public string Email; public DateTime Time; }
	public sealed class MailRecord { public string UserId; public string To; public string Subject; public string Code; public DateTime Time; }
	public sealed class PurchaseRecord { public string GameId; public string UserId; public string MachineId; public string Query; public byte[] Receipt; public bool Accepted; public DateTime Time; }
	public sealed class FinishRecord { public string UserId; public string GameId; public DateTime Time; }
	public sealed class RequestRecord { public string Method; public string Path; public int Status; public string UserId; }

	/// <summary>Everything the server keeps; saved as one JSON file when a file is given.</summary>
	public sealed class StoreData
	{
		public List<UserRecord> Users = new List<UserRecord>();
		public Dictionary<string, string> Tokens = new Dictionary<string, string>();
		public Dictionary<string, byte[]> ProfilePictures = new Dictionary<string, byte[]>();
		public List<StatRecord> Stats = new List<StatRecord>();
		public List<ScoreRecord> Scores = new List<ScoreRecord>();
		public List<FinishRecord> Finishes = new List<FinishRecord>();
		public List<RatingRecord> Ratings = new List<RatingRecord>();
		public List<AnswerRecord> Answers = new List<AnswerRecord>();
		public List<PictureRecord> Pictures = new List<PictureRecord>();
		public List<ContactRecord> Contacts = new List<ContactRecord>();
		public List<MailRecord> Mails = new List<MailRecord>();
		public List<PurchaseRecord> Purchases = new List<PurchaseRecord>();
		public Dictionary<string, long> Downloads = new Dictionary<string, long>();
	}

	public sealed class Store
	{
		static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		public readonly object Sync = new object();
		public StoreData Data = new StoreData();
		public readonly List<RequestRecord> Requests = new List<RequestRecord>();
		public readonly string DataFile;

		public Store(string dataFile)
		{
			DataFile = dataFile;
			if (!string.IsNullOrEmpty(dataFile) && File.Exists(dataFile))
				Data = JsonSerializer.Deserialize<StoreData>(File.ReadAllText(dataFile), FileOptions) ?? new StoreData();
		}

		/// <summary>Writes the JSON file (if any). Call inside lock(Sync) after a change.</summary>
		public void Save()
		{
			if (string.IsNullOrEmpty(DataFile)) return;
			string dir = Path.GetDirectoryName(Path.GetFullPath(DataFile));
			Directory.CreateDirectory(dir);
			File.WriteAllText(DataFile, JsonSerializer.Serialize(Data, FileOptions));
		}

		public void Log(RequestRecord r)
		{
			lock (Sync)
			{
				Requests.Add(r);
				if (Requests.Count > 5000) Requests.RemoveAt(0);
			}
		}

		// ---- users and tokens ----

		public UserRecord User(string id)
		{
			if (string.IsNullOrEmpty(id)) return null;
			return Data.Users.FirstOrDefault(u => string.Equals(u.Id, id, StringComparison.OrdinalIgnoreCase));
		}

		public UserRecord UserByEmail(string email)
		{
			if (string.IsNullOrEmpty(email)) return null;
			return Data.Users.FirstOrDefault(u => string.Equals(u.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
		}

		public UserRecord UserForToken(string token)
		{
			if (string.IsNullOrEmpty(token)) return null;
			return Data.Tokens.TryGetValue(token, out string id) ? User(id) : null;
		}

		public UserRecord NewUser(string brand)
		{
			var u = new UserRecord { Id = Guid.NewGuid().ToString(), Brand = brand, CreationDate = DateTime.UtcNow };
			Data.Users.Add(u);
			return u;
		}

		public string IssueToken(UserRecord user)
		{
			string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
			Data.Tokens[token] = user.Id;
			user.LastLoggedIn = DateTime.UtcNow;
			return token;
		}

		public static string Hash(string password)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("standin:" + password)));
		}

		// ---- scores, finished games, rewards ----

		/// <summary>Best score per (user, game): Score/PartialScore events of uploaded plays plus NewStats scores.</summary>
		public Dictionary<(string User, string Game), long> BestScores()
		{
			var best = new Dictionary<(string, string), long>();
			void Add(string user, string game, long score)
			{
				if (string.IsNullOrEmpty(user) || user == Guid.Empty.ToString() || string.IsNullOrEmpty(game)) return;
				var key = (user.ToLowerInvariant(), game.ToLowerInvariant());
				if (!best.TryGetValue(key, out long old) || score > old) best[key] = score;
			}
			foreach (var s in Data.Stats.Where(s => s.Command == "gameplaystat" && s.EventCategory == 2 && (s.EventType == 15 || s.EventType == 14)))
				Add(s.UserId, GameOfPlay(s.GamePlayId), s.IntValue);
			foreach (var s in Data.Scores) Add(s.UserId, s.GameId, s.Score);
			return best;
		}

		public string GameOfPlay(string gamePlayId)
		{
			var play = Data.Stats.LastOrDefault(s => s.Command == "gameplay" && s.GamePlayId == gamePlayId);
			return play?.GameId;
		}

		/// <summary>Games a user finished: a final score or a game End event of an uploaded play, or a NewStats stop time.</summary>
		public HashSet<string> FinishedGames(string userId)
		{
			var games = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (var s in Data.Stats.Where(s => s.Command == "gameplaystat" && Same(s.UserId, userId) && s.EventCategory == 2 &&
				(s.EventType == 3 || (s.EventType == 15 && s.Success))))
			{
				string g = GameOfPlay(s.GamePlayId);
				if (g != null) games.Add(g);
			}
			foreach (var f in Data.Finishes.Where(f => Same(f.UserId, userId))) games.Add(f.GameId);
			return games;
		}

		/// <summary>Challenges a user won (ChallengeStat End events with Success) per game.</summary>
		public HashSet<(string Game, string Challenge)> WonChallenges(string userId)
		{
			var won = new HashSet<(string, string)>();
			foreach (var s in Data.Stats.Where(s => s.Command == "gameplaystat" && Same(s.UserId, userId) && s.EventCategory == 5 && s.EventType == 3 && s.Success))
			{
				string g = GameOfPlay(s.GamePlayId);
				if (g != null && s.ChallengeId != null) won.Add((g.ToLowerInvariant(), s.ChallengeId));
			}
			return won;
		}

		public static bool Same(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The profile as AccountDetails/Account?userId answer it (keys of overallinterface.SetProfileUserData).</summary>
		public Dictionary<string, object> Profile(UserRecord u, Catalogue catalogue)
		{
			var best = BestScores();
			long total = best.Where(kv => kv.Key.User == u.Id.ToLowerInvariant()).Sum(kv => kv.Value);
			return new Dictionary<string, object>
			{
				{ "Id", u.Id },
				{ "FirstName", u.FirstName ?? string.Empty },
				{ "LastName", u.LastName ?? string.Empty },
				{ "Email", u.Email },
				{ "FacebookId", u.FacebookId },
				{ "IsAdmin", u.IsAdmin },
				{ "CreationDate", Date(u.CreationDate) },
				{ "Description", u.Description },
				{ "GenderCode", u.GenderCode },
				{ "LanguageCode", u.LanguageCode },
				{ "Birthdate", u.Birthdate.HasValue ? Date(u.Birthdate.Value) : null },
				{ "IsEmailConfirmed", u.IsEmailConfirmed },
				{ "propertyBag", u.PropertyBag },
				{ "City", u.City },
				{ "Country", u.Country },
				{ "LastLoggedIn", u.LastLoggedIn.HasValue ? Date(u.LastLoggedIn.Value) : null },
				{ "GamesCreated", (long)catalogue.GamesBy(u.Id) },
				{ "AmmountOfGamesFinished", (long)FinishedGames(u.Id).Count },
				{ "TotalScore", total },
			};
		}

		public static string Date(DateTime d)
		{
			return d.ToString("yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
		}

		public static string ReadableName(UserRecord u)
		{
			return u == null ? string.Empty : ((u.FirstName ?? string.Empty) + " " + (u.LastName ?? string.Empty)).Trim();
		}
	}
}
