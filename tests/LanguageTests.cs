using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Language: a device in another language boots to the first screen with that language's texts.
public class LanguageTests : AppTest
{
	const string Key = "WARNINGTITLE_INTERNET";

	public override void Dispose()
	{
		BootScenes.SceneMade = null;
		base.Dispose();
	}

	[Theory]
	[InlineData(SystemLanguage.French, "fr")]
	[InlineData(SystemLanguage.Portuguese, "pt")]
	public void Boot_OnAFrenchOrPortugueseDevice_ShowsThatLanguagesTexts(SystemLanguage device, string code)
	{
		Host.SystemLanguage = device;
		string expected = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "strings_" + code + ".txt")).Single(l => l.StartsWith(Key + "=")).Substring(Key.Length + 1);
		// The first screen holds one of the older tk2d texts, which follow the device language through languagetreatment.
		tk2dTextMesh tk = null;
		BootScenes.SceneMade = scene =>
		{
			if (!Program.AtFirstScreen()) return;
			AppWideTests.Make("texts").AddComponent<languagetreatment>();
			tk = AppWideTests.Inactive<tk2dTextMesh>("tktext", t => t.gameObject.AddComponent<settext>().m_key = Key);
		};
		BootScenes.Boot();
		Assert.True(Host.RunUntil(() => tk != null, 20f), "first screen not reached; in " + SceneManager.GetActiveScene().name);
		Host.Frame();
		Assert.Equal(expected, tk.text);
		// localization (the other texts) has French; it has no Portuguese and keeps English there.
		Assert.Equal(code == "fr" ? expected : "No connection", localization.GetTextWithKey(Key));
	}
}
