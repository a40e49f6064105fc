/*
 * Runs a photo challenge scene. Awake loads the game details, picks the challenge XML node that
 * matches the stored challenge number, reads its points and image path, fits the answer panel to
 * the screen's aspect ratio and starts two coroutines. LoadImage scales the challenge image over
 * the top area and fades a black mask away. CheckAnswer finishes at once if an answer was already
 * saved; otherwise it waits for the "phototaken" key, records the outcome and hands off to the
 * reward scene. The Dispatched flag keeps the score counter and scene dispatch to one run.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;

public class game_webcamphoto: MonoBehaviour {

    overallinterface overall;
    TextMesh question;
    tk2dSprite mask;
    GameObject picture;
    string imagepath;
    Texture2D texture;
    bool ScreenHit = false;
    Camera cam;

    string succes = "";
    string failed = "";

    GameObject midborder;
    GameObject answersanchor;

    Vector3 midbordervec;
    int goodAnswerInt;
    /// <summary>
    /// Set before the first score counter starts, so the second dispatch point in CheckAnswer is
    /// skipped after the first has run.
    /// </summary>
    bool Dispatched = false;

    void Awake() {

        Dispatched = false;

        overallinterface.LoadRealGameDetails();
        overallinterface.FillInChallengeNodeFromChallengeNr(-1);

        bufferme.SetInt("photogamestarted", 1);
        bufferme.DeleteKey("ContinueGame");
        bufferme.SetInt("photochallengeon", 1);
        cam = GameObject.Find("Main Camera").GetComponent<Camera>();
        bufferme.DeleteKey("button_answer");

        midborder = Helper.FindInChildren(GameObject.Find("top_anchor"), "midborder");
        answersanchor = Helper.FindInChildren(GameObject.Find("bottom_anchor_games"), "answers");
        // The correction is 0 at an aspect of 0.5634 and grows for wider screens; for example, at
        // 0.75 it is (1.331 - 1) / 2 ≈ 0.166, which gives answers y ≈ 0.079 and scale 0.95 - 0.484
        // ≈ 0.466.
        float tmpcorrector = (float)Screen.width / (float)Screen.height;
        float sizecorrector = 0.5633803f;
        tmpcorrector = ((tmpcorrector / sizecorrector) - 1) / 2;
        // The midborder position is only stored here; LoadImage applies it after its delay.
        midbordervec = midborder.transform.localPosition;
        midbordervec.y = tmpcorrector;
        Vector3 tmpv3 = answersanchor.transform.localPosition;
        tmpv3.y = (tmpcorrector) / 2.1f;
        answersanchor.transform.localPosition = tmpv3;
        tmpv3 = answersanchor.transform.localScale;
        tmpv3.x = 0.95f - (tmpcorrector * 2.92f);
        tmpv3.y = 0.95f - (tmpcorrector * 2.92f);
        answersanchor.transform.localScale = tmpv3;

        overall = overallinterface.GetOver().GetComponent<overallinterface>();

        picture = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"), "topimage"), "stretchchild");
        mask = Helper.FindInChildren(picture, "mask").GetComponent<tk2dSprite>();
        question = Helper.FindInChildren(GameObject.Find("top_anchor"), "text").GetComponent<TextMesh>();

        int outuse = bufferme.GetInt("current_challengenr", 0);

        // Counts every Challenges child across all routes as one flat index; the node at index
        // current_challengenr becomes the challenge, and if none matches, the node from
        // FillInChallengeNodeFromChallengeNr stays in place.
        int count = 0;
        foreach (XmlNode x in overallinterface.challengeroutes) {
            foreach (XmlNode x2 in x.SelectSingleNode("Challenges")) {
                if (count == outuse) {
                    overallinterface.challenge = x2;
                }
                count++;
            }
        }
        succes = overallinterface.challenge.Attributes.GetNamedItem("PointsOnSuccess").Value;
        failed = overallinterface.challenge.Attributes.GetNamedItem("PointsOnFail").Value;

        // Builds the image path under the persistent data folder for the current game and
        // normalises backslashes before the directory check.
        imagepath = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + overallinterface.challenge.SelectSingleNode_InnterText("ChallengeImage", string.Empty);
        imagepath = imagepath.Replace("\\", "/");
        imagepath = overallinterface.MakeSureExistingDirectoryMatchesPath(imagepath);

        string ss = overallinterface.challenge.Attributes.GetNamedItem_Value("CorrectAnswer", "0");

        // int.Parse throws if the attribute is not numeric; a missing attribute gives "0".
        goodAnswerInt = int.Parse(ss);
        StartCoroutine(LoadImage());
        StartCoroutine(CheckAnswer());

        question.color = overallinterface.ChallengeQuestionTextColor;
    }

    void Start() {
        if (overallinterface.challenge.SelectSingleNode("Text") != null) {
            string mytext = overallinterface.challenge.SelectSingleNode("Text").InnerText;
            mytext = mytext.Replace("\n", " ");
            mytext = mytext.Replace("\r", " ");
            wraptextmesh.TryWrap(question.gameObject, mytext, false);
        }

    }

    void Update() {
        // Nothing is checked while the info overlay key exists.
        if (bufferme.HasKey("infooverlay"))
            return;


        if (bufferme.HasKey("ContinueGame")) {
            ScreenHit = true;
        }
    }


    /// <summary>
    /// If a saved answer other than "-1" exists, the challenge is marked done and dispatched
    /// immediately; the coroutine then still waits for "phototaken", but the flag set here skips
    /// the second stats call and Dispatched blocks a second dispatch.
    /// </summary>
    IEnumerator CheckAnswer() {

        bool testGame_EndOfChallengeStat = false;
        int current_challengenr = bufferme.GetInt("current_challengenr", 0);
        string challengeLoadAnswer = trip_portal.ChallengeLoadAnswer(current_challengenr);
        if (!string.IsNullOrEmpty(challengeLoadAnswer) && challengeLoadAnswer != "-1") {
            Debug.Log("Not Answer ...");
            trip_portal.ChallengeSaveState(bufferme.GetInt("current_challengenr", 0));
            trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr", 0), 1);
            rewardScriptData dataToDisplay = new rewardScriptData(true, false);
            rewardScript.dataToDisplay = dataToDisplay;

            testGame_EndOfChallengeStat = true;
            playerstats.Game_EndOfChallengeStat(true);
            succes = "0";

            if (!this.Dispatched) {
                Dispatched = true;
                GameObject loadedobj = countscore.CreateScoreCounter();
                while (countscore.ScoreCounterRunning(loadedobj))
                    yield return null;

                rewardScript.SceneDispatcher();
            }
        }

        // Polls every 0.1 s until another scene or script writes the key.
        while (!bufferme.HasKey("phototaken")) {
            yield return new WaitForSeconds(0.1f);

        }

        GameObject gobj = GameObject.Find("photoicon");
        button_jumptoscene bjmp = gobj.GetComponent<button_jumptoscene>();
        // Removing button_jumptoscene stops the photo icon from being used again once a result is
        // in.
        Destroy(bjmp);

        timer_display.StopChallengeTimer();

        rewardScriptData dataToDisplay2;

        // A value of 9999 is stored as the answer and shown with reward data (false, false); any
        // other value gets (true, false).
        if (bufferme.GetInt("phototaken", 0) == 9999) {
            trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr", 0), 9999);
            dataToDisplay2 = new rewardScriptData(false, false);
        } else {
            dataToDisplay2 = new rewardScriptData(true, false);
        }

        bufferme.SetInt("gamewon", 1);
        rewardScript.dataToDisplay = dataToDisplay2;

        // Only a challenge that was not already finished saves its not-finished state and records
        // stats here.
        if (!testGame_EndOfChallengeStat) {
            rewardScript.dataToDisplay = dataToDisplay2;
            if (bufferme.GetInt("phototaken", 0) == 9999) {
                trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr", 0), 9999);
                trip_portal.ChallengeSaveStateNotFinished(bufferme.GetInt("current_challengenr", 0));
            }
            playerstats.Game_EndOfChallengeStat(false);
        }

        if (!this.Dispatched) {
            Dispatched = true;

            GameObject loadedobj = countscore.CreateScoreCounter();
            while (countscore.ScoreCounterRunning(loadedobj))
                yield return null;

            rewardScript.SceneDispatcher();
        }
    }

    /// <summary>
    /// After a 0.09 s delay, the usable width is the world distance between screen x 0 and
    /// Screen.width; the height is the bottom image's local y, negated and scaled by the
    /// midborder's y scale.
    /// </summary>
    IEnumerator LoadImage() {
        yield return new WaitForSeconds(0.09f);
        midborder.transform.localPosition = midbordervec;
        Vector3 vec = new Vector3(Screen.width, 0f, 0f);
        Vector3 vec2 = new Vector3(0f, 0f, 0f);
        vec = cam.ScreenToWorldPoint(vec);
        vec2 = cam.ScreenToWorldPoint(vec2);
        float imagemaxwidth = vec.x - vec2.x;

        GameObject topobj = Helper.FindInChildren(GameObject.Find("top_anchor"), "inner_anchor");

        GameObject botobj = Helper.FindInChildren(GameObject.Find("top_anchor"), "botimage");
        vec = botobj.transform.localPosition;
        Vector3 scl = midborder.transform.localScale;
        float imagemaxheight = -(vec.y * scl.y);

        texture = texturestack.LoadTextureStackFile(imagepath, true);
        float ratio = 1f;
        float ratiofit = 1f;
        if (texture != null) {
            ratio = (float)texture.width / (float)texture.height;

            ratiofit = imagemaxwidth / imagemaxheight;
        }


        Vector3 myscale = picture.transform.localScale;
        Vector3 mypos = picture.transform.position;
        mypos.y = botobj.transform.position.y + imagemaxheight / 2f;
        picture.transform.position = mypos;

        // Covers the area instead of fitting inside it; for an area of 4 by 2 (ratio 2), a square
        // image (ratio 1) becomes 4 by 4. With no texture, both ratios are 1 and the result is a
        // maxheight square.
        if (ratio < ratiofit) {
            myscale.x = imagemaxwidth;
            myscale.y = myscale.x / ratio;
        } else {
            myscale.y = imagemaxheight;
            myscale.x = myscale.y * ratio;
        }
        picture.transform.localScale = myscale;
        if (texture != null) {
            picture.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
        }

        // Alpha falls by 0.03 every 0.03 s, so the mask clears in 34 steps, about one second.
        float coll = 1f;
        while (coll > 0f) {
            coll = coll - 0.03f;
            if (coll < 0f) { coll = 0f; }
            mask.color = new Color(0f, 0f, 0f, coll);
            yield return new WaitForSeconds(0.03f);
        }
    }

    void OnDestroy() {
    }
}
