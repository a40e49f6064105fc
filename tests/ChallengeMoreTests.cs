/*
 * Tests that build, for each challenge scene, the bare object tree its scripts look up by name,
 * then open the challenge with Open, drive frames through Host and check the shown text, the saved
 * answer and the score counter. Each scene builder keeps the scripts object inactive while
 * components and their references are attached, then activates it so the scripts start with every
 * field already wired. Answers sent to the server are read from ServerStandIn.Store under its Sync
 * lock. The last test walks every challenge through a loss, a give-up or a time-out with the
 * shared Lost checks.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Linq;
using LocalServer;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;
using static ChallengeSupport;

// The open question, QR code, photo and puzzle challenges played from their scenes' scripts,
// and the lose/give-up/time-out paths of the challenges.
public class ChallengeMoreTests : AppTest
{
	public ChallengeMoreTests()
	{
		// Exceptions thrown inside scripts reach only Unity's log, so they are echoed to the
		// console to show up in the test output.
		Application.logMessageReceived += (c, s, t) => { if (t == LogType.Exception) Console.WriteLine(s); };
	}

	static Image Img(GameObject parent, string path) { return Add<Image>(parent, path); }

	// game_Question's canvas: question, counter text, check and quit buttons, an input field with its placeholder.
	static void QuestionScene()
	{
		// GameObject.Find only returns active objects, so the scene's parents are created active
		// and only the scripts object is switched off.
		GameObject canvas = Child(null, "Canvas");
		canvas.AddComponent<Canvas>();
		Child(null, "EventSystem").AddComponent<EventSystem>();
		Img(canvas, "ButtonCheck");
		Img(canvas, "ButtonQuit");
		InputField field = Add<InputField>(canvas, "InputField");
		// The InputField needs its text and placeholder components set by hand, as a scene file
		// would.
		field.textComponent = Add<Text>(canvas, "InputField/Text");
		field.placeholder = Add<Text>(canvas, "InputField/InputPlaceholder");
		GameObject scripts = Child(null, "scripts");
		// While scripts is inactive, AddComponent does not run Awake, so the fields set below are
		// in place when activation at the end starts the scripts.
		scripts.SetActive(false);
		game_Question q = scripts.AddComponent<game_Question>();
		q.displayText = Add<Text>(canvas, "Count");
		q.questionText = Add<Text>(canvas, "Question");
		game_Question_loadData data = scripts.AddComponent<game_Question_loadData>();
		data.ChallengeImage = Img(canvas, "ChallengeImage");
		data.TreasureHintPageBackground = Img(canvas, "Background");
		// Both scripts share one Text, so whichever writes the question writes the same label.
		data.QuestionText = q.questionText;
		data.ButtonBar = Img(canvas, "ButtonBar");
		scripts.SetActive(true);
	}

	/// <summary>
	/// The check button starts inactive (the test asserts so), and Transform.Find still finds
	/// inactive children where GameObject.Find would not.
	/// </summary>
	static GameObject Check() { return GameObject.Find("Canvas").transform.Find("ButtonCheck").gameObject; }

	static AnswerRecord LastAnswer()
	{
		// Reads under the same lock as every other read of the store here; LastOrDefault gives
		// null while no answer is recorded.
		lock (ServerStandIn.Store.Sync)
			return ServerStandIn.Store.Data.Answers.LastOrDefault();
	}

	[Fact]
	public void OpenQuestionSavesAndSendsTheAnswerAndAlwaysWins()
	{
		Open(4, "game_Question", QuestionScene);
		Host.RunFor(0.2f);
		Assert.Equal("What did you like most on this trip?", GameObject.Find("Question").GetComponent<Text>().text);
		Assert.False(Check().activeSelf);
		// ButtonCheck is added after the scene starts and given a 4x4 texture, so the later
		// Assert.Same can tell by reference that the enabled texture is shown.
		ButtonCheck look = Check().AddComponent<ButtonCheck>();
		look.checkButton = Check().GetComponent<Image>();
		look.checkButtonEnabled = new Texture2D(4, 4);
		int answers;
		// The count is taken before answering, so the wait below ends on a new record and not on
		// one from an earlier test.
		lock (ServerStandIn.Store.Sync) answers = ServerStandIn.Store.Data.Answers.Count;
		Object.FindObjectOfType<InputField>().text = "The fountain & the gallery";
		// One frame lets the script see the typed text and show the check button; the next lets
		// ButtonCheck swap its sprite.
		Host.Frame();
		Assert.True(Check().activeSelf);
		Host.Frame();
		Assert.Same(look.checkButtonEnabled, look.checkButton.sprite.texture);
		Object.FindObjectOfType<game_Question>().ButtonCheckPressed();
		Assert.Equal("1000", FinishCounter("game_Question"));
		Assert.Equal("finished:The fountain & the gallery", Saved(4));
		// RunUntil returns whether the condition came true within the limit, so the assert fails
		// if no new answer arrives.
		Assert.True(Host.RunUntil(() => { lock (ServerStandIn.Store.Sync) return ServerStandIn.Store.Data.Answers.Count > answers; }, 10));
		AnswerRecord sent = LastAnswer();
		Assert.Equal("The fountain & the gallery", sent.Answer);
		Assert.Equal("u1", sent.AnsweringUserId);
		Assert.Equal("11111111-0000-4000-8000-000000000005", sent.ChallengeId);
		Assert.Equal("What did you like most on this trip?", sent.Question);
	}

	// The camera scenes' objects game_photo looks up: the camera picture, its copy, the warning canvas.
	static game_photo CameraScene(bool readCode)
	{
		// A webcam device named back and a granted camera permission give game_photo a camera to
		// open.
		Host.AddWebCamDevice("back", false);
		Host.CameraPermission = true;
		// The warning canvas holds one child per platform message.
		GameObject warning = Child(null, "imagecanvastop/CanvasNoCameraWarning");
		Add<RectTransform>(warning, "NoCameraIos");
		Add<RectTransform>(warning, "NoCameraAndroid");
		warning.AddComponent<RectTransform>();
		Child(null, "interfacelayer");
		Add<RawImage>(null, "copyrawimage");
		Add<RawImage>(null, "RawImage");
		Child(null, "smallpreview");
		GameObject scripts = Child(null, "scripts");
		scripts.SetActive(false);
		game_photo photo = scripts.AddComponent<game_photo>();
		photo.ReadCodeBar = readCode;
		// The scripts object is still inactive; callers add their own challenge script and then
		// activate it.
		return photo;
	}

	static void QrScene()
	{
		GameObject scripts = CameraScene(true).gameObject;
		game_Qr qr = scripts.AddComponent<game_Qr>();
		qr.QuestionText = Add<Text>(null, "Canvas/Question");
		scripts.SetActive(true);
	}

	static Texture2D Qr(string text)
	{
		// Encodes the text as a QR code texture with the CielaSpike barcode library, to be served
		// as the camera's picture.
		return CielaSpike.Unity.Barcode.Barcode.GetEncoder(CielaSpike.Unity.Barcode.BarcodeType.QR_CODE).Encode(text).GetTexture();
	}

	[Fact]
	public void QrCodeOfTheIdentifierInTheCameraWins()
	{
		// The camera frame is set before Open so the very first decoded frame already shows the
		// code.
		Host.WebCamFrame = Qr("SAMPLE-QR-09");
		Open(8, "game_challenge_Qr", QrScene);
		Host.RunFor(0.1f);
		Assert.Equal("Scan the QR code on the door of the museum.", GameObject.Find("Canvas/Question").GetComponent<Text>().text);
		// game_photo decodes on a pool thread that sleeps real time between scans: let frames keep pace with it.
		Host.RunUntil(() => { System.Threading.Thread.Sleep(10); return GameObject.Find("scorecounter_text") != null; }, 20);
		Assert.Equal("1000", FinishCounter("game_challenge_Qr"));
		Assert.Equal("finished:SAMPLE-QR-09", Saved(8));
	}

	// game_webcamphoto's scene: the camera picture, the question on top, the photo button, the overlays pager.
	static void PhotoScene()
	{
		GameObject cam = new GameObject("Main Camera");
		// The tag makes this camera Camera.main.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		GameObject scripts = CameraScene(false).gameObject;
		GameObject top = Child(null, "top_anchor");
		Add<TextMesh>(top, "midborder/text");
		Add<MeshRenderer>(top, "topimage/stretchchild");
		Add<tk2dSprite>(top, "topimage/stretchchild/mask");
		Child(top, "inner_anchor");
		Child(top, "botimage").transform.localPosition = new Vector3(0, -2, 0);
		Child(null, "bottom_anchor_games/answers");
		Child(null, "photoicon").AddComponent<button_jumptoscene>();
		Add<RawImage>(null, "blackmask");
		Add<MeshRenderer>(null, "mytransparent");
		Child(null, "dots/pageindicator");
		Child(null, "dots/pageselector");
		GameObject page = Child(null, "overlays/overlay_page");
		Add<MeshRenderer>(page, "fullstretch");
		Add<MeshRenderer>(page, "horizontalstretch/adaptedS");
		Child(null, "overlays").AddComponent<game_photo_overlays>();
		Child(null, "takepicture").AddComponent<game_button_takepicture>();
		scripts.AddComponent<game_webcamphoto>();
		scripts.SetActive(true);
	}

	[Fact]
	public void PhotoIsSavedWithTheOverlayAndTheChallengeWon()
	{
		// A 64x48 frame, whose width of 64 is checked on RawImage once the camera picture is
		// shown.
		Host.WebCamFrame = new Texture2D(64, 48);
		bufferme.SetString("login_token", "t");
		Open(9, "game_webcamphoto", PhotoScene);
		Host.RunFor(0.5f);
		Assert.Equal("Take a picture of the fountain.", GameObject.Find("top_anchor/midborder/text").GetComponent<TextMesh>().text);
		// PhotoScene builds no page1, so this finds a page made during the run and checks its
		// fullstretch renderer got a texture.
		Assert.NotNull(GameObject.Find("page1/fullstretch").GetComponent<Renderer>().material.mainTexture);
		Assert.Equal(64, GameObject.Find("RawImage").GetComponent<RawImage>().texture.width);
		Object.FindObjectOfType<game_button_takepicture>().PhotoButtonPressed();
		// The photo button ends in the facebookpost scene; reaching it within the limit is the
		// condition.
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "facebookpost", 10));
		Assert.True(File.Exists(Path.Combine(DataFolder, "myphotos", "myimage.png")));
		// The stored picture's name is built from Game1 and the user u1.
		Assert.True(File.Exists(Path.Combine(DataFolder, "UserPictures", Game1 + "_en_u1_0.png")));
		Assert.Equal("game_webcamphoto", FacebookScript.data.SceneToJumpBackTo);
		Assert.Equal("finished:1", Saved(9));
		Assert.Equal("1000", Score);
	}

	// game_normalpuzzlechallenge's scene: the puzzle camera over the image support, the piece holders
	// below it, a plane behind to drag over, and the piece and holder prefabs the script clones.
	static void JigsawScene()
	{
		GameObject cam = new GameObject("puzzlecamera");
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		// An orthographic size of 150 shows 150 world units above and below the centre, so the
		// holder at y -100 is on screen.
		camera.orthographicSize = 150;
		cam.transform.position = new Vector3(0, 0, -1000);
		Child(null, "EventSystem").AddComponent<EventSystem>();
		Child(null, "greeninfront");
		Add<RectTransform>(null, "puzzleBackground");
		Child(null, "BarsAncor");
		// A large collider behind everything at z 10 gives the dragged piece something to hit
		// wherever the mouse goes.
		GameObject plane = Child(null, "dragplane");
		plane.AddComponent<BoxCollider>();
		plane.transform.position = new Vector3(0, 0, 10);
		plane.transform.localScale = new Vector3(2000, 2000, 1);
		GameObject piece = Child(null, "piece");
		// The piece prefab sits at x 5000, far outside the 150-unit view, so the template itself
		// is never under the mouse.
		piece.transform.position = new Vector3(5000, 0, 0);
		piece.AddComponent<MeshRenderer>();
		piece.AddComponent<BoxCollider>();
		piece.AddComponent<puzzlePieceScript>();
		Add<MeshRenderer>(piece, "greenstuff");
		GameObject canvas = Child(null, "Canvas");
		GameObject scripts = Child(null, "scripts");
		scripts.SetActive(false);
		testimageSplitScript jig = scripts.AddComponent<testimageSplitScript>();
		jig.prefab = piece;
		jig.PieceHolderPrefab = Add<RectTransform>(null, "holderprefab").gameObject;
		jig.Holder = Add<RectTransform>(null, "Holder").gameObject;
		// The test presses at (0, -100, 0), which is this holder's position.
		jig.Holder.transform.position = new Vector3(0, -100, 0);
		jig.ImageSupport = Child(null, "ImageSupport");
		jig.verticalbar = Child(null, "verticalbar");
		jig.verticalbar.tag = "puzzlebar";
		jig.verticalbar.AddComponent<MeshRenderer>();
		jig.verticalbar.SetActive(false);
		jig.testImage = Img(canvas, "TestImage");
		jig.WrongImage = new Texture2D(2, 2);
		jig.GreyPanel = Img(canvas, "GreyPanel").gameObject;
		jig.HintPanel = Child(canvas, "HintPanel");
		jig.HintPanel.AddComponent<showAndHide>();
		Img(jig.HintPanel, "Image");
		jig.backgroundColor = Img(canvas, "BackgroundColor").gameObject;
		jig.bottomDock = Img(canvas, "Dock");
		jig.Background = Img(canvas, "Background");
		jig.Title = Add<Text>(canvas, "Title");
		jig.Finishbutton = Img(canvas, "Finish").gameObject;
		jig.ButtonHint = Img(canvas, "Hint").gameObject;
		jig.ButtonQuit = Img(canvas, "Quit").gameObject;
		scripts.SetActive(true);
	}

	/// <summary>
	/// Camera.main is the puzzlecamera here, the only object tagged MainCamera in this scene.
	/// </summary>
	static Vector3 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

	[Fact]
	public void JigsawPiecesDroppedInPlaceWin()
	{
		Open(10, "game_normalpuzzlechallenge", JigsawScene);
		// 2.5 seconds lets the script split the image and build all pieces and holders.
		Host.RunFor(2.5f);
		// Holders are named by row and column of a 3x3 grid: i = 5 gives "holder1,2".
		Assert.Equal(9, Enumerable.Range(0, 9).Count(i => GameObject.Find("holder" + i / 3 + "," + i % 3) != null));
		// Piece 1,2 shows a third by a third of the texture, starting a third across and two
		// thirds up.
		Assert.Equal(new Vector2(1f / 3, 1f / 3), GameObject.Find("1,2").GetComponent<Renderer>().material.mainTextureScale);
		Assert.Equal(new Vector2(1f / 3, 2f / 3), GameObject.Find("1,2").GetComponent<Renderer>().material.mainTextureOffset);
		for (int i = 0; i < 9; i++)
		{
			// Pressing on the holder picks up the next piece; Single asserts exactly one piece is
			// moving and not yet placed.
			Host.MouseDown(OnScreen(new Vector3(0, -100, 0)));
			Host.Frame();
			puzzlePieceScript piece = Object.FindObjectsOfType<puzzlePieceScript>().Single(p => p.isBeingMoved && !p.isPlaced);
			// The piece's home is its original local position under ImageSupport, turned into
			// world and then screen coordinates.
			Vector3 home = OnScreen(GameObject.Find("ImageSupport").transform.TransformPoint(piece.OriginalLocalPosition));
			// Moving and releasing each get their own frame so the piece follows the mouse before
			// it is dropped.
			Host.SetMousePosition(home);
			Host.Frame();
			Host.MouseUp(home);
			Host.Frame();
			Assert.True(piece.isPlaced);
		}
		Assert.Equal("1000", FinishCounter("game_normalpuzzlechallenge"));
		Assert.Equal("finished:1", Saved(10));
	}

	// game_challenge_SlidingPuzzle's canvas: the grid panel with one tile to clone, two floaters, the hint panel.
	static void SlidingScene()
	{
		GameObject canvas = Child(null, "Canvas");
		canvas.AddComponent<Canvas>();
		Child(null, "EventSystem").AddComponent<EventSystem>();
		Child(null, "CanvasOverGui");
		Img(canvas, "HintButton");
		GameObject panel = Child(canvas, "Panel");
		panel.AddComponent<RectTransform>();
		// The grid layout places the tiles cloned from Tile under Panel.
		panel.AddComponent<GridLayoutGroup>();
		Child(canvas, "greenborder");
		GameObject tile = Child(panel, "Tile");
		tile.AddComponent<RectTransform>();
		tile.AddComponent<Image>();
		tile.AddComponent<Button>();
		tile.AddComponent<SlidingPiece>();
		SlidingPanel sliding = panel.AddComponent<SlidingPanel>();
		// Two floaters, one for each tile of a swap.
		sliding.floatingPieces = new SlidingFloater[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject f = Child(canvas, "Floater" + i);
			f.AddComponent<RectTransform>();
			Img(f, "ImagePiece").gameObject.AddComponent<Outline>();
			f.AddComponent<FollowOtherUiSize>();
			sliding.floatingPieces[i] = f.AddComponent<SlidingFloater>();
		}
		GameObject scripts = Child(null, "scripts");
		scripts.SetActive(false);
		game_challenge_SlidingPuzzle game = scripts.AddComponent<game_challenge_SlidingPuzzle>();
		game.questionText = Add<Text>(canvas, "Question");
		game.hintPanel = Child(canvas, "HintPanel");
		Img(game.hintPanel, "HintImage");
		game.greenPanelPrefab = Img(null, "GreenPanel").gameObject;
		scripts.SetActive(true);
	}

	// Swaps the tiles home one by one, as drag and drop would, waiting for the floaters each time.
	static void SolveSliding()
	{
		Transform panel = GameObject.Find("Canvas/Panel").transform;
		for (int i = 0; i < 9; i++)
		{
			// home is the tile whose own place is slot i, and there is the tile now in slot i.
			SlidingPiece home = panel.GetComponentsInChildren<SlidingPiece>().Single(p => ColRow.CrToIndex(p.colRow) == i);
			SlidingPiece there = panel.GetChild(i).GetComponent<SlidingPiece>();
			// Slots before i already hold their own tiles, so home sits at slot i or later; each
			// swap fixes slot i without touching earlier slots, taking at most 8 swaps for 9
			// tiles.
			if (home == there) continue;
			home.OnClick();
			there.OnMouseEnter();
			Host.Frame();
			// A floater without a target has finished moving; the next swap waits until both have,
			// for up to 5.
			Assert.True(Host.RunUntil(() => Object.FindObjectOfType<SlidingPanel>().floatingPieces.All(f => f.target == null), 5));
		}
	}

	[Fact]
	public void SlidingPuzzleTilesSwappedHomeWin()
	{
		Open(11, "game_challenge_SlidingPuzzle", SlidingScene);
		Host.RunFor(0.3f);
		Assert.Equal("Slide the tiles back in order.", GameObject.Find("Canvas/Question").GetComponent<Text>().text);
		SlidingPiece[] tiles = Object.FindObjectsOfType<SlidingPiece>();
		Assert.Equal(9, tiles.Length);
		// At least one tile starts out of place, so the win below comes from the swaps.
		Assert.Contains(tiles, t => !t.isCorrect);
		Assert.Equal(new Vector2(4f / 3, 0), GameObject.Find("SlidingPiece(1,2)").GetComponent<Image>().sprite.rect.position);
		SolveSliding();
		Assert.Equal("1000", FinishCounter("game_challenge_SlidingPuzzle"));
		Assert.Equal("finished:sliding_correct", Saved(11));
	}

	[Fact]
	public void SlidingPuzzleOpenedAgainLogsNoSecondWin()
	{
		Open(11, "game_challenge_SlidingPuzzle", SlidingScene);
		// Stores the win directly, so the reopening below sees the challenge as already solved.
		trip_portal.ChallengeSetAnswer(11, "sliding_correct");
		// The count of logged stats before reopening; finishing again must not add one.
		int stats = LoggedStats();
		Open(11, "game_challenge_SlidingPuzzle", SlidingScene, true);
		FinishCounter("game_challenge_SlidingPuzzle");
		Assert.Equal(stats, LoggedStats());
	}

	// A scene builder of the first challenge tests.
	static Action Scene(string name)
	{
		// Calls a private static scene builder of ChallengeTests by name; a wrong name makes
		// GetMethod return null and Invoke throw.
		return () => typeof(ChallengeTests).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
	}

	// Whether the last challenge stat the app stacked tells of a win.
	static bool LastStatWon()
	{
		object won = null;
		// Later stats overwrite earlier ones, so won ends as the Success of the last stat that has
		// both ChallengeId and Success.
		foreach (string json in StatJsons())
		{
			var stat = (IDictionary)MiniJSON.Json.Deserialize(json);
			if (stat.Contains("ChallengeId") && stat.Contains("Success")) won = stat["Success"];
		}
		// With no such stat, won stays null and unboxing it to bool throws.
		return (bool)won;
	}

	// The challenge ends through its score counter as a loss: nothing scored, the loss saved and logged
	// (the ranked answers log every end, a give-up too, as a success).
	static void Lost(int nr, string scene, string saved, bool loggedAsLoss = true)
	{
		FinishCounter(scene);
		Assert.Equal(saved, Saved(nr));
		Assert.Equal("0", Score);
		// When the end is logged as a success, the last stat must say true instead of false.
		Assert.Equal(!loggedAsLoss, LastStatWon());
		// The reward screen's data must record no win, whatever the stat says; the scene name
		// labels a failure.
		Assert.False(rewardScript.dataToDisplay.waswin, scene);
	}

	static void Quit()
	{
		// Ends the running challenge through the quit button's method, as a give-up.
		new GameObject("quit").AddComponent<SimpleSceneCalls>().QuitChallengeButton();
	}

	[Fact]
	public void WrongAnswersGivingUpAndTimeOutsLoseWithoutScore()
	{
		Open(0, "game_multiplechoice", Scene("MultipleChoiceScene"));
		Host.RunFor(0.3f);
		GameObject.Find("answer1").GetComponent<buttonswap>().ButtonPressed();
		// The pressed answer is saved as played:0 and ends the challenge lost.
		Lost(0, "game_multiplechoice", "played:0");

		Open(2, "game_multiplechoicesound", Scene("SoundChoiceScene"));
		Host.RunFor(0.2f);
		Quit();
		// A give-up is saved with the answer 9999.
		Lost(2, "game_multiplechoicesound", "played:9999");

		Open(3, "game_weightedmultiplechoice", Scene("WeightedScene"));
		Host.RunFor(0.2f);
		Quit();
		Lost(3, "game_weightedmultiplechoice", "played:9999", false);

		// The open question given up sends an empty answer.
		Open(4, "game_Question", QuestionScene);
		Host.RunFor(0.2f);
		Quit();
		// The empty answer is sent in the background, so this polls until the latest record is the
		// empty one from u1.
		Assert.True(Host.RunUntil(() => LastAnswer() != null && LastAnswer().Answer == "" && LastAnswer().AnsweringUserId == "u1", 10));
		// The score counter still has to finish before the score is read.
		FinishCounter("game_Question");
		Assert.Equal("0", Score);

		Open(8, "game_challenge_Qr", QrScene);
		Host.RunFor(0.2f);
		Object.FindObjectOfType<game_Qr>().OnSkipButtonPressed();
		// The skipped QR challenge saves played: with no identifier after it.
		Lost(8, "game_challenge_Qr", "played:");

		// Time-outs: the jigsaw ends at once, the sliding puzzle shows its picture first.
		Open(10, "game_normalpuzzlechallenge", JigsawScene);
		Host.RunFor(0.5f);
		// Storing 9999 under button_answer is how these tests time the puzzles out.
		bufferme.SetInt("button_answer", 9999);
		Lost(10, "game_normalpuzzlechallenge", "played:9999");

		Open(11, "game_challenge_SlidingPuzzle", SlidingScene);
		Host.RunFor(0.3f);
		bufferme.SetInt("button_answer", 9999);
		// One frame later the sliding puzzle has shown its hint panel with the picture, before it
		// ends.
		Host.Frame();
		Assert.True(GameObject.Find("Canvas/HintPanel").activeSelf);
		Lost(11, "game_challenge_SlidingPuzzle", "played:sliding_fail");

		// The photo's end-of-challenge button.
		Open(9, "game_webcamphoto", () => { PhotoScene(); Child(null, "giveup").AddComponent<game_button_endofchallenge>(); });
		Host.RunFor(0.3f);
		// The press goes through the buttonswap found on the giveup object that holds the
		// end-of-challenge button.
		GameObject.Find("giveup").GetComponent<buttonswap>().ButtonPressed();
		Lost(9, "game_webcamphoto", "played:9999");
	}
}
