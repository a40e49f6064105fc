/*
 * Appends an entry to a text bag whose items are separated by ",,,", by splitting the bag into a
 * list, adding the entry and joining it again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class StatsHelper
{
	public enum statProperties
	{
		Question,
		UserAnswer,
		CorrectAnswer,
		GameLanguage,
		AppLanguage,
		Rating,
		Comment,
		MiniGameType
	}

	public static string AddPropertyBag(string propertyBag, string addition)
	{
		var bagItems = propertyBag.Split(new[] {",,,"}, System.StringSplitOptions.None);
		List<string> propertyBuff = bagItems.ToList();
		propertyBuff.Add(addition);
		// List.Remove drops only the first empty entry: an empty bag splits to [""], so adding "a"
		// gives "a" rather than ",,,a".
		propertyBuff.Remove(string.Empty);
		return string.Join(",,,", propertyBuff.ToArray());
	}

	public static string AddStringToPropertyBag(string propertybag, string addition)
	{
		// For a null or empty bag the addition alone is returned, and a null addition becomes an
		// empty string.
		if (string.IsNullOrEmpty(propertybag))
			return addition ?? string.Empty;
		List<string> properties = propertybag.Split(new[] { ",,," }, System.StringSplitOptions.None).ToList();
		properties.Add(addition);
		return string.Join(",,,", properties.ToArray());
	}
}
