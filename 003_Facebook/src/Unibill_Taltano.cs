/*
 * The app's wrapper of the store (in-app purchases of priced games). There is no store here: the
 * billing stand-in answers "unpaid" - the inventory query finds no receipts, a purchase is refused
 * and nothing is bought. A game counts as purchased only when it is in MyPurchasedGames, the list
 * game_loader fills from the server's GamePurchase answers.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Unibill_Taltano
{
	/// <summary>
	/// game_loader's overlay shown while a purchase is running.
	/// </summary>
	public static GameObject purchasemask;

	public static List<string> MyPurchasedGames;

	public static string current_purchase_languagecode = string.Empty;

	public static string downloadgameid = string.Empty;

	/// <summary>
	/// Asks the store for the prices and receipts of the user; the stand-in store has none.
	/// </summary>
	public static void StartInventoryQuery()
	{
		logger.LogText("Store inventory query: no store, no receipts");
	}

	/// <summary>
	/// Starts buying game id in language lang (from the game list page); the store refuses.
	/// </summary>
	public static void BuyGame(string id, string lang)
	{
		logger.LogText("Store purchase of game " + id + " (" + lang + ") refused: billing not available");
		downloadgameid = string.Empty;
		current_purchase_languagecode = string.Empty;
	}

	/// <summary>
	/// Buys the current game at price tier tier; false when the purchase did not go through, which
	/// is always the case here.
	/// </summary>
	public static bool BuyItem(int tier)
	{
		logger.LogText("Store purchase refused (tier " + tier + "): billing not available");
		if (purchasemask != null)
		{
			purchasemask.SetActive(false);
		}
		return false;
	}

	public static bool WasIPurchased(string gameid)
	{
		if (string.IsNullOrEmpty(gameid))
		{
			return false;
		}
		return MyPurchasedGames != null && MyPurchasedGames.Contains(gameid);
	}

	/// <summary>
	/// The price of a tier as shown on the buy button: tier n costs n - 0.01 (tier 1 is 0.99).
	/// </summary>
	public static string GetPriceAsText(int tier)
	{
		if (tier <= 0)
		{
			return string.Empty;
		}
		return "$" + (tier - 0.01).ToString("0.00", CultureInfo.InvariantCulture);
	}
}
