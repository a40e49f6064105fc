// Stand-in for the app's web server: play statistics, scores and leaderboards, rewards, answers, ratings, pictures, messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Serialization;
using GarviLio;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace LocalServer
{
	public sealed partial class Endpoints
	{
		void MapPlay(WebApplication app, string[] any)
		{
			app.MapMethods("/api/PlayerStats/{command}", any, PlayerStats);
			app.MapMethods("/api/NewStats", any, NewStats);
			app.MapMethods("/api/LeaderBoard", any, LeaderBoard);
			app.MapMethods("/api/Reward/userrewardslist", any, Rewards);
			app.MapMethods("/api/Answer", any, Answer);
			app.MapMethods("/api/GameRating", any, GameRating);
			app.MapMethods("/api/UserPicture", any, UserPicture);
			app.MapMethods("/api/ContactCreator", any, ContactCreator);
		}

		/// <summary>
		/// PlayerStats/&lt;command&gt;?brandName=&amp;userId= with field Content = a JSON list of records. "gameplay" records
		/// (GamePlayId, GameId, GameLanguageCode...) name a play; "gameplaystat" records (GamePlayId, EventCategory,
		/// EventType, IntValue, Success, ChallengeId...) are its events; scores, finished games and rewards come from them.
		/// </summary>
		async Task PlayerStats(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string command = (string)ctx.Request.RouteValues["command"];
			string userId = f.Get("userId");
			var caller = Caller(ctx);
			if (caller != null && !string.IsNullOrEmpty(userId) && userId != Guid.Empty.ToString() && !Store.Same(caller.Id, userId))
			{
				await Reply.Fail(ctx, 401, "Unauthorised", "The token belongs to another user.");
				return;
			}
			byte[] content = f.Content();
			List<StatRecord> records;
			try
			{
				using var doc = JsonDocument.Parse(content ?? new byte[0]);
				records = doc.RootElement.EnumerateArray().Select(r => Stat(command, userId, f.Get("brandName"), r)).ToList();
			}
			catch (Exception ex) when (ex is JsonException || ex is InvalidOperationException)
			{
				await Reply.Fail(ctx, 400, "BadRequest", "Content is not a JSON list of records");
				return;
			}
			lock (store.Sync)
			{
				store.Data.Stats.AddRange(records);
				store.Save();
			}
			await Reply.Json(ctx, records.Count);
		}

		static StatRecord Stat(string command, string userId, string brand, JsonElement r)
		{
			string S(string k) => r.TryGetProperty(k, out var v) && v.ValueKind != JsonValueKind.Null ? (v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText()) : null;
			long L(string k) => long.TryParse(S(k), out long n) ? n : 0;
			return new StatRecord
			{
				Command = command, UserId = userId, Brand = brand, Json = r.GetRawText(),
				GamePlayId = S("GamePlayId"), GameId = S("GameId"), GameLanguageCode = S("GameLanguageCode"), ChallengeId = S("ChallengeId"),
				EventCategory = L("EventCategory"), EventType = L("EventType"), IntValue = L("IntValue"),
				Success = S("Success") == "true", TextValue = S("TextValue"), EventTime = S("EventTime"),
			};
		}

		/// <summary>
		/// NewStats (PUT, field Content = AppData XML as GarviLio.AppData serialises): stats with a StopTime mark finished
		/// games, scores and ratings are kept; the same AppData comes back with CanbeDeleted set on what was kept.
		/// </summary>
		async Task NewStats(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			var serializer = new XmlSerializer(typeof(AppData));
			AppData data;
			try
			{
				data = (AppData)serializer.Deserialize(new MemoryStream(f.Content() ?? new byte[0]));
			}
			catch (InvalidOperationException ex)
			{
				await Reply.Text(ctx, "<string>System.FormatException: " + System.Security.SecurityElement.Escape(ex.Message) + "</string>", "application/xml; charset=utf-8", 400);
				return;
			}
			data.stats = data.stats ?? new List<StatElement>();
			data.scores = data.scores ?? new List<ScoreElement>();
			data.ratings = data.ratings ?? new List<RatingElement>();
			string caller = Caller(ctx)?.Id;
			lock (store.Sync)
			{
				foreach (var s in data.stats)
				{
					if (s.StopTime != null && s.gameId != null)
						store.Data.Finishes.Add(new FinishRecord { UserId = s.UserId ?? caller, GameId = s.gameId, Time = DateTime.UtcNow });
					s.CanbeDeleted = true;
				}
				foreach (var s in data.scores)
				{
					store.Data.Scores.Add(new ScoreRecord { UserId = s.UserId ?? caller, GameId = s.gameId, Score = s.score, Final = true, Time = DateTime.UtcNow });
					s.CanbeDeleted = true;
				}
				foreach (var r in data.ratings)
				{
					store.Data.Ratings.Add(new RatingRecord { UserId = r.UserId ?? caller, GameId = r.gameId, LanguageCode = r.gameLanguageCode, Score = r.rating, Message = r.message, Time = DateTime.UtcNow });
					r.CanbeDeleted = true;
				}
				store.Save();
			}
			var text = new Reply.Utf8StringWriter();
			serializer.Serialize(text, data);
			await Reply.Text(ctx, text.ToString(), "application/xml; charset=utf-8");
		}

		/// <summary>
		/// LeaderBoard?UserId=&amp;BrandName=&amp;GameId=: {"BrandTopLeaderBoard", "BrandUserLeaderBoard", "GameLeaderBoards": [{"GameId",
		/// "GameName", "TopLeaderBoard", "UserLeaderBoard"}]}; lines {"UserId","FirstName","LastName","Score","Rank"}.
		/// With a GameId the Brand boards are that game's (eog_lead reads them from the game's file); without, totals over all games.
		/// </summary>
		async Task LeaderBoard(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string userId = f.Get("UserId") ?? string.Empty, gameId = f.Get("GameId");
			Dictionary<string, object> answer;
			lock (store.Sync)
			{
				var best = store.BestScores();
				var games = best.GroupBy(kv => kv.Key.Game).ToDictionary(g => g.Key, g => g.Select(kv => (kv.Key.User, kv.Value)).ToList());
				var totals = best.GroupBy(kv => kv.Key.User).Select(g => (g.Key, g.Sum(kv => kv.Value))).ToList();
				var brand = !string.IsNullOrEmpty(gameId) ? (games.TryGetValue(gameId.ToLowerInvariant(), out var g) ? g : new List<(string, long)>()) : totals;
				var ranked = Ranked(brand);
				var perGame = new List<object>();
				foreach (var game in games)
				{
					var lines = Ranked(game.Value);
					perGame.Add(new Dictionary<string, object>
					{
						{ "GameId", Catalogue.Str(catalogue.Find(game.Key), "Id") ?? game.Key },
						{ "GameName", Catalogue.Str(catalogue.Find(game.Key), "Name") ?? string.Empty },
						{ "TopLeaderBoard", lines.Take(10).ToList() },
						{ "UserLeaderBoard", Around(lines, userId) },
					});
				}
				answer = new Dictionary<string, object>
				{
					{ "BrandTopLeaderBoard", ranked.Take(10).ToList() },
					{ "BrandUserLeaderBoard", Around(ranked, userId) },
					{ "GameLeaderBoards", perGame },
				};
			}
			await Reply.Json(ctx, answer);
		}

		List<object> Ranked(List<(string User, long Score)> rows)
		{
			long rank = 0;
			return rows.OrderByDescending(r => r.Score).ThenBy(r => r.User).Select(r =>
			{
				var u = store.User(r.User);
				return (object)new Dictionary<string, object>
				{
					{ "UserId", u?.Id ?? r.User }, { "FirstName", u?.FirstName ?? string.Empty }, { "LastName", u?.LastName ?? string.Empty },
					{ "Score", r.Score }, { "Rank", ++rank },
				};
			}).ToList();
		}

		/// <summary>The user's line with up to two lines above and below it (empty when the user has no score).</summary>
		static List<object> Around(List<object> lines, string userId)
		{
			int at = lines.FindIndex(l => Store.Same((string)((Dictionary<string, object>)l)["UserId"], userId));
			if (at < 0) return new List<object>();
			int from = Math.Max(0, at - 2);
			return lines.Skip(from).Take(Math.Min(lines.Count, at + 3) - from).ToList();
		}

		/// <summary>
		/// Reward/userrewardslist?UserId=&amp;BrandName=: the rewards the user earned, from the games' "Rewards" in games.json —
		/// EndOfGameReward once the game is finished, a ChallengeReward once that challenge is won (from uploaded stats).
		/// {"GameRewards": [{"GameId","GameName","EndOfGameReward","ChallengeRewards":[{"ChallengeId","ChallengeReward"}]}],
		///  "RedeemableRewards": [reward fields + "RewardId","GameId","ChallengeId"]}.
		/// </summary>
		async Task Rewards(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string userId = f.Get("UserId") ?? Caller(ctx)?.Id ?? string.Empty;
			string apiBase = Reply.ApiBase(ctx);
			var gameRewards = new List<object>();
			var redeemable = new List<object>();
			lock (store.Sync)
			{
				var finished = store.FinishedGames(userId);
				var won = store.WonChallenges(userId);
				foreach (var e in catalogue.Entries)
				{
					if (!(e.TryGetValue("Rewards", out object r) && r is Dictionary<string, object> rewards)) continue;
					string id = Catalogue.Str(e, "Id");
					Dictionary<string, object> endReward = null;
					if (finished.Contains(id) && rewards.TryGetValue("EndOfGameReward", out object eog) && eog is Dictionary<string, object> eogd)
						endReward = Earned(eogd, userId, id, null, apiBase, redeemable);
					var challengeRewards = new List<object>();
					if (rewards.TryGetValue("ChallengeRewards", out object cr) && cr is List<object> crl)
						foreach (Dictionary<string, object> c in crl.OfType<Dictionary<string, object>>())
						{
							string challenge = Catalogue.Str(c, "ChallengeId");
							if (challenge == null || !won.Contains((id.ToLowerInvariant(), challenge))) continue;
							var reward = c.TryGetValue("ChallengeReward", out object rw) ? rw as Dictionary<string, object> : null;
							if (reward == null) continue;
							challengeRewards.Add(new Dictionary<string, object>
							{
								{ "ChallengeId", challenge }, { "ChallengeReward", Earned(reward, userId, id, challenge, apiBase, redeemable) },
							});
						}
					if (endReward == null && challengeRewards.Count == 0) continue;
					gameRewards.Add(new Dictionary<string, object>
					{
						{ "GameId", id }, { "GameName", Catalogue.Str(e, "Name") }, { "EndOfGameReward", endReward }, { "ChallengeRewards", challengeRewards },
					});
				}
			}
			await Reply.Json(ctx, new Dictionary<string, object> { { "GameRewards", gameRewards }, { "RedeemableRewards", redeemable } });
		}

		static Dictionary<string, object> Earned(Dictionary<string, object> reward, string userId, string gameId, string challengeId, string apiBase, List<object> redeemable)
		{
			var d = (Dictionary<string, object>)Reply.Clone(reward);
			string rewardId = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(userId.ToLowerInvariant() + "|" + gameId.ToLowerInvariant() + "|" + (challengeId ?? "end")))).ToString();
			if (!d.ContainsKey("RewardImageLink")) d["RewardImageLink"] = apiBase + "GameImage?id=" + gameId;
			var flat = (Dictionary<string, object>)Reply.Clone(d);
			flat["RewardId"] = rewardId;
			flat["GameId"] = gameId;
			flat["ChallengeId"] = challengeId;
			redeemable.Add(flat);
			d["RewardId"] = rewardId;
			return d;
		}

		/// <summary>Answer?AnsweringUserId=&amp;QuestioningUserId=&amp;ChallengeId=&amp;Question=&amp;Answer=&amp;dateTime= (PUT): kept for the game's author.</summary>
		async Task Answer(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			lock (store.Sync)
			{
				store.Data.Answers.Add(new AnswerRecord
				{
					AnsweringUserId = f.Get("AnsweringUserId"), QuestioningUserId = f.Get("QuestioningUserId"), ChallengeId = f.Get("ChallengeId"),
					Question = f.Get("Question"), Answer = f.Get("Answer"), DateTime = f.Get("dateTime"),
				});
				store.Save();
			}
			await Reply.Json(ctx, true);
		}

		/// <summary>GameRating?gameId=&amp;gameLanguageCode=&amp;gameRevision= (PUT) with fields Score and Message: kept; GameDetails' Rating is their average.</summary>
		async Task GameRating(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string gameId = f.Get("gameId");
			if (catalogue.Find(gameId) == null)
			{
				await Reply.NotFound(ctx, "Game");
				return;
			}
			if (!int.TryParse(f.Get("Score"), out int score) || score < 0 || score > 5)
			{
				await Reply.Fail(ctx, 400, "BadRequest", "Score must be 0 to 5");
				return;
			}
			lock (store.Sync)
			{
				store.Data.Ratings.Add(new RatingRecord
				{
					UserId = Caller(ctx)?.Id, GameId = gameId, LanguageCode = f.Get("gameLanguageCode"), Revision = f.Get("gameRevision"),
					Score = score, Message = f.Get("Message"), Time = DateTime.UtcNow,
				});
				store.Save();
			}
			await Reply.Json(ctx, true);
		}

		/// <summary>UserPicture?GameId=&amp;LanguageCode=&amp;userId=&amp;Time=&amp;propertyBag=&amp;ChallengeId=[&amp;imageTitle=&amp;imageDescription=] (POST, the PNG as body): kept; answers {"Id"}.</summary>
		async Task UserPicture(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			byte[] data = f.Content() ?? f.Raw;
			if (data == null || data.Length == 0)
			{
				await Reply.Fail(ctx, 400, "BadRequest", "No picture");
				return;
			}
			var picture = new PictureRecord
			{
				Id = Guid.NewGuid().ToString(), GameId = f.Get("GameId"), UserId = Caller(ctx)?.Id ?? f.Get("userId"), ChallengeId = f.Get("ChallengeId"),
				LanguageCode = f.Get("LanguageCode"), Title = f.Get("imageTitle"), Description = f.Get("imageDescription"), Data = data, Time = DateTime.UtcNow,
			};
			lock (store.Sync)
			{
				store.Data.Pictures.Add(picture);
				store.Save();
			}
			await Reply.Json(ctx, new Dictionary<string, object> { { "Id", picture.Id } });
		}

		/// <summary>ContactCreator?gameId= (PUT, field Content = {"message", "email"}): a message kept for the game's author.</summary>
		async Task ContactCreator(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string gameId = f.Get("gameId");
			if (catalogue.Find(gameId) == null)
			{
				await Reply.NotFound(ctx, "Game");
				return;
			}
			string message = null, email = null;
			try
			{
				using var doc = JsonDocument.Parse(f.Content() ?? new byte[0]);
				if (doc.RootElement.TryGetProperty("message", out var m)) message = m.GetString();
				if (doc.RootElement.TryGetProperty("email", out var em)) email = em.GetString();
			}
			catch (Exception ex) when (ex is JsonException || ex is InvalidOperationException) { }
			if (string.IsNullOrEmpty(message))
			{
				await Reply.Fail(ctx, 400, "BadRequest", "No message");
				return;
			}
			lock (store.Sync)
			{
				store.Data.Contacts.Add(new ContactRecord { GameId = gameId, UserId = Caller(ctx)?.Id, Message = message, Email = email, Time = DateTime.UtcNow });
				store.Save();
			}
			await Reply.Json(ctx, true);
		}
	}
}
