/*
 * Runs an image puzzle challenge. The challenge texture is cut into an XYValue by XYValue grid of
 * quads laid over grid bars, and after a two second preview each piece is moved onto its own
 * holder in a shuffled row. The player drags pieces back onto the image: a drop near a piece's own
 * home locks it in and destroys its holder, and a drop near another piece's home flashes a marker
 * and sends the piece back. The game is won when no holders remain. The static flags
 * NextSceneLoadingStarted and startTimedSceneDispatcher tie together the end paths (win, give-up
 * through the button_answer key, an already-ended challenge, and the finish button), so that later
 * paths skip dispatching again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class testimageSplitScript : MonoBehaviour
{

    public int XYValue = 10; //this value will be the number of rows and columns in the puzzle.
    /// <summary>
    /// Sets the final scale of ImageSupport in PrepareThePuzzle as (1 + DesiredSize) / XYValue; for
    /// example, 5 and 10 give 0.6.
    /// </summary>
    public float DesiredSize = 5f;

    public Texture image;
    public Image testImage;
    public Texture2D WrongImage;

    public GameObject prefab;
    public GameObject GreyPanel;

    /// <summary>
    /// Filled in PrepareThePuzzle, looping over x and then y, with each piece named "x,y" so that
    /// its holder can be found as "holder" plus that name.
    /// </summary>
    private GameObject[] puzzle;
    private GameObject blank;

    /// <summary>
    /// While this flag is true, further presses cannot pick a different FirstPiece; it is cleared
    /// on mouse release.
    /// </summary>
    private bool FirstPieceTouched;
    private GameObject FirstPiece;


    public GameObject PieceHolderPrefab;
    /// <summary>
    /// Holds one holder for each piece not yet locked into place; the win check fires once this
    /// list is empty.
    /// </summary>
    List<GameObject> PieceHolders = new List<GameObject>();
    public GameObject Holder;
    public GameObject ImageSupport;
    Vector3 touchposition;
    bool touched;
    bool gameStarted;
    bool isWon;

    public Material Greenstuff;
    bool endgametriggered;
    Color newcolor;
    overallinterface overall;

    GameObject fullinterface;

    /// <summary>
    /// Set to false when the challenge state is already 3, so EndGame does not save results again.
    /// </summary>
    bool newWin = true;

    /// <summary>
    /// Blocks mouse picking and dropping until StartTimer has shuffled the pieces.
    /// </summary>
    bool starting = true;

    bool isHintAllowed;

    int Timer;
    public GameObject HintPanel;

    public Material barcolor;

    public float barsWidthModifier = 10;
    public GameObject backgroundColor;


    public Image backButton;
    public Image infoButton;
    public Image bottomDock;

    public Image Background;

    public Text Title;


    public UnityEngine.GameObject verticalbar;


    public UnityEngine.GameObject Finishbutton;
    public UnityEngine.GameObject ButtonHint;
    public UnityEngine.GameObject ButtonQuit;



    bool deactivated;

    Color greypanelColor;

    /// <summary>
    /// Static, so it survives scene loads; Awake resets it for each new puzzle.
    /// </summary>
    static bool NextSceneLoadingStarted = false;

    GameObject greeninfront;

    Camera puzzlecamera;

    /// <summary>
    /// A static method cannot start a coroutine, so QuitAndLoose raises this flag and the next
    /// Update starts TimedSceneDispatcher.
    /// </summary>
    private static bool startTimedSceneDispatcher = false;

    private bool scoreSaved;


    void Awake()
    {
        // The objects are looked up by name, so the scene must contain puzzlecamera and
        // greeninfront; greeninfront stays hidden until a win.
        puzzlecamera = GameObject.Find("puzzlecamera").GetComponent<Camera>();
        greeninfront = GameObject.Find("greeninfront");
        greeninfront.SetActive(false);
        NextSceneLoadingStarted = false;
        overall = overallinterface.instance;
        overallinterface.LoadRealGameDetails();
        overallinterface.FillInChallengeNodeFromChallengeNr(-1);
       
    }

    void Start()
    {
        // LoadData must run before PrepareThePuzzle, because it sets XYValue, which the grid and
        // piece layout depend on.
        startTimedSceneDispatcher = false;
        LoadDesign();
        LoadData();
        PrepareThePuzzle();

        string tmp = trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr", 0));
        // "9999" is the same answer QuitAndLoose saves, so a challenge given up earlier goes
        // straight to AutoExit.
        if (tmp == "9999")
        {
            StartCoroutine(AutoExit());
        }
        else if (trip_portal.ChallengeState(bufferme.GetInt("current_challengenr", 0)) == 3)
        {
            newWin = false;
            // Hiding the bars and disabling the EventSystem stops any input before AutoExit
            // leaves. Because newWin is false, no result is saved again.
            foreach (GameObject go in GameObject.FindGameObjectsWithTag("puzzlebar")) go.SetActive(false);
            GameObject.Find("EventSystem").SetActive(false);
            StartCoroutine(AutoExit());
        }
        else
        {
            StartCoroutine(StartTimer());
        }
    }

    void Update()
    {
       if (bufferme.HasKey("button_answer"))
        {
            // Deleting the key means each time it is set, ShowPuzzleWhenEnded starts only once.
            bufferme.DeleteKey("button_answer");
            StartCoroutine("ShowPuzzleWhenEnded");
        }

        if (testimageSplitScript.startTimedSceneDispatcher)
        {
            testimageSplitScript.startTimedSceneDispatcher = false;
            StartCoroutine("TimedSceneDispatcher");
        }


        // Hides the shared fullinterface object once during the puzzle; OnDestroy shows it again.
        if (GameObject.Find("fullinterface") && !deactivated)
        {
            fullinterface = GameObject.Find("fullinterface");
            fullinterface.SetActive(false);
            deactivated = true;
        }

        // Clears a stale drag flag on pieces other than FirstPiece after the button is released,
        // but leaves pieces that show the marker or are already placed.
        foreach (var piece in puzzle)
        {
            if (piece.GetComponent<puzzlePieceScript>().isBeingMoved && piece != FirstPiece && !Input.GetMouseButton(0) && !piece.GetComponent<puzzlePieceScript>().MyGreenStuff.activeInHierarchy && !piece.GetComponent<puzzlePieceScript>().isPlaced)
            {
                piece.GetComponent<puzzlePieceScript>().isBeingMoved = false;
            }
        }


        // A single touch, or a mouse press once the preview is over, starts a drag. The comma
        // check keeps only hits on objects named in the "x,y" pattern.
        if (Input.touchCount == 1 || (Input.GetMouseButtonDown(0) && !starting))
        {
            touched = true;
            RaycastHit hit = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit) && !FirstPieceTouched)
            {
                FirstPiece = hit.collider.gameObject;
                if (FirstPiece.name.Contains(","))
                {
                    FirstPieceTouched = true;
                    touchposition = Input.mousePosition;
                    FirstPiece.GetComponent<puzzlePieceScript>().isBeingMoved = true;

                    // The piece gets back its full-size scale and moves one unit down in z while
                    // it is being dragged.
                    FirstPiece.transform.localScale = FirstPiece.GetComponent<puzzlePieceScript>().originalSize;

                    Vector3 positionAux = FirstPiece.transform.position;
                    positionAux.z = positionAux.z - 1;
                    FirstPiece.transform.position = positionAux;

                }
            }
        }

        if (Input.GetMouseButtonUp(0) && !starting)
        {
            FirstPieceTouched = false;
            if (FirstPiece != null && FirstPiece.name.Contains(","))
            {
                touched = false;
                Vector3 positionAux = FirstPiece.transform.localPosition;
                // Limits local z to -380, the depth Randomize gives the holders.
                if (positionAux.z < -380)
                {
                    positionAux.z = -380;
                    FirstPiece.transform.localPosition = positionAux;
                }

                // The drop point and each home are compared with z set to 0, so only x and y count
                // toward the 8 unit distance.
                Vector3 positiondest = FirstPiece.transform.position;
                positiondest.z = 0;

                Vector3 position = ImageSupport.transform.TransformPoint(FirstPiece.GetComponent<puzzlePieceScript>().OriginalLocalPosition);

                position.z = 0;

                if (Vector3.Distance(positiondest, position) < 8f)
                {


                    // Setting localPosition afterwards decides the final spot, because the stored
                    // world position was taken before ImageSupport was rescaled.
                    FirstPiece.transform.position = FirstPiece.GetComponent<puzzlePieceScript>().OriginalWorldPosition;
                    FirstPiece.transform.localPosition = FirstPiece.GetComponent<puzzlePieceScript>().OriginalLocalPosition;
                    FirstPiece.GetComponent<puzzlePieceScript>().isPlaced = true;
                    // Removing and destroying the holder moves PieceHolders toward empty, which is
                    // the win condition.
                    PieceHolders.Remove(GameObject.Find("holder" + FirstPiece.name));
                    Destroy(GameObject.Find("holder" + FirstPiece.name));
                    FirstPiece = null;
                }
                else
                {
                    GameObject appropriatePiece = null;
                    // FirstPiece cannot match itself here, because it already failed the distance
                    // check against its own home. If several homes lie within 8 units, the last
                    // one in the array wins.
                    foreach (var piece in puzzle)
                    {
                        position = ImageSupport.transform.TransformPoint(piece.GetComponent<puzzlePieceScript>().OriginalLocalPosition);

                        position.z = 0;

                        if (Vector3.Distance(positiondest, position) < 8f)
                        {
                            appropriatePiece = piece;
                        }
                    }
                    if (appropriatePiece != null)
                    {
                        FirstPiece.transform.position = appropriatePiece.GetComponent<puzzlePieceScript>().OriginalWorldPosition;
                        FirstPiece.transform.localPosition = appropriatePiece.GetComponent<puzzlePieceScript>().OriginalLocalPosition;
                        FirstPiece.GetComponent<puzzlePieceScript>().isPlaced = true;
                        // isPlaced stays true while GoBackHome shows the marker, which keeps the
                        // other loops from touching the piece during that second.
                        StartCoroutine(GoBackHome(FirstPiece));
                        FirstPiece = null;
                    }
                    else
                    {
                        FirstPiece.GetComponent<puzzlePieceScript>().isBeingMoved = false;
                        // Shrinks the piece to holder size (XYValue / 3.6, about 2.78 when XYValue
                        // is 10) and slides it back to its holder.
                        FirstPiece.transform.localScale = new Vector3(XYValue / 3.6f, XYValue / 3.6f, XYValue / 3.6f);
                        FirstPiece.GetComponent<puzzlePieceScript>().Gotoslow(GameObject.Find("holder" + FirstPiece.name).transform.position);
                    }
                }

            }
        }

        if (FirstPiece && FirstPiece.name.Contains(","))
        {
            if (FirstPiece.GetComponent<puzzlePieceScript>().isPlaced)
            {
                return;
            }

            // While dragging, the piece follows the x and y of the ray hit but keeps its lifted z.
            if (FirstPiece.GetComponent<puzzlePieceScript>().isBeingMoved)
            {
                RaycastHit hit = new RaycastHit();
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(ray, out hit))
                {
                    float tmp;

                    tmp = FirstPiece.transform.position.z;
                    FirstPiece.transform.position = hit.point;
                    FirstPiece.transform.position = new Vector3(FirstPiece.transform.position.x, FirstPiece.transform.position.y, tmp);
                }
            }
        }


        // Pins every idle piece one unit in front of its holder, so the shuffled holder order
        // decides where pieces sit in the row. Locked pieces keep isBeingMoved true from their
        // pick-up, so they are skipped and never looked up against their destroyed holder.
        if (gameStarted)
        {
            for (int x = 0; x < XYValue; x++)
            {
                for (int y = 0; y < XYValue; y++)
                {
                    foreach (var piece in puzzle)
                    {
                        GameObject gameobject = GameObject.Find(x + "," + y);
                        if (!gameobject.GetComponent<puzzlePieceScript>().isBeingMoved && !gameobject.GetComponent<puzzlePieceScript>().moving)
                        {
                            gameobject.transform.position = GameObject.Find("holder" + x + "," + y).transform.position - new Vector3(0, 0, 1);
                        }
                    }
                }
            }
        }
        // The isWon flag makes EndGame start only once.
        if (!isWon && PieceHolders.Count == 0 && gameStarted)
        {
            isWon = true;
            StartCoroutine(EndGame());
        }
    }

    public void MixTheImage()
    {
        for (int x = 0; x < XYValue; x++)
        {
            for (int y = 0; y < XYValue; y++)
            {
                // Each holder is named "holder" plus the cell's "x,y", which is how all other
                // lookups find it.
                GameObject holder = Instantiate(PieceHolderPrefab);
                holder.GetComponent<RectTransform>().SetParent(Holder.GetComponent<RectTransform>());
                holder.transform.localScale = Vector3.one;
                holder.transform.localPosition = Vector3.zero;
                holder.name = "holder" + x + "," + y;
                foreach (var piece in puzzle)
                {
                    GameObject gameobject = GameObject.Find(x + "," + y);
                    Vector3 pos = holder.transform.position;

                    gameobject.transform.position = pos;
                    gameobject.transform.localScale = new Vector3(XYValue/3.6f,XYValue/3.6f, XYValue/3.6f);
                }
                PieceHolders.Add(holder);
            }
        }
        // The pieces are moved and resized onto their holders first; Randomize then reorders the
        // holders.
        Randomize();
    }
    public void CheckVictory()
    {

    }

    private void PrepareThePuzzle()
    {
        //helper for screen units' conversion into world space
        Vector3 ScreenUnitX0 = puzzlecamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
        Vector3 ScreenUnitX1 = puzzlecamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

        // This is the world size of one screen pixel. For example, 10 world units across 1080
        // pixels gives about 0.0093, making the bars about 0.0185 wide.
        float unitX = Mathf.Abs((ScreenUnitX1.x - ScreenUnitX0.x) / Screen.width);
        float unitY = Mathf.Abs((ScreenUnitX1.y - ScreenUnitX0.y) / Screen.height);

        barsWidthModifier = unitX * 2;



        //create the imagesupport and reposition it to the middle
        Rect russe = MyExtensions.GetWorldContourOfBoxes(GameObject.Find("puzzleBackground").GetComponent<RectTransform>());

        Transform barsAncor = GameObject.Find("BarsAncor").transform;
        Vector3 barsEntirePosition = barsAncor.position;

        // The bars are centred vertically on the puzzleBackground's world rectangle. ImageSupport
        // moves to the same x and y, with its z reduced by 0.1.
        barsEntirePosition.y = russe.center.y;
        barsAncor.position = barsEntirePosition;


        barsEntirePosition.z = ImageSupport.transform.position.z - 0.1f;
        ImageSupport.transform.position = barsEntirePosition;



        puzzle = new GameObject[XYValue * XYValue];

        //create the BordersRepresentation
        for (int i = 0; i < XYValue + 1; i++)
        {

            var basebar = Instantiate(verticalbar);
            basebar.SetActive(true);

            basebar.name = "horizontal " + i;

            basebar.transform.SetParent(barsAncor);
            basebar.transform.localScale = new Vector3(russe.height, barsWidthModifier, 1);
            // XYValue + 1 lines run from -height/2 to +height/2; with XYValue 4 they sit at -0.5,
            // -0.25, 0, 0.25 and 0.5 times the height.
            basebar.transform.localPosition = new Vector3(0, russe.height * ((float)i / XYValue - 0.5f), 0);
        }
        for (int i = 0; i < XYValue + 1; i++)
        {

            var basebar = Instantiate(verticalbar);
            basebar.SetActive(true);

            basebar.name = "vertical " + i;

            basebar.transform.SetParent(barsAncor);
            basebar.transform.localScale = new Vector3(barsWidthModifier, russe.height * 1.005f, 1);
            basebar.transform.localPosition = new Vector3(russe.width * ((float)i / XYValue - 0.5f), 0, 0);
        }



        // Each piece shows a 1/XYValue tile of the texture, offset by (x, y) tiles; for example,
        // with XYValue 4, piece 1,2 uses offset (0.25, 0.5).
        float textureDim = 1f / XYValue;
        {
            int count = 0;
            for (int x = 0; x < XYValue; x++)
            {
                for (int y = 0; y < XYValue; y++)
                {
                    var piece = Instantiate(prefab);
                    piece.transform.SetParent(GameObject.Find("ImageSupport").transform);
                    piece.GetComponent<Renderer>().material.mainTexture = image;

                    // Layer 5 is Unity's built-in UI layer.
                    piece.layer = 5;
                    piece.GetComponent<Renderer>().material.mainTextureScale = new Vector2(textureDim, textureDim);
                    piece.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(textureDim * x, textureDim * y);
                    // Centres the grid on ImageSupport; with XYValue 4, x = 0 sits at -1.5 and x =
                    // 3 at 1.5.
                    piece.transform.localPosition = new Vector3(x + 0.5f - XYValue / 2f, y + 0.5f - XYValue / 2f, 0f);
                    piece.name = x.ToString() + "," + y.ToString();

                    piece.GetComponent<puzzlePieceScript>().originalPuzzlePosition = new Vector2(x, y);
                    piece.GetComponent<puzzlePieceScript>().puzzlePosition = new Vector2(x, y);
                    // Saves the home position, scale and marker that the drag and drop logic later
                    // returns to.
                    piece.GetComponent<puzzlePieceScript>().OriginalWorldPosition = piece.transform.position;
                    piece.GetComponent<puzzlePieceScript>().OriginalLocalPosition = piece.transform.localPosition;
                    piece.GetComponent<puzzlePieceScript>().originalSize = piece.transform.localScale;
                    piece.GetComponent<puzzlePieceScript>().MyGreenStuff = piece.transform.Find("greenstuff").gameObject;
                    piece.GetComponent<puzzlePieceScript>().MyGreenStuff.GetComponent<Renderer>().material.mainTexture = WrongImage;
                    piece.GetComponent<puzzlePieceScript>().MyGreenStuff.SetActive(false);

                    puzzle[count++] = piece;
                }
            }

            //pretty ugly but avoids the bar being wider than the image
            {
                // With DesiredSize 5 and XYValue 10 the scale is 0.6, so the unit-spaced pieces
                // span 6 world units.
                float desiredSize = (1f + DesiredSize) / XYValue;
                ImageSupport.transform.localScale = new Vector3(desiredSize, desiredSize, 1);
            }
        }
    }

    private void Randomize()
    {
        // Each pass sends a random holder to the first sibling slot. Picks can repeat, so some
        // holders move more than once and others not at all.
        System.Random rnd = new System.Random();
        for (int i = 0; i < puzzle.Length; i++)
        {
            int r = rnd.Next(0, puzzle.Length);
            GameObject go = GameObject.Find("holder" + puzzle[r].name);

            go.transform.SetAsFirstSibling();
        }

        for (int i = 0; i < puzzle.Length; i++)
        {
            GameObject go = GameObject.Find("holder" + puzzle[i].name);
            Vector3 tmp = go.transform.localPosition;
            // Every holder gets local z -380, the same depth that dropped pieces are limited to.
            tmp.z = -380;
            go.transform.localPosition = tmp;
        }
    }

    private IEnumerator StartTimer()
    {
        // The finished image stays visible for two seconds before MixTheImage scatters it; input
        // opens up at the same moment.
        yield return new WaitForSeconds(2);
        starting = false;
        MixTheImage();
        gameStarted = true;
    }

    private void LoadDesign()
    {
      
        StaticHelper.LoadThemeImageInObject("ButtonBar", bottomDock);
        StaticHelper.LoadThemeImageInObject("ChallengeBackground", Background);
        // Only the check button's image load is wrapped, so a failure there does not stop the
        // other theme images from loading.
        try {
            StaticHelper.LoadGameImageInObject("CheckButton", Finishbutton.GetComponent<Image>()); }
        catch { }
        StaticHelper.LoadGameImageInObject("HintButtonBlink", ButtonHint.GetComponent<Image>());

        // The hint panel is activated just long enough to reset its timer and load the challenge
        // image, then hidden again.
        HintPanel.SetActive(true);
        HintPanel.GetComponent<showAndHide>().timer = 0;

        Image HintPanelImage = HintPanel.transform.Find("Image").GetComponent<Image>();
        StaticHelper.LoadChallengeImageInObject("ChallengeImage", HintPanelImage);
        HintPanel.SetActive(false);

        Title.color = overallinterface.ChallengeQuestionTextColor;
    }

    private void LoadData()
    {
        overallinterface.challenge_item = overallinterface.challenge;
        // A missing or non-numeric XYValue attribute makes this throw, which stops Start before
        // the puzzle is built.
        XYValue = int.Parse(overallinterface.challenge_item.Attributes.GetNamedItem("XYValue").Value);
        // Only the exact string "true" turns the hint on.
        if (overallinterface.challenge_item.Attributes.GetNamedItem("ShowExample").Value == "true")
        {
            isHintAllowed = true;
        }
        else
        {
            isHintAllowed = false;
        }

        try
        {
            // A missing or bad Timer attribute is ignored, and Timer keeps 0.
            Timer = int.Parse(overallinterface.challenge_item.Attributes.GetNamedItem("Timer").Value);
        }
        catch { }


        StaticHelper.LoadChallengeImageInObject("ChallengeImage", testImage);
  
        var fitter = testImage.GetComponent<AspectRatioFitter>();
        if (fitter != null)
            MyExtensions.AdaptAspectRatioFromTexture(fitter);

        // The texture is read from testImage after the challenge image has been loaded into it,
        // and is the one cut into pieces.
        image = testImage.mainTexture;


        if (isHintAllowed)
        {
            ButtonHint.SetActive(true);
        }
    }

    private IEnumerator GoBackHome(GameObject obj)
    {
        obj.GetComponent<puzzlePieceScript>().MyGreenStuff.SetActive(true);
        obj.GetComponent<puzzlePieceScript>().MyGreenStuff.GetComponent<Renderer>().material.mainTexture = WrongImage;
        // A scale of 1.05 with an offset of -0.025 spans -0.025 to 1.025, so the marker texture is
        // centred on the piece.
        obj.GetComponent<puzzlePieceScript>().MyGreenStuff.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1.05f, 1.05f);
        obj.GetComponent<puzzlePieceScript>().MyGreenStuff.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(-0.025f, -0.025f);

        // After one second the piece is unlocked, made holder-sized again and slid back to its
        // holder at depth -380.
        yield return new WaitForSeconds(1);
        obj.GetComponent<puzzlePieceScript>().MyGreenStuff.SetActive(false);
        GameObject temp = GameObject.Find("holder" + obj.name);
        obj.GetComponent<puzzlePieceScript>().isPlaced = false;
        obj.GetComponent<puzzlePieceScript>().isBeingMoved = false;
        obj.transform.localScale = new Vector3 (XYValue / 3.6f, XYValue / 3.6f, XYValue / 3.6f);
        Vector3 vv = temp.transform.position;
        vv.z = -380;

        obj.GetComponent<puzzlePieceScript>().Gotoslow(vv);

    }

    private IEnumerator EndGame()
    {
        // The finish button is shown and quit is hidden whether or not the block below runs.
        Finishbutton.SetActive(true);
        ButtonQuit.SetActive(false);

        rewardScriptData dataToDisplay = null;


        if (!NextSceneLoadingStarted)
        {
            foreach (var bar in GameObject.FindGameObjectsWithTag("puzzlebar"))
            {
                bar.SetActive(false);
            }
            greeninfront.SetActive(true);
            dataToDisplay = new rewardScriptData(true, false);
           
            // Results are saved only for a new win; scoreSaved keeps the score from being recorded
            // twice.
            if (newWin)
            {
                timer_display.StopChallengeTimer();
                trip_portal.ChallengeSaveStateNotFinished(bufferme.GetInt("current_challengenr", 0));
                trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr", 0), 1);

                if (!scoreSaved)
                {
                    StaticHelper.ChallengeEnd_Reward_TripSave_Score(true, true);
                    scoreSaved = true;
                }

                playerstats.Game_EndOfChallengeStat(true);
            }

            // The flag is set before the two second wait, so other end paths that check it in that
            // time skip their own dispatch.
            NextSceneLoadingStarted = true;

            yield return new WaitForSeconds(2);

            if (dataToDisplay == null)
            {
                dataToDisplay = new rewardScriptData(true, false);
            }
            rewardScript.dataToDisplay = dataToDisplay;

            StartCoroutine(TimedSceneDispatcher());
         
        }
    }

    private IEnumerator ShowPuzzleWhenEnded()
    {
        // Removing showAndHide leaves the hint panel, with the full image, shown permanently while
        // the game is given up.
        HintPanel.SetActive(true);
        showAndHide test = HintPanel.GetComponent<showAndHide>();
        if (test != null)
        {
            Destroy(test);
        }


        greypanelColor = GreyPanel.GetComponent<Image>().color;
        GreyPanel.GetComponent<Image>().color = Color.white;

        QuitAndLoose();

        NextSceneLoadingStarted = true;
        yield return new WaitForSeconds(2f);

        NextSceneLoadingStarted = true;
    }


    /// <summary>
    /// Static, so other scripts can end the puzzle as a loss. Saving answer 9999 makes a later
    /// Start of this challenge go straight to AutoExit.
    /// </summary>
    public static void QuitAndLoose()
    {
        
        if (!NextSceneLoadingStarted)
        {
            trip_portal.ChallengeSaveStateNotFinished(bufferme.GetInt("current_challengenr", 0));
            trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr", 0), 9999);

            StaticHelper.ChallengeEnd_Reward_TripSave_Score(false, true);

            rewardScriptData dataToDisplay = new rewardScriptData(false, false);
            rewardScript.dataToDisplay = dataToDisplay;
            playerstats.Game_EndOfChallengeStat(false);

            startTimedSceneDispatcher = true;
            
        }
        NextSceneLoadingStarted = true;

    }

    public void OnFinishButtonPRessed()
    {
        // EndGame sets the flag before finishing, so after a win this press only sets the flag
        // again.
        if (!NextSceneLoadingStarted)
        {
            rewardScriptData dataToDisplay = new rewardScriptData(false, false);
            rewardScript.dataToDisplay = dataToDisplay;
            StartCoroutine(TimedSceneDispatcher());
        }

        NextSceneLoadingStarted = true;
    }

    private IEnumerator TimedSceneDispatcher()
    {
        // Waits each frame until the score counter stops running, and only then dispatches the
        // scene.
        GameObject loadedobj=countscore.CreateScoreCounter();
        while(countscore.ScoreCounterRunning(loadedobj))
        yield return null;
        rewardScript.SceneDispatcher(false);
    }




    private IEnumerator AutoExit()
    {
        rewardScriptData dataToDisplay = new rewardScriptData(true, false);
        rewardScript.dataToDisplay = dataToDisplay;

        foreach (var part in GameObject.FindGameObjectsWithTag("puzzlebar"))
        {
            // Bars and background take the fixed colour, then after two seconds the scene is
            // dispatched unless another path has already started.
            part.GetComponent<Renderer>().material.color = new Color32(125, 188, 87, 255);
        }
        backgroundColor.GetComponent<Image>().color = new Color32(125, 188, 87, 255);

        yield return new WaitForSeconds(2f);

        if (!NextSceneLoadingStarted)
        {
            StartCoroutine(TimedSceneDispatcher());
        }
        NextSceneLoadingStarted = true;
    }

    public void HintButtonPressed()
    {
        HintPanel.SetActive(true);
        HintPanel.GetComponent<showAndHide>().timer = 0;
        // The grey panel's colour is saved so that HintPanelExit can restore it.
        greypanelColor = GreyPanel.GetComponent<Image>().color;
        GreyPanel.GetComponent<Image>().color = Color.white;
    }

    public void HintPanelExit()
    {
        HintPanel.SetActive(false);
        GreyPanel.GetComponent<Image>().color = greypanelColor;
    }

    void OnDestroy()
    {
        // Restores the shared interface that Update hid, but only if this puzzle was the one that
        // hid it.
        if (deactivated && fullinterface != null)
        {
            fullinterface.SetActive(true);
        }
    }
}
