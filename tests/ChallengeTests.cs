/*
 * Builds a small scene for each challenge type, holding the objects and components its script
 * looks up, and opens that challenge through the ChallengeSupport helpers. Each test then advances
 * the host clock so the script can start and fill in its content, plays an answer, and checks the
 * finish counter, the saved result and the score. Scene builders are passed to Open as delegates.
 * Several tests open the same challenge again with a true fourth argument, then check that the
 * saved result replays and no score is added.
 */
using System.Linq;
using LocalServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ChallengeSupport;

// Each challenge type played from its scene's scripts to its end.
public class ChallengeTests : AppTest
{
	/// <summary>
	/// Prints only exception-level log messages, so that exceptions thrown inside scene scripts
	/// show up in the test output.
	/// </summary>
	public ChallengeTests()
	{
		Application.logMessageReceived += (c, s, t) => { if (t == LogType.Exception) System.Console.WriteLine(s); };
	}

	static void MainCamera()
	{
		// A root object tagged MainCamera, so that Camera.main resolves for scripts that use it.
		GameObject cam = new GameObject("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
	}

	// game_multiplechoice's scene: question and image on top, four answer buttons below.
	static void MultipleChoiceScene()
	{
		MainCamera();
		GameObject top = Child(null, "top_anchor");
		Add<TextMesh>(top, "midborder/text");
		Add<MeshRenderer>(top, "topimage/stretchchild");
		Add<tk2dSprite>(top, "topimage/stretchchild/mask");
		Child(top, "inner_anchor");
		// botimage is placed two units below top_anchor rather than at its origin.
		Child(top, "botimage").transform.localPosition = new Vector3(0, -2, 0);
		GameObject bottom = Child(null, "bottom_anchor");
		Child(bottom, "answers");
		// Four buttons, answer1 to answer4, each get buttonid i - 1, so answer2 has id 1 and
		// produces the "finished:1" that the text test expects.
		for (int i = 1; i <= 4; i++)
		{
			GameObject b = Child(bottom, "answers/answer" + i);
			Add<TextMesh>(b, "answer");
			Add<TextMesh>(b, "goodbg/Letter");
			Add<TextMesh>(b, "badbg/Letter");
			Child(b, "correction");
			Child(b, "wrong");
			b.AddComponent<game_button_answer>().buttonid = i - 1;
		}
		// The challenge script is added last, so that everything built above already exists when
		// its own start-up code runs.
		Add<game_multiplechoice>(null, "scripts");
	}

	// game_multiplechoiceimage's scene: up to six image answers.
	static void ImageChoiceScene()
	{
		MainCamera();
		GameObject top = Child(null, "top_anchor");
		Add<TextMesh>(top, "midborder/text");
		Add<MeshRenderer>(top, "topimage/stretchchild");
		Add<tk2dSprite>(top, "topimage/stretchchild/mask");
		Child(top, "inner_anchor");
		Child(top, "botimage").transform.localPosition = new Vector3(0, -2, 0);
		GameObject bottom = Child(null, "bottom_anchor");
		// Six answer slots are built, but the image test expects only four of them to remain
		// findable once the challenge has started.
		for (int i = 1; i <= 6; i++)
		{
			GameObject b = Child(bottom, "answers/answer" + i);
			b.AddComponent<tk2dSlicedSprite>();
			Add<MeshRenderer>(b, "image");
			Child(b, "correction");
			Child(b, "wrong");
			b.AddComponent<game_button_answer>().buttonid = i - 1;
		}
		Add<game_multiplechoiceimage>(null, "scripts");
	}

	[Fact]
	public void ImageMultipleChoiceShowsItsImagesAndTheRightOneWins()
	{
		Open(1, "game_multiplechoiceimage", ImageChoiceScene);
		Host.RunFor(0.3f);
		// GameObject.Find skips inactive objects, so a count of 4 out of 6 means the script hid or
		// removed the two unused slots.
		Assert.Equal(4, Enumerable.Range(1, 6).Count(i => GameObject.Find("answer" + i) != null));
		Assert.NotNull(GameObject.Find("answer3/image").GetComponent<Renderer>().material.mainTexture);
		// answer3 was built with buttonid 2, which is why the saved result is "finished:2".
		Press("answer3");
		Assert.Equal("1000", FinishCounter("game_multiplechoiceimage"));
		Assert.Equal("finished:2", Saved(1));
	}

	/// <summary>
	/// Shorthand for adding a UI Image at a path under parent.
	/// </summary>
	static Image Img(GameObject parent, string path) { return Add<Image>(parent, path); }

	// game_multiplechoicesound's canvas: question, image and one sound panel (with its player) per answer.
	static void SoundChoiceScene()
	{
		GameObject canvas = Child(null, "Canvas");
		canvas.AddComponent<Canvas>();
		Child(null, "EventSystem").AddComponent<EventSystem>();
		GameObject scripts = Child(null, "scripts");
		// The scripts object stays inactive while every reference field is set, so the component's
		// Awake and OnEnable run only after it is fully wired.
		scripts.SetActive(false);
		scripts.AddComponent<AudioSource>();
		game_multiplechoicesound mc = scripts.AddComponent<game_multiplechoicesound>();
		mc.ChallengeImage = Img(canvas, "ChallengeImage");
		mc.BlueToothNavigationBackground = Img(canvas, "Background");
		mc.questionBackground = Img(canvas, "QuestionBackground");
		mc.QuestionText = Add<Text>(canvas, "Question");
		mc.ButtonBar = Img(canvas, "ButtonBar");
		// Four panels exist, but the sample challenge uses three answers, so the test expects
		// panel index 3 to be switched off.
		mc.soundPanels = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject p = Child(canvas, "SoundPanel" + i);
			p.AddComponent<Image>();
			Img(p, "Image");
			Add<Text>(p, "Text");
			IndividualSoundSystemScript player = p.AddComponent<IndividualSoundSystemScript>();
			// The player's clip field is the panel's own AudioSource, and the test reads it back
			// through GetComponent on that panel.
			player.clip = p.AddComponent<AudioSource>();
			player.playButtonImage = Img(p, "Play");
			player.BallImage = Img(p, "Ball");
			player.SliderBar = Img(p, "Bar");
			player.slider = Add<Slider>(p, "Slider");
			mc.soundPanels[i] = p;
		}
		scripts.SetActive(true);
	}

	[Fact]
	public void SoundMultipleChoiceLoadsTheAnswerSoundsAndTheRightOneWins()
	{
		Open(2, "game_multiplechoicesound", SoundChoiceScene);
		Host.RunFor(0.3f);
		game_multiplechoicesound mc = Object.FindObjectOfType<game_multiplechoicesound>();
		Assert.Equal(3, mc.answerCount);
		Assert.False(mc.soundPanels[3].activeSelf);
		AudioSource first = mc.soundPanels[0].GetComponent<AudioSource>();
		// The loaded answer sound must be assigned to the first panel's AudioSource.
		Assert.NotNull(first.clip);
		// Pressing play for answer 0 must start that panel's AudioSource.
		mc.OnPlayButtonPressed(0);
		Assert.True(first.isPlaying);
		mc.OnAnswerButtonPressed(0);
		Assert.Equal("1000", FinishCounter("game_multiplechoicesound"));
		Assert.Equal("finished:0", Saved(2));
	}

	[Fact]
	public void SoundMultipleChoiceTakesOnlyTheFirstAnswer()
	{
		Open(2, "game_multiplechoicesound", SoundChoiceScene);
		Host.RunFor(0.3f);
		game_multiplechoicesound mc = Object.FindObjectOfType<game_multiplechoicesound>();
		mc.OnAnswerButtonPressed(0);
		// A second answer after the first one must be ignored: the saved result stays at answer 0.
		mc.OnAnswerButtonPressed(1);
		Assert.Equal("1000", FinishCounter("game_multiplechoicesound"));
		Assert.Equal("finished:0", Saved(2));
	}

	// game_weightedmultiplechoice's canvas: question, image and four answer panels.
	static void WeightedScene()
	{
		GameObject canvas = Child(null, "Canvas");
		canvas.AddComponent<Canvas>();
		Child(null, "EventSystem").AddComponent<EventSystem>();
		// A root object outside the Canvas, created at the path ImageMask/Image.
		Img(null, "ImageMask/Image");
		GameObject scripts = Child(null, "scripts");
		scripts.SetActive(false);
		WeightedChallengeScript w = scripts.AddComponent<WeightedChallengeScript>();
		w.ChallengeImage = Img(canvas, "ChallengeImage");
		w.BlueToothNavigationBackground = Img(canvas, "Background");
		w.QuestionText = Add<Text>(canvas, "Question");
		w.ButtonBar = Img(canvas, "ButtonBar");
		w.BackButton = Img(canvas, "BackButton");
		w.Infobutton = Img(canvas, "InfoButton");
		// Six panels are built; the test expects four of them in use and panel index 4 inactive.
		w.AnswerPanels = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			GameObject p = Child(canvas, "AnswerPanel" + i);
			p.AddComponent<Image>();
			Add<Text>(p, "Answer");
			Add<Text>(p, "Text");
			w.AnswerPanels[i] = p;
		}
		scripts.SetActive(true);
	}

	[Fact]
	public void RankedAnswersScoreByRank()
	{
		Open(3, "game_weightedmultiplechoice", WeightedScene);
		Host.RunFor(0.2f);
		WeightedChallengeScript w = Object.FindObjectOfType<WeightedChallengeScript>();
		Assert.Equal(4, w.answerCount);
		Assert.False(w.AnswerPanels[4].activeSelf);
		// The used panels must have their answer text filled in.
		Assert.NotEqual("", w.AnswerPanels[1].transform.Find("Answer").GetComponent<Text>().text);
		// Two presses rank answers 1 and 0. The saved result keeps the first press, and the test
		// expects a total score of 1050.
		w.OnAnswerButtonPressed(1);
		w.OnAnswerButtonPressed(0);
		FinishCounter("game_weightedmultiplechoice");
		Assert.Equal("1050", Score);
		Assert.Equal("finished:1", Saved(3));
	}

	// The canvas of the fill-in, do and rating scenes: check and quit buttons and an input field.
	static GameObject FormCanvas()
	{
		GameObject canvas = Child(null, "Canvas");
		canvas.AddComponent<Canvas>();
		Child(null, "EventSystem").AddComponent<EventSystem>();
		// The check button carries a Blinkthis component alongside its Image.
		Img(canvas, "ButtonCheck").gameObject.AddComponent<Blinkthis>();
		Img(canvas, "ButtonQuit");
		InputField field = Add<InputField>(canvas, "InputField");
		// The InputField needs a Text child as its textComponent in order to hold typed text.
		field.textComponent = Add<Text>(canvas, "InputField/Text");
		return canvas;
	}

	static void FillInScene()
	{
		GameObject canvas = FormCanvas();
		GameObject panel = Child(canvas, "LetterBoxPanel");
		panel.AddComponent<RectTransform>();
		panel.AddComponent<GridLayoutGroup>();
		// Ten letter boxes, each with the images, letter text and components that the fill-in
		// panel works with.
		for (int i = 0; i < 10; i++)
		{
			GameObject box = Child(panel, "Box" + i);
			box.AddComponent<RectTransform>();
			Img(box, "WhiteImage");
			Img(box, "ColorBorder");
			Add<Text>(box, "Letter");
			box.AddComponent<Blinkthis>();
			box.AddComponent<LetterBox>();
		}
		// The panel script is added only after its ten boxes exist under it.
		panel.AddComponent<LetterBoxPanel>();
		Add<game_FillIn>(null, "scripts");
	}

	[Fact]
	public void FillInIgnoresCaseAndSpacesAndATimeOutSkipsOnce()
	{
		Open(5, "game_Fillin", FillInScene);
		Host.RunFor(0.2f);
		Assert.Equal(TouchScreenKeyboardType.Default, Object.FindObjectOfType<InputField>().keyboardType);
		// The answer is written straight into the letter panel's display text, bypassing the input
		// field; the saved result keeps it exactly as typed, space included.
		LetterBoxPanel.inst.text_display = "brus sels";
		Object.FindObjectOfType<game_FillIn>().ButtonCheckPressed();
		Assert.Equal("1000", FinishCounter("game_Fillin"));
		Assert.Equal("finished:brus sels", Saved(5));

		// The challenge time-out sets button_answer: skipped once, a loss without score.
		Open(5, "game_Fillin", FillInScene);
		Host.RunFor(0.2f);
		// Setting button_answer to 9999 acts as the time-out. Half a second later the script must
		// save "played:9999" and delete the key.
		bufferme.SetInt("button_answer", 9999);
		Host.RunFor(0.5f);
		Assert.Equal("played:9999", Saved(5));
		Assert.False(bufferme.HasKey("button_answer"));
		FinishCounter("game_Fillin");
		// The score is still the 1000 from the first round, so the timed-out attempt added
		// nothing.
		Assert.Equal("1000", Score);
	}

	static void DoScene()
	{
		FormCanvas();
		Add<game_Do>(null, "scripts");
	}

	[Fact]
	public void DoTrueWinsFalseLoses()
	{
		Open(6, "game_Do", DoScene);
		Host.RunFor(0.2f);
		Object.FindObjectOfType<game_Do>().ButtonTrue();
		Assert.Equal("1000", FinishCounter("game_Do"));
		Assert.Equal("finished:result_true", Saved(6));

		Open(6, "game_Do", DoScene);
		Host.RunFor(0.2f);
		// Snapshot of the logged stats count, to prove that a loss still logs a statistic.
		int stats = LoggedStats();
		Object.FindObjectOfType<game_Do>().ButtonFalse();
		FinishCounter("game_Do");
		Assert.EndsWith(":result_false", Saved(6));
		// A false answer adds no score to the 1000 earned in the first round.
		Assert.Equal("1000", Score);
		Assert.True(LoggedStats() > stats);
	}

	[Fact]
	public void DoGivenUpReplaysTheLossWhenOpenedAgain()
	{
		Open(6, "game_Do", DoScene);
		Host.RunFor(0.2f);
		// Gives up the challenge through the static quit path; reopening with the replay flag must
		// reach the finish counter again.
		game_Do.QuitAndLoose();
		FinishCounter("game_Do");
		Open(6, "game_Do", DoScene, true);
		FinishCounter("game_Do");
	}

	static void RatingScene()
	{
		GameObject canvas = FormCanvas();
		GameObject popup = Child(canvas, "PopupMissing");
		popup.AddComponent<RectTransform>();
		game_treasurehint_popup_missing missing = popup.AddComponent<game_treasurehint_popup_missing>();
		missing.Background = Img(popup, "Background");
		missing.TopAvatar = Img(popup, "TopAvatar");
		missing.Avatar = Img(popup, "Avatar");
		missing.Button = Img(popup, "Button");
		missing.title = Add<Text>(popup, "Title");
		missing.content = Add<Text>(popup, "Content");
		GameObject stars = Child(canvas, "PanelStars");
		// PanelStars stays inactive while its active sprite and its five star images are assigned.
		stars.SetActive(false);
		PanelStars panel = stars.AddComponent<PanelStars>();
		// A 4x4 sprite whose identity is later compared by reference to count the lit stars.
		panel.StarActive = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		for (int i = 0; i < 5; i++)
			panel.stars[i] = Img(stars, "Star" + i);
		stars.SetActive(true);
		Add<game_challenge_Rating>(null, "scripts");
	}

	[Fact]
	public void RatingNeedsAStarThenSavesStarsAndMessage()
	{
		Open(7, "game_challenge_Rating", RatingScene);
		Host.RunFor(0.2f);
		game_challenge_Rating rating = Object.FindObjectOfType<game_challenge_Rating>();
		// Checking with no star chosen must bring up the PopupMissing popup with a title.
		rating.StateCheckAndEndSequence();
		Assert.True(GameObject.Find("PopupMissing").activeSelf);
		Assert.NotEqual("", GameObject.Find("PopupMissing/Title").GetComponent<Text>().text);
		PanelStars stars = Object.FindObjectOfType<PanelStars>();
		// StarClicked(3) saves ":3", and on reopening the test expects four lit stars, so star
		// indexes 0 to 3 are lit.
		stars.StarClicked(3);
		Object.FindObjectOfType<InputField>().text = "Lovely";
		rating.StateCheckAndEndSequence();
		Assert.Equal("1000", FinishCounter("game_challenge_Rating"));
		Assert.EndsWith(":3", Saved(7));

		// Opened again, the saved rating shows the same four stars.
		Open(7, "game_challenge_Rating", RatingScene, true);
		Host.RunFor(0.1f);
		stars = Object.FindObjectOfType<PanelStars>();
		Assert.Equal(4, stars.stars.Count(s => s.sprite == stars.StarActive));
	}

	static void Press(string name)
	{
		// Calls the button's press handler directly instead of sending input. Find returns null
		// for a missing or inactive object, and the call then throws.
		GameObject.Find(name).GetComponent<buttonswap>().ButtonPressed();
	}

	[Fact]
	public void TextMultipleChoiceRightAnswerWinsAndReplaysWithoutScoring()
	{
		Open(0, "game_multiplechoice", MultipleChoiceScene);
		Host.RunFor(0.3f);
		// The question text loaded from the game must contain a question mark.
		Assert.Contains("?", GameObject.Find("midborder/text").GetComponent<TextMesh>().text);
		int stats = LoggedStats();
		Press("answer2");
		Assert.Equal("1000", FinishCounter("game_multiplechoice"));
		Assert.Equal("1000", Score);
		Assert.Equal("finished:1", Saved(0));
		Assert.True(LoggedStats() > stats);
		// After finishing, the challenge scene must no longer be the loaded level.
		Assert.NotEqual("game_multiplechoice", overallinterface.loadedLevelname());

		// Opened again: the saved answer replays, no score is added.
		Open(0, "game_multiplechoice", MultipleChoiceScene, true);
		FinishCounter("game_multiplechoice");
		Assert.NotEqual("game_multiplechoice", overallinterface.loadedLevelname());
		Assert.Equal("1000", Score);
	}
}
