/*
 * Builds a rewards screen from a JSON string of game and challenge rewards held in a static field.
 * Coupons are split into a rewards panel and a redeem panel, and each shows an image, a barcode or
 * a QR code. Awake parses the JSON and starts a coroutine that downloads missing reward images
 * into a rewards folder, keeping a JSON map from image id to relative file path in rewjson.txt.
 * Start waits for each game until that saved map lists the game's images, then clones template
 * rows for it. Selecting a game rebuilds only its rows, and selecting a row stores the chosen
 * reward in static fields before the next scene opens. Static helpers count rewards, mark expired
 * ones as redeemed, register images from installed game files and resolve map entries to paths.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BestHTTP;

using System.IO;
using System.Collections.Generic;

public class rewards_mainscript : MonoBehaviour {

    /// <summary>
    /// Source JSON with a GameRewards list, where each game has GameName, GameId, an optional
    /// EndOfGameReward and a ChallengeRewards list. It must be set before this scene loads, because
    /// Awake and the static helpers parse it right away.
    /// </summary>
    public static string rewardsjson;
    /// <summary>
    /// Id of the reward picked in SelectAReward: the GameId for an end-of-game reward, or the
    /// ChallengeId for a challenge reward.
    /// </summary>
    public static string redeemid=string.Empty;
    /// <summary>
    /// Chooses which tab Awake shows. Because it is static, the last tab picked with ButtonRedeems
    /// or ButtonRewards is kept for the next visit.
    /// </summary>
    public static bool wasredeem=true;
    /// <summary>
    /// The reward dictionary picked in SelectAReward. It is static, so it stays readable after the
    /// scene switch.
    /// </summary>
    public static System.Collections.IDictionary CurrentReward;
    /// <summary>
    /// Index into GameRewards of the game last opened with SelectGame, or -1 for none. Start
    /// reopens that game, and both Back methods reset it to -1.
    /// </summary>
    private static int lastselectedgameid=-1;


    private GameObject CloneMeRewards;
    private GameObject CloneMeRedeem;
    private GameObject rewardresume;
    private GameObject redeemresume;
    private GameObject fillgamename;
    private GameObject sadgamelist;
    private GameObject barimage;
    private GameObject redeembutton;
    private GameObject rewardsbutton;
    /// <summary>
    /// Parsed list from rewardsjson, shared by all instance methods. ChallengeRewards below is
    /// overwritten by several methods as a scratch reference to the current game's list.
    /// </summary>
    List<object> GameRewards;
    List<object> ChallengeRewards;
    private GameObject waiting;
    /// <summary>
    /// Interleaved pairs filled by DecodeJsonFirst: game i has its name at index 2*i and its id at
    /// 2*i+1.
    /// </summary>
    string[] gameids;

    System.Collections.IDictionary rwjson;

    /// <summary>
    /// Set only after GetAllRewardImages has finished and saved the map. Until then, Start waits
    /// game by game and SelectGame ignores clicks.
    /// </summary>
    private bool finishedimageloading;



    /// <summary>
    /// Parses rewardsjson fresh and counts end-of-game and challenge rewards. A reward counts
    /// unless it has no RewardImageId and its coupon type, after folding, is neither 3 nor 4.
    /// Example: type 1003 with no image id folds to 3 and counts, while type 1 with no image id is
    /// skipped.
    /// </summary>
    public static int CountMyRewards()
    {
        int mycount = 0;
        System.Collections.IDictionary ct = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(rewardsjson);
        List<object> GameRewards = (List<object>)ct["GameRewards"];
        for (int x = 0; x < GameRewards.Count; x++)
        {
            System.Collections.IDictionary onegame = (System.Collections.IDictionary)GameRewards[x];

            if (onegame["EndOfGameReward"] != null)
            {
                System.Collections.IDictionary reward = (System.Collections.IDictionary)onegame["EndOfGameReward"];
                string rewardImageId = (string)reward["RewardImageId"];
                long couponType = (long)reward["CouponType"];
                // Values of 1000 or more are folded back by subtracting 1000, so 1002 is handled
                // like 2. The same folding is repeated wherever CouponType is read in this class.
                if (couponType >= 1000)
                    couponType -= 1000;
                if(!(rewardImageId==null && couponType!=3 && couponType!=4))
                    mycount++;
            }

            List<object> ChallengeRewards = (List<object>)onegame["ChallengeRewards"];
            for (int y = 0; y < ChallengeRewards.Count; y++)
            {
                System.Collections.IDictionary onereward = (System.Collections.IDictionary)ChallengeRewards[y];
                if (onereward["ChallengeReward"] != null)
                {
                    System.Collections.IDictionary reward = (System.Collections.IDictionary)onereward["ChallengeReward"];
                    string rewardImageId = (string)reward["RewardImageId"];
                    long couponType = (long)reward["CouponType"];
                    if (couponType >= 1000)
                        couponType -= 1000;
                    if (!(rewardImageId == null && couponType != 3 && couponType != 4))
                        mycount++;
                }
            }
        }
        return mycount;


    }


    /// <summary>
    /// Parses rewardsjson into rwjson and GameRewards and fills gameids. Awake calls it before
    /// starting GetAllRewardImages, because that coroutine and Start both index GameRewards.
    /// Example: two games give a gameids array of four entries.
    /// </summary>
    void DecodeJsonFirst()
    {
        rwjson = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(rewardsjson);
        GameRewards = (List<object>)rwjson["GameRewards"];
        gameids = new string[GameRewards.Count*2];
        for (int i = 0; i < GameRewards.Count; i++)
        {
            System.Collections.IDictionary onegame = (System.Collections.IDictionary)GameRewards[i];
            gameids[i * 2] = (string)onegame["GameName"];
            gameids[i * 2 + 1] = (string)onegame["GameId"];
        }
    }

    void Awake()
    {
        logger.ShowLogTextWithTime("Start Reward screen");
        finishedimageloading = false;
        DecodeJsonFirst();
		// StartCoroutine runs the downloader up to its first yield right here, so requests for the
		// first game may already be sent before the UI lookups below.
		StartCoroutine ("GetAllRewardImages");
        Debug.Log("[" + rewardsjson + "]");
        waiting = Helper.FindInChildren(GameObject.Find("Canvas"), "waiting");
        rewardresume=Helper.FindInChildren(GameObject.Find("Canvas"),"rewardresume");
        redeemresume = Helper.FindInChildren(GameObject.Find("Canvas"), "redeemresume");
        redeembutton=Helper.FindInChildren(GameObject.Find("Canvas"),"redeembutton");
        rewardsbutton = Helper.FindInChildren(GameObject.Find("Canvas"), "rewardsbutton");

        CloneMeRedeem = Helper.FindInChildren(redeemresume, "CloneMe");
        CloneMeRewards = Helper.FindInChildren(rewardresume, "CloneMe");
        // The templates stay hidden; only the clones made in CreateAllRewardsInOneGame are
        // activated.
        CloneMeRewards.SetActive(false);
        CloneMeRedeem.SetActive(false);

        fillgamename = Helper.FindInChildren(rewardresume, "fillgamename");
        barimage = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("Canvas"), "TopBar"), "barimage");
        sadgamelist = Helper.FindInChildren(GameObject.Find("Canvas"), "sadgamelist");

        // The tab shown follows the static wasredeem, which starts out true, so the first visit
        // opens on the redeem panel.
        if(wasredeem)
        {
            rewardresume.SetActive(false);
            redeemresume.SetActive(true);
            SetButtonColors(true);
        }
        else
        {
            rewardresume.SetActive(true);
            redeemresume.SetActive(false);
            SetButtonColors(false);
        }

        // An empty GameRewards list leaves gameids empty, so both panels are hidden and only
        // sadgamelist stays visible. Otherwise sadgamelist is hidden.
        if(gameids.Length==0)
        {
            rewardresume.SetActive(false);
            redeemresume.SetActive(false);
        }
        else
        {
            sadgamelist.SetActive(false);
        }
    }

    /// <summary>
    /// Coroutine that fills the panels one game at a time. For each game it yields frames until
    /// RewardsImagesLoaded finds all the game's image ids in the saved map, or until the downloader
    /// has finished. It then builds that game's rows and yields one more frame. A previously
    /// selected game is reopened afterwards, and the waiting indicator is hidden only at the end.
    /// </summary>
    IEnumerator Start()
    {
        CleanUpTheOldObjects();

        Text fillt = fillgamename.GetComponent<Text>();
        fillt.text = string.Empty;

        for (int nr = 0; nr < GameRewards.Count; nr++)
        {
            // Either condition ends the wait, so image ids that never get a map entry stop
            // blocking once finishedimageloading is true.
            while (!RewardsImagesLoaded(nr) && !finishedimageloading)
                yield return null;
            CreateAllRewardsInOneGame(nr);
            yield return null;
        }

        // SelectGame then clears all rows and rebuilds only the remembered game.
        if (lastselectedgameid != -1)
            SelectGame();

        waiting.SetActive(false);
    }

    /// <summary>
    /// Highlights the chosen tab: its text, icon and bar take the normal text color. The other
    /// tab's text takes the unselected color, its icon takes the green color scaled by 0.6, and its
    /// bar becomes fully transparent white.
    /// </summary>
    void SetButtonColors(bool redeem)
    {
        Image redemblemcolor = Helper.FindInChildren(redeembutton,"Icon").GetComponent<Image>();
        Image rewardblemcolor = Helper.FindInChildren(rewardsbutton, "Icon").GetComponent<Image>();

        Image redembarcolor = Helper.FindInChildren(redeembutton, "bar").GetComponent<Image>();
        Image rewardbarcolor = Helper.FindInChildren(rewardsbutton, "bar").GetComponent<Image>();

        Text redemtextcolor = Helper.FindInChildren(redeembutton, "text").GetComponent<Text>();
        Text rewardstextcolor = Helper.FindInChildren(rewardsbutton, "text").GetComponent<Text>();

        if (redeem)
        {
            redemtextcolor.color = BrandData.normalbuttontextcolor;
            rewardstextcolor.color = BrandData.unselectedbuttontextcolor;

            redemblemcolor.color = BrandData.normalbuttontextcolor;
            // Multiplying a Color by 0.6 scales alpha as well as red, green and blue, so the icon
            // also gets 60 percent of the green's opacity.
            rewardblemcolor.color = BrandData.greencolor*0.6f;

            redembarcolor.color = BrandData.normalbuttontextcolor;
            rewardbarcolor.color = new Color(1f,1f,1f,0f);

        }
        else
        {
            redemtextcolor.color = BrandData.unselectedbuttontextcolor;
            rewardstextcolor.color = BrandData.normalbuttontextcolor;

            rewardblemcolor.color = BrandData.normalbuttontextcolor;
            redemblemcolor.color = BrandData.greencolor*0.6f;

            rewardbarcolor.color = BrandData.normalbuttontextcolor;
            redembarcolor.color = new Color(1f, 1f, 1f, 0f);

        }
    }

    /// <summary>
    /// Tab handlers: each stores the choice in wasredeem, so the next load of this screen opens on
    /// the same tab.
    /// </summary>
    public void ButtonRedeems()
    {
        wasredeem = true;
        SetButtonColors(true);
        rewardresume.SetActive(false);
        redeemresume.SetActive(true);
    }
    public void ButtonRewards()
    {
        wasredeem = false;
        SetButtonColors(false);
        rewardresume.SetActive(true);
        redeemresume.SetActive(false);

    }

    /// <summary>
    /// Both return handlers clear lastselectedgameid, so the next visit starts with no game
    /// preselected. BackToGameList also sets gamelistwebview.forcedreload and calls DestackClean on
    /// "GameList" before loading it.
    /// </summary>
    public void BackToProfile()
    {
        lastselectedgameid = -1;
        overallinterface.LoadLevel("GameList");
    }

    public void BackToGameList()
    {
        lastselectedgameid = -1;
        overallinterface overallscript = overallinterface.GetOver().GetComponent<overallinterface>();
        gamelistwebview.forcedreload = true;
        overallscript.DestackClean("GameList");
        overallinterface.LoadLevel("GameList");
    }


    /// <summary>
    /// Returns the texture for one reward. Types 3 and 4 encode coupvalue as a 1200 by 1200 EAN-13
    /// or QR image and add it to texturestack under key; if encoding fails, the file the map lists
    /// for key is loaded instead. Other types return null for a null key, and otherwise load the
    /// mapped file relative to persistentDataPath.
    /// </summary>
    public static Texture2D LoadNeededTexture(long couponType,string key, string coupvalue)
    {
        if(couponType==3)
        {
            // EAN
            CielaSpike.Unity.Barcode.IBarcodeEncoder encoder = CielaSpike.Unity.Barcode.Barcode.GetEncoder(CielaSpike.Unity.Barcode.BarcodeType.EAN_13);
            // The default key is set before encoding, so the generated texture is stored under a
            // name built from "BARCODE_" and the coupon value.
            if(key==null)
                key = "BARCODE_" + coupvalue;
            CielaSpike.Unity.Barcode.EncodeResult result = encoder.Encode(coupvalue, 1200, 1200);
            if (result.Success)
            {

                Texture2D qr = result.GetTexture();
                texturestack.TextureStackAdd(qr, key);
                return qr;
            }
            else
            {
                // show error
                Debug.Log(result.ErrorMessage);
                return texturestack.LoadTextureStackFile(Application.persistentDataPath+ "/" + GetRewardPath(key));
            }
        }

        if (couponType == 4)
        {
            // QR
            CielaSpike.Unity.Barcode.IBarcodeEncoder encoder = CielaSpike.Unity.Barcode.Barcode.GetEncoder(CielaSpike.Unity.Barcode.BarcodeType.QR_CODE);
            if (key == null)
                key = "BARCODE_" + coupvalue;
            CielaSpike.Unity.Barcode.EncodeResult result = encoder.Encode(coupvalue, 1200, 1200);
            if (result.Success)
            {

                Texture2D qr = result.GetTexture();
                texturestack.TextureStackAdd(qr, key);
                return qr;
            }
            else
            {
                // show error
                Debug.Log(result.ErrorMessage);
                return texturestack.LoadTextureStackFile(Application.persistentDataPath+ "/" + GetRewardPath(key));
            }
        }


        // Without an image id there is no map entry to look up.
        if (key == null)
            return null;
        return texturestack.LoadTextureStackFile(Application.persistentDataPath+ "/" + GetRewardPath(key));
    }


    /// <summary>
    /// Destroys every object in the scene that carries a rewardblock component, so Start and
    /// SelectGame can rebuild the panels without leftover rows.
    /// </summary>
    void CleanUpTheOldObjects()
    {
        GameObject ScrollPanel = Helper.FindInChildren(rewardresume, "ScrollPanel");
        rewardblock[] rws = FindObjectsOfType<rewardblock>();
        foreach (rewardblock one in rws)
            GameObject.Destroy(one.gameObject);
    }

    /// <summary>
    /// Map from image id to relative path, reread from rewjson.txt by LoadAllRewards on each check.
    /// current_allrewards below is the downloader's working copy, which is written back to that
    /// file.
    /// </summary>
    System.Collections.IDictionary allrewards;
    /// <summary>
    /// Number of image requests sent and not yet answered. GetAllRewardImages waits for it to reach
    /// zero before saving the map.
    /// </summary>
    private int numberofdownloadsonthego;
    System.Collections.IDictionary current_allrewards;

    /// <summary>
    /// Reloads allrewards from rewjson.txt. A missing or empty file gives an empty dictionary, so
    /// lookups return null instead of failing.
    /// </summary>
    void LoadAllRewards()
    {
        string rewardroot = Application.persistentDataPath+"/rewards";
        string rewjson = string.Empty;
        if (File.Exists(rewardroot + "/rewjson.txt"))
            rewjson = File.ReadAllText(rewardroot + "/rewjson.txt");
        if (rewjson == null || rewjson == string.Empty)
            allrewards = (System.Collections.IDictionary)MiniJSON.Json.Deserialize("{ }");
        else
            allrewards = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(rewjson);
    }

    /// <summary>
    /// Returns true when every non-null reward image id of game nr has an entry in the map on disk.
    /// The map is reread on every call, so it sees only what GetAllRewardImages has already saved,
    /// which happens before each next game starts and at the end.
    /// </summary>
    bool RewardsImagesLoaded(int nr)
    {
        LoadAllRewards();
        System.Collections.IDictionary onegame = (System.Collections.IDictionary)GameRewards[nr];
        // This also replaces the shared ChallengeRewards reference with this game's list.
        ChallengeRewards = (List<object>)onegame["ChallengeRewards"];
        if (onegame["EndOfGameReward"] != null)
        {
            System.Collections.IDictionary reward = (System.Collections.IDictionary)onegame["EndOfGameReward"];
            if(reward["RewardImageId"]!=null)
            {
                string rewardImageId = (string)reward["RewardImageId"];
                string link = (string)reward["RewardImageLink"];
                if (allrewards[rewardImageId] == null)
                    return false;
            }
        }

        for (int i = 0; i < ChallengeRewards.Count; i++)
        {
            System.Collections.IDictionary onereward = (System.Collections.IDictionary)ChallengeRewards[i];
            if (onereward["ChallengeReward"] != null)
            {
                System.Collections.IDictionary reward = (System.Collections.IDictionary)onereward["ChallengeReward"];
                if (reward["RewardImageId"] != null)
                {
                    string rewardImageId = (string)reward["RewardImageId"];
                    string link = (string)reward["RewardImageLink"];
                    if (allrewards[rewardImageId] == null)
                        return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Clones one row per reward of game nr: coupon type 0 goes into the rewards panel's
    /// ScrollPanel, and any other type goes into the redeem panel's. Rows are named so
    /// SelectAReward can find the reward again: "reward_&lt;nr&gt;_eog" for the end-of-game reward,
    /// and "reward_&lt;nr&gt;_&lt;k&gt;" for challenge rows.
    /// </summary>
    void CreateAllRewardsInOneGame(int nr)
    {
        System.Collections.IDictionary onegame = (System.Collections.IDictionary)GameRewards[nr];

        GameObject ScrollPanel = Helper.FindInChildren(rewardresume, "ScrollPanel");
        GameObject redeemScrollPanel = Helper.FindInChildren(redeemresume, "ScrollPanel");

        ChallengeRewards = (List<object>)onegame["ChallengeRewards"];
        // Counts created challenge rows. Entries with a null ChallengeReward are skipped and do
        // not advance it.
        int cloneme_sub = 0;

        if (onegame["EndOfGameReward"] != null)
        {
            System.Collections.IDictionary reward = (System.Collections.IDictionary)onegame["EndOfGameReward"];
            string rewardImageId = (string)reward["RewardImageId"];
            long couponType = (long)reward["CouponType"];
            if (couponType >= 1000)
                couponType -= 1000;
            // The end-of-game row is built under the same rule CountMyRewards uses to count it.
            if (!(rewardImageId == null && couponType != 3 && couponType != 4))
            {
                GameObject mycpr;
                Button mybt;
                if(couponType==0)
                {
                    mycpr = Instantiate(CloneMeRewards);
                    mycpr.transform.SetParent(ScrollPanel.transform);
                    mybt = Helper.FindInChildren(mycpr, "image").GetComponent<Button>();
                    // Rows in the rewards panel lose their Button, so clicking the image does
                    // nothing.
                    Destroy(mybt);
                }
                else
                {
                    mycpr= Instantiate(CloneMeRedeem);
                    mycpr.transform.SetParent(redeemScrollPanel.transform);
                    GameObject present = Helper.FindInChildren(mycpr, "present");
                    GameObject bottompart = Helper.FindInChildren(mycpr, "bottompart");
                    Text redeemdate= Helper.FindInChildren(mycpr, "redeemdate").GetComponent<Text>();
                    redeemdate.text = string.Empty;
                    Text redeemaddress1 = Helper.FindInChildren(mycpr, "redeemaddress1").GetComponent<Text>();
                    redeemaddress1.text = string.Empty;
                    Text redeemaddress2 = Helper.FindInChildren(mycpr, "redeemaddress2").GetComponent<Text>();
                    redeemaddress2.text = string.Empty;
                    // A bufferme key made of GameId plus "_redeemed", as set by RedeemExpired,
                    // marks the reward as used. In that case the address and date part is hidden,
                    // the present is shown and the button is removed.
                    if (bufferme.HasKey((string)onegame["GameId"] + "_redeemed"))
                    {
                        bottompart.SetActive(false);
                        mybt = Helper.FindInChildren(mycpr, "image").GetComponent<Button>();
                        present.SetActive(true);
                        Destroy(mybt);
                    }
                    else
                    {
                        if (reward["RedeemName"] != null)
                            redeemaddress1.text = (string)reward["RedeemName"];

                        // Address and expiry text for a redeemable reward come from
                        // GetAddressString, with a comma as separator, and from GetExpireData.
                        redeemaddress2.text = GetAddressString(reward, ",");
                        redeemdate.text = GetExpireData(reward);

                        bottompart.SetActive(true);
                        present.SetActive(false);
                    }
                }

                // SetParent keeps the world transform, which can change the clone's local scale
                // under the panel, so the scale is reset to one.
                mycpr.transform.localScale = Vector3.one;
                mycpr.name = "reward_" + nr + "_eog";
                Text slic = Helper.FindInChildren(mycpr, "name").GetComponent<Text>();
                // The id text stays visible only for type 2, where it is replaced by the coupon
                // value below.
                slic.text = rewardImageId;

                Image imag = Helper.FindInChildren(mycpr, "image").GetComponent<Image>();
                mycpr.SetActive(true);

                string name = (string)reward["CouponName"];
				string coupvalue = string.Empty;
				if(reward["CouponValue"]!=null)
					coupvalue = (string)reward ["CouponValue"];

                // For types 3 and 4 the code image is built from coupvalue, which stays empty when
                // CouponValue is absent.
                Texture2D tex = LoadNeededTexture(couponType,rewardImageId,coupvalue);
                if (tex != null)
                {
                    imag.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2());
                    // Only coupon type 2 keeps the bonus image and the name, with the name showing
                    // the coupon value; other types hide both. For the end-of-game row this step
                    // runs only when a texture was found.
                    if (couponType != 2)
                    {
                        Helper.FindInChildren(mycpr, "bonusimage").SetActive(false);
                        Helper.FindInChildren(mycpr, "name").SetActive(false);
                    }
                    else
                    {
                        imag = Helper.FindInChildren(mycpr, "bonusimage").GetComponent<Image>();
                        slic = Helper.FindInChildren(mycpr, "name").GetComponent<Text>();
                        slic.text = coupvalue;
                    }
                }
            }
        }


        // Unlike the end-of-game reward, every challenge entry with a non-null ChallengeReward
        // gets a row, whatever its image id.
        for (int i = 0; i < ChallengeRewards.Count; i++)
        {
            System.Collections.IDictionary onereward = (System.Collections.IDictionary)ChallengeRewards[i];
            if (onereward["ChallengeReward"] != null)
            {
                System.Collections.IDictionary reward = (System.Collections.IDictionary)onereward["ChallengeReward"];
                string rewardImageId = (string)reward["RewardImageId"];

                GameObject mycpr;
                long couponType = (long)reward["CouponType"];
                if (couponType >= 1000)
                    couponType -= 1000;

                if(couponType==0)
                {
                    mycpr = Instantiate(CloneMeRewards);
                    mycpr.transform.SetParent(ScrollPanel.transform);
                    Button mybt = Helper.FindInChildren(mycpr, "image").GetComponent<Button>();
                    Destroy(mybt);
                }
                else
                {
                    mycpr= Instantiate(CloneMeRedeem);
                    mycpr.transform.SetParent(redeemScrollPanel.transform);
                    GameObject present = Helper.FindInChildren(mycpr,"present");
                    present.SetActive(false);
                    GameObject bottompart = Helper.FindInChildren(mycpr, "bottompart");
                    Text redeemaddress1 = Helper.FindInChildren(mycpr, "redeemaddress1").GetComponent<Text>();
                    redeemaddress1.text = string.Empty;
                    Text redeemaddress2 = Helper.FindInChildren(mycpr, "redeemaddress2").GetComponent<Text>();
                    redeemaddress2.text = string.Empty;
                    Text redeemdate= Helper.FindInChildren(mycpr, "redeemdate").GetComponent<Text>();
                    redeemdate.text = string.Empty;
                    if (bufferme.HasKey((string)onereward["ChallengeId"] + "_redeemed"))
                    {
                        bottompart.SetActive(false);
                        present.SetActive(true);
                        // For a used challenge reward, the date line shows the localized
                        // REDEEM_BEFOREDATE_TEXT followed by the date stored under its key.
                        redeemdate.text = localization.GetTextWithKey("REDEEM_BEFOREDATE_TEXT") + bufferme.GetString((string)onereward["ChallengeId"] + "_redeemed");
                        Button mybt = Helper.FindInChildren(mycpr, "image").GetComponent<Button>();
                        Destroy(mybt);
                    }
                    else
                    {
                        bottompart.SetActive(true);

                        if (reward["RedeemName"] != null)
                            redeemaddress1.text = (string)reward["RedeemName"];
                        redeemaddress2.text = GetAddressString(reward, ",");
                        redeemdate.text = GetExpireData(reward);

                        present.SetActive(false);
                    }
                }

                mycpr.name = "reward_" + nr + "_" + cloneme_sub;
                string coupvalue = string.Empty;
                if(reward["CouponValue"]!=null)
                    coupvalue = (string)reward ["CouponValue"];
                Image imag = Helper.FindInChildren(mycpr, "image").GetComponent<Image>();
                Texture2D tex = LoadNeededTexture(couponType,rewardImageId,coupvalue);
                if (tex != null)
                    imag.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2());
                mycpr.transform.localScale = Vector3.one;

                mycpr.SetActive(true);
                string name = (string)reward["CouponName"];
                // For challenge rows, the type 2 handling runs whether or not a texture was
                // loaded.
                if (couponType != 2)
                {
                    Helper.FindInChildren(mycpr, "bonusimage").SetActive(false);
                    Helper.FindInChildren(mycpr, "name").SetActive(false);
                }
                else
                {
                    imag = Helper.FindInChildren(mycpr, "bonusimage").GetComponent<Image>();
                    Text slic = Helper.FindInChildren(mycpr, "name").GetComponent<Text>();
                    slic.text = coupvalue;
                }

                cloneme_sub++;
            }
        }
    }

    /// <summary>
    /// Formats RedeemDate as the localized EXPIRE_PREFIX, a colon, and the date as day/month/year
    /// without zero padding. A missing or unparsable date gives an empty string; parsing uses
    /// DateTime.TryParse with the current culture.
    /// </summary>
    public static string GetExpireData(System.Collections.IDictionary reward)
    {
        string retstr = string.Empty;
        if (reward["RedeemDate"] != null)
        {
            string datum = (string)reward["RedeemDate"];
            System.DateTime resultat;
            if (System.DateTime.TryParse(datum, out resultat))
            {
                retstr = localization.GetTextWithKey("EXPIRE_PREFIX") + ": " + resultat.Day + "/" + resultat.Month + "/" + resultat.Year;
            }
        }
        return retstr;
    }

    /// <summary>
    /// Joins the RedeemAddress parts that are present. Street and number are joined by a space, and
    /// the postal code is preceded by the separator and a space. The city follows the postal code
    /// with a plain space, or the separator when there is no postal code, and the country is
    /// preceded by the separator. Example with ",": street A, number B, postal P, city C and
    /// country K give "A B, P C, K"; without P, the result is "A B, C, K".
    /// </summary>
    public static string GetAddressString(System.Collections.IDictionary reward,string seperator)
    {
        string retstr = string.Empty;

        if (reward["RedeemAddress"] != null)
        {
            System.Collections.IDictionary ad = (System.Collections.IDictionary)reward["RedeemAddress"];
            if (ad["Street"] != null)
                retstr += (string)ad["Street"];
            if (ad["StreetNumber"] != null)
            {
                if(retstr!=string.Empty)
                    retstr +=" ";

                retstr += (string) ad["StreetNumber"];
            }
            if(ad["PostalCode"]!=null)
            {
                if (retstr != string.Empty)
                    retstr += seperator + " ";

                retstr += (string)ad["PostalCode"];
            }
            if (ad["City"] != null)
            {
                if (retstr != string.Empty && ad["PostalCode"]!=null)
                    retstr += " ";
                else
                    if (retstr != string.Empty)
                        retstr += seperator + " ";
                
                retstr += (string)ad["City"];
            }
            if (ad["Country"] != null)
            {
                if (retstr != string.Empty)
                    retstr += seperator + " ";

                retstr += (string)ad["Country"];
            }
        }
        return retstr;
    }

    /// <summary>
    /// Shows the rewards of one game. The index comes from lastselectedgameid when set; otherwise
    /// it comes from the clicked object's name with "cloned_" removed, so "cloned_3" gives 3 and a
    /// name that does not parse gives 0. Clicks are ignored until image loading has finished. The
    /// panel is cleared and rebuilt for that game only, its name gameids[2*id] is shown, and the
    /// bar image is hidden.
    /// </summary>
    public void SelectGame()
    {
        int id = 0;
        if (lastselectedgameid != -1)
        {
            id = lastselectedgameid;
        }
        else
        {
            if (!finishedimageloading)
                return;
            string str = EventSystem.current.currentSelectedGameObject.name;
            str = str.Replace("cloned_", string.Empty);
            int.TryParse(str, out id);
        }
        lastselectedgameid = id;

        CleanUpTheOldObjects();
        CreateAllRewardsInOneGame(id);
        Text fillt = fillgamename.GetComponent<Text>();
        fillt.text = gameids[id * 2];
        rewardresume.SetActive(true);
        barimage.SetActive(false);
    }
        
    void Update()
    {
    }

    /// <summary>
    /// Resolves the clicked row from its parent's name and hands it over through static fields.
    /// "reward_2_eog" selects the end-of-game reward of game 2, with redeemid set to its GameId.
    /// "reward_2_1" splits into game 2 and challenge index 1, with redeemid set to that challenge's
    /// ChallengeId. The method then opens the reward_display scene.
    /// </summary>
    public void SelectAReward()
    {
        System.Collections.IDictionary onegame = null;

        if(CurrentReward !=null)
            CurrentReward=null;

        int subnr = 0;
        GameObject go = EventSystem.current.currentSelectedGameObject;
        // The click lands on the row's image, whose parent is the cloned row that carries the
        // name.
        go = go.transform.parent.gameObject;

        string str = go.name;
        str = str.Replace("reward_", string.Empty);
        if(str.Contains("_eog"))
        {
            str = str.Replace("_eog", string.Empty);
            int gamenr = 0;
            int.TryParse(str, out gamenr);
            onegame = (System.Collections.IDictionary)GameRewards[gamenr];
            ChallengeRewards = (List<object>)onegame["ChallengeRewards"];
            redeemid=(string)onegame["GameId"];
            CurrentReward = (System.Collections.IDictionary)onegame["EndOfGameReward"];
        }
        else
        {
            string[] spl = str.Split('_');
            int gamenr = 0;
            int.TryParse(spl[0], out gamenr);
            onegame = (System.Collections.IDictionary)GameRewards[gamenr];
            ChallengeRewards = (List<object>)onegame["ChallengeRewards"];
            // The second part is used directly as an index into the game's ChallengeRewards list.
            int.TryParse(spl[1], out subnr);
            System.Collections.IDictionary oague = (System.Collections.IDictionary)ChallengeRewards[subnr];
            CurrentReward = (System.Collections.IDictionary)oague["ChallengeReward"];
            redeemid=(string)oague["ChallengeId"];
        }

        overallinterface overallscript = overallinterface.GetOver().GetComponent<overallinterface>();
        overallscript.OpenNextScene("reward_display", string.Empty);
    }

    /// <summary>
    /// Appends an extension chosen by searching the request URL: ".png" for png, and ".jpg" for
    /// jpeg or jpg. A URL with none of these leaves the name without an extension.
    /// </summary>
    string GetFname(string fname, string req)
    {
        if (req.Contains(".png"))
            fname += ".png";
        if (req.Contains(".jpeg"))
            fname += ".jpg";
        if (req.Contains(".jpg"))
            fname += ".jpg";
        return fname;
    }


	/// <summary>
	/// Download callback for GetAllRewardImages. A dropped connection or any completed response
	/// lowers the pending count. Only a 2xx response is saved, as
	/// rewards/&lt;Tag&gt;&lt;extension&gt;, and recorded in current_allrewards as its path with
	/// persistentDataPath cut off. DONT_CHANGE_THE_STATE leaves the count as it is.
	/// </summary>
	void OnRequestFinished(HTTPRequest request, HTTPResponse response)
	{
        switch (overallinterface.TestInternetFailed(response,request,"[CH_K]"))
        {
            case (int)INTERNETERRORS.INTERNET_DOWN:
                numberofdownloadsonthego--;
                break;
            case (int)INTERNETERRORS.INTERNET_OK:
                if (response.StatusCode >= 200 && response.StatusCode < 300)
				{
                    string rewardroot = Application.persistentDataPath+"/rewards";
                    if (!Directory.Exists(rewardroot))
                        Directory.CreateDirectory(rewardroot);
                    // The Tag set when sending is the reward image id, which becomes both the file
                    // name and the map key.
                    string uid=(string)request.Tag;
                    string scfile = GetFname(rewardroot + "/" + uid, request.CurrentUri.AbsoluteUri);
                    // The write and the map entry happen only when the resolved file lies under
                    // the rewards folder.
                    if (IsInsideFolder(scfile, rewardroot))
                    {
                        File.WriteAllBytes(scfile, response.Data);
                        current_allrewards[uid] = scfile.Replace(Application.persistentDataPath,string.Empty);
                    }
				}
                numberofdownloadsonthego--;
                break;
            case (int)INTERNETERRORS.DONT_CHANGE_THE_STATE:
                break;
        }
	}

    /// <summary>
    /// Resolves both paths to full form and appends a separator to the folder before the ordinal
    /// prefix test, so a folder ending in "rewards" does not match a file in "rewards2". The
    /// comparison is case-sensitive.
    /// </summary>
    private static bool IsInsideFolder(string file, string folder)
    {
        string full = Path.GetFullPath(file);
        string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return full.StartsWith(root, System.StringComparison.Ordinal);
    }

	/// <summary>
	/// Brings the image map up to date for all games. It starts from rewjson.txt, and for each game
	/// it first waits until the previous game's downloads are answered, then saves the map so
	/// RewardsImagesLoaded sees them. Images already on disk are registered without a request, and
	/// missing ones are requested and counted. After the last game it waits again, saves the map
	/// and sets finishedimageloading.
	/// </summary>
	IEnumerator GetAllRewardImages()
	{
        numberofdownloadsonthego=0;
		string rewardroot = Application.persistentDataPath+"/rewards";
		if (!Directory.Exists(rewardroot))
			Directory.CreateDirectory(rewardroot);

		string rewjson=string.Empty;
		if(File.Exists(rewardroot + "/rewjson.txt"))
			rewjson=File.ReadAllText(rewardroot + "/rewjson.txt");
		if(rewjson==null || rewjson==string.Empty)
			current_allrewards = (System.Collections.IDictionary)MiniJSON.Json.Deserialize("{ }");
		else
			current_allrewards = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(rewjson);

		for (int i = 0; i < GameRewards.Count; i++) 
		{
            // Waiting here makes the map saved next include every entry added by the previous
            // game's callbacks.
            while(numberofdownloadsonthego>0)
                yield return null;

            rewjson=null;
            rewjson=MiniJSON.Json.Serialize(current_allrewards);
            File.WriteAllText(rewardroot + "/rewjson.txt",rewjson);

            System.Collections.IDictionary onegame = (System.Collections.IDictionary) GameRewards[i];
            if (onegame["EndOfGameReward"] != null)
            {
                System.Collections.IDictionary reward =(System.Collections.IDictionary) onegame["EndOfGameReward"];
                if (reward["RewardImageLink"] != null)
                {
                    string rewardImageId = (string)reward["RewardImageId"];
                    string link = (string)reward["RewardImageLink"];
                    // Only ids with no map entry are handled; an existing entry is not checked
                    // against the file.
                    if (current_allrewards[rewardImageId] == null)
                    {
                        // The file name is the image id plus an extension derived from the link,
                        // the same naming OnRequestFinished uses when saving.
                        string scfile = GetFname(rewardroot + "/" + rewardImageId, link);
                        if (!File.Exists(scfile))
                        {
                            HTTPRequest req = checkinternet.get(Helper.HTTP_Logger(link), new OnRequestFinishedDelegate(OnRequestFinished));
                            req.Tag = rewardImageId;
                            ++numberofdownloadsonthego;
                            req.Send();
                        }
                        else if (IsInsideFolder(scfile, rewardroot))
                            current_allrewards[rewardImageId] = scfile.Replace(Application.persistentDataPath, string.Empty);
                    }

                }
            }

            List<object> challenges = (List<object>)onegame["ChallengeRewards"];
            for (int i2 = 0; i2 < challenges.Count; ++i2)
            {
                System.Collections.IDictionary challengereward = (System.Collections.IDictionary)challenges[i2];
                if (challengereward["ChallengeReward"] != null)
                {
                    System.Collections.IDictionary reward = (System.Collections.IDictionary)challengereward["ChallengeReward"];
                    string rewardImageId = (string)reward["RewardImageId"];
                    string link = (string)reward["RewardImageLink"];
                    if (reward["RewardImageLink"] != null)
                    {
                        if (current_allrewards[rewardImageId] == null)
                        {
                            string scfile = GetFname(rewardroot + "/" + rewardImageId, link);
                            if (!File.Exists(scfile))
                            {
                                HTTPRequest req = checkinternet.get(Helper.HTTP_Logger(link), new OnRequestFinishedDelegate(OnRequestFinished));
                                req.Tag = rewardImageId;
                                ++numberofdownloadsonthego;
                                req.Send();
                            }
                            else if (IsInsideFolder(scfile, rewardroot))
                                current_allrewards[rewardImageId] = scfile.Replace(Application.persistentDataPath, string.Empty);
                        }
                    }
                }
            }
        }
        // Final wait for the last game's requests before the map is saved for good and loading is
        // flagged as finished.
        while(numberofdownloadsonthego>0)
            yield return null;

        rewjson=null;
        rewjson=MiniJSON.Json.Serialize(current_allrewards);
        File.WriteAllText(rewardroot + "/rewjson.txt",rewjson);

        finishedimageloading = true;
	}

    /// <summary>
    /// Registers images shipped with an installed game in the shared map, once per game. After
    /// setting the current game and installing its XML, it returns if no challenge file results or
    /// if the game's reward.txt marker exists. Each challenge with an ImageOnSuccess is mapped from
    /// its Id to that file in the game's Resources folder. The end-of-game image, looked up first
    /// in the challenge folder and then in the root folder, is mapped from gameid; existing entries
    /// are kept.
    /// </summary>
    public static void GetGfxFromGame(string gameid)
    {
        overallinterface._CURRENTGAME = gameid;
        string rewardroot = Application.persistentDataPath + "/rewards";
        string challengefilename = overallinterface.InstallGameXml(string.Empty);
        if (challengefilename == string.Empty)
            return;

        // The marker file written at the end makes later calls for the same game return here.
        if (File.Exists(Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/reward.txt"))
            return;

        overallinterface.CreateGeo_ChallengeMap(challengefilename);
        if (!Directory.Exists(rewardroot))
            Directory.CreateDirectory(rewardroot);

        string rewjson = string.Empty;
        if (File.Exists(rewardroot + "/rewjson.txt"))
            rewjson = File.ReadAllText(rewardroot + "/rewjson.txt");
        System.Collections.IDictionary current_allrewards;
        if (rewjson == null || rewjson == string.Empty)
            current_allrewards = (System.Collections.IDictionary)MiniJSON.Json.Deserialize("{ }");
        else
            current_allrewards = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(rewjson);

        // ChallengeRewardimages
        foreach (System.Xml.XmlNode oneroute in overallinterface.challengeroutes)
        {
            foreach (System.Xml.XmlNode onechallenge in oneroute.SelectSingleNode("Challenges"))
            {
                string name = overallinterface.GetMyValueFromRootNode("Id", onechallenge);
                string imagename = overallinterface.GetMyInnerTextFromRootNode("ImageOnSuccess", onechallenge);
                if (imagename != string.Empty)
                {
                    string rewardimagefile = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + imagename;
                    string fen = ".png";
                    
                    if (rewardimagefile.ToLower().Contains(".jpg"))
                        fen = ".jpg";
                    string scfile = rewardroot + "/" + name + fen;
                    rewardimagefile = rewardimagefile.Replace("\\","/");
                    scfile = scfile.Replace("\\","/");

                    // Add on a dictionary throws for a key that is already present, so existing
                    // entries are checked first and left unchanged.
                    if(current_allrewards[name]==null)
                        current_allrewards.Add(name,rewardimagefile.Replace(Application.persistentDataPath,string.Empty));
                }
            }
        }


        string mygame = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir + "/EndGameImage/";
        string rewardimage = overallinterface.GetRightImageFile(mygame, "EndGameImage.png");
        if (rewardimage == string.Empty)
        {
            mygame = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamerootdir + "/EndGameImage/";
            rewardimage = overallinterface.GetRightImageFile(mygame, "EndGameImage.png");
        }
        if (rewardimage != string.Empty)
        {
            string fen = ".png";

            if (rewardimage.ToLower().Contains(".jpg"))
                fen = ".jpg";
            string scfile = rewardroot + "/" + gameid + fen;
            rewardimage = rewardimage.Replace("\\","/");
            scfile = scfile.Replace("\\","/");
            if(current_allrewards[gameid]==null)
                current_allrewards.Add(gameid,rewardimage.Replace(Application.persistentDataPath,string.Empty));
        }
        // The marker is written before the map, then the updated map replaces rewjson.txt.
        string txt = "done";
        File.WriteAllText(Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/reward.txt", txt);
        rewjson=MiniJSON.Json.Serialize(current_allrewards);
        File.WriteAllText(rewardroot + "/rewjson.txt",rewjson);
    }

    public static void CheckAllPresentGamesOnRewards()
    {
    }

    /// <summary>
    /// Reads rewjson.txt fresh on each call and returns the stored relative path for uid. It
    /// returns an empty string when there is no entry or no file.
    /// </summary>
    public static string GetRewardPath(string uid)
    {
        string rewardroot = Application.persistentDataPath + "/rewards";
        string rewjson = string.Empty;

        if (File.Exists(rewardroot + "/rewjson.txt"))
            rewjson = File.ReadAllText(rewardroot + "/rewjson.txt");
        System.Collections.IDictionary current_allrewards;
        if (rewjson == null || rewjson == string.Empty)
            current_allrewards = (System.Collections.IDictionary)MiniJSON.Json.Deserialize("{ }");
        else
            current_allrewards = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(rewjson);

        if (current_allrewards[uid] == null)
            return string.Empty;

        return (string) current_allrewards[uid];
    }

    /// <summary>
    /// Marks expired, unused redeemable rewards, checking only rewards that pass the CountMyRewards
    /// rule. A reward is marked when its coupon type is not 0, it has no "_redeemed" key yet, and
    /// its RedeemDate parses and lies in the past. It is marked by storing today's short date under
    /// GameId or ChallengeId plus "_redeemed", and CreateAllRewardsInOneGame then draws it as used.
    /// </summary>
    public static void RedeemExpired()
    {
        System.Collections.IDictionary ct = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(rewardsjson);
        List<object> GameRewards = (List<object>)ct["GameRewards"];
        for (int x = 0; x < GameRewards.Count; x++)
        {
            System.Collections.IDictionary onegame = (System.Collections.IDictionary)GameRewards[x];

            if (onegame["EndOfGameReward"] != null)
            {
                System.Collections.IDictionary reward = (System.Collections.IDictionary)onegame["EndOfGameReward"];
                string rewardImageId = (string)reward["RewardImageId"];
                long couponType = (long)reward["CouponType"];
                if (couponType >= 1000)
                    couponType -= 1000;
                if(!(rewardImageId==null && couponType!=3 && couponType!=4))
                {
                    if(couponType!=0 && !bufferme.HasKey((string)onegame["GameId"] + "_redeemed") && reward["RedeemDate"]!=null)
                    {
                        string datum = (string)reward["RedeemDate"];
                        System.DateTime resultat;
                        if (System.DateTime.TryParse(datum, out resultat))
                        {
                            System.TimeSpan tts = System.DateTime.Now - resultat;
                            // A positive difference means RedeemDate is earlier than now; a
                            // difference of exactly zero does not count.
                            if(tts.TotalMinutes>0)
                            {
                                System.DateTime onlydatum = System.DateTime.Now;
                                string svdate = onlydatum.ToShortDateString();
                                bufferme.SetString((string)onegame["GameId"] + "_redeemed", svdate);
                            }
                        }
                    }
                }
            }

            List<object> ChallengeRewards = (List<object>)onegame["ChallengeRewards"];
            for (int y = 0; y < ChallengeRewards.Count; y++)
            {
                System.Collections.IDictionary onereward = (System.Collections.IDictionary)ChallengeRewards[y];
                if (onereward["ChallengeReward"] != null)
                {
                    System.Collections.IDictionary reward = (System.Collections.IDictionary)onereward["ChallengeReward"];
                    string rewardImageId = (string)reward["RewardImageId"];
                    long couponType = (long)reward["CouponType"];
                    if (couponType >= 1000)
                        couponType -= 1000;
                    if (!(rewardImageId == null && couponType != 3 && couponType != 4))
                    {
                        if(couponType!=0 && !bufferme.HasKey((string)onereward["ChallengeId"] + "_redeemed") &&  reward["RedeemDate"]!=null)
                        {
                            string datum = (string)reward["RedeemDate"];
                            System.DateTime resultat;
                            if (System.DateTime.TryParse(datum, out resultat))
                            {
                                if((System.DateTime.Now - resultat).TotalMinutes>0)
                                {
                                    string svdate = System.DateTime.Now.ToShortDateString();
                                    bufferme.SetString((string)onereward["ChallengeId"] + "_redeemed", svdate);

                                }
                            }

                        }
                    }
                }
            }
        }
    }


}
