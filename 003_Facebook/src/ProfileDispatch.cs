/*
 * Sends the player from the profile into the friend list scene, loading device contacts first when
 * none are in memory or cached. Awake asks the ServerConnector on the object from
 * overallinterface.GetOver to upload all, then starts routing at once. Start logs the scene, shows
 * the sync success panel once, and restores user details from storage or loads "startscreen". The
 * profile picture comes from a cached jpg or a server request. Both paths fill savedata and
 * restart the ApplyImage coroutine by name, and Update keeps restarting it while ImageLoaded is
 * false.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;

public class ProfileDispatch : MonoBehaviour
{
    public GameObject FriendsOkPanel;
    public GameObject progress;

    private bool rotate = true;

    void Awake()
    {
        // The flag is static, so this clears any value left from an earlier visit.
        JumpGameList = false;

        GameObject test = overallinterface.GetOver();
        if(test != null)
            test.GetComponent<ServerConnector>().uploadAll();

        ToFriendList();
    }

    void Start()
    {
        GlobalAnalytics.LogScene("StartFriendslist");

        if (StaticHelper.Show_profile_friends_sync_success)
        {
            StaticHelper.Show_profile_friends_sync_success = false;
            // The static flag is cleared first so the panel shows once per request, and the
            // showAndHide timer is reset before activation.
            FriendsOkPanel.GetComponent<showAndHide>().timer = 0;
            FriendsOkPanel.SetActive(true);
        }


        if (StaticHelper.CurrentUserDetails == null)
        {
            UserDetails dejadetails = StaticHelper.LoadUserDetails();

            if (dejadetails == null)
            {
                overallinterface.LoadLevel("startscreen");
                
            }
            else
            {
                StaticHelper.CurrentUserDetails = dejadetails;
            }
        }


        if (StaticHelper.CurrentUserDetails == null)
        {
            StaticHelper.CurrentUserDetails = StaticHelper.LoadUserDetails();
        }
    }

    byte[] savedata;

    void Update()
    {
        if (!ImageLoaded && savedata != null)
        {
            // StopCoroutine with a string stops only coroutines started by name, which matches how
            // ApplyImage is started throughout this class. Stopping first keeps at most one
            // instance running.
            StopCoroutine("ApplyImage");
            StartCoroutine("ApplyImage");
        }
    }

    public void ClearFriendsListLocal()
    {
        ContactsHelper.ClearLocalContacts();
        Contacts.ContactsList = new List<Contact>();
    }

    IEnumerator GetPortrait(int timer)
    {
        Directory.CreateDirectory(Application.persistentDataPath + "/cacheRobinLarge");

        yield return new WaitForSeconds(timer);

        // A cached picture skips the network; otherwise the request's callback fills savedata.
        if (!File.Exists(Application.persistentDataPath + "/myprofilepic.jpg"))
        {
            GetUserImage();
        }
        else
        {
            savedata = File.ReadAllBytes(Application.persistentDataPath + "/myprofilepic.jpg");
            StopCoroutine("ApplyImage");
            StartCoroutine("ApplyImage");
        }
        yield return null;

    }

    void GetUserImage()
    {
        // Forces https and swaps localhost:2573 for localhost:44300 when the base URL uses it.
        string uri = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "AccountImage" + "?userId=" + StaticHelper.CurrentUserDetails.Id;

        BestHTTP.HTTPRequest authrequest = checkinternet.get(Helper.HTTP_Logger(uri), ImageDownloaded);
        authrequest.Send();
    }

    void ImageDownloaded(BestHTTP.HTTPRequest req,BestHTTP.HTTPResponse resp)
    {
        if (resp != null && resp.IsSuccess)
        {
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/myprofilepic.jpg", resp.Data);
            bufferme.SetInt("myprofilepic", 1);
            savedata = File.ReadAllBytes(Application.persistentDataPath + "/myprofilepic.jpg");
            StopCoroutine("ApplyImage");
            StartCoroutine("ApplyImage");
        }
        else
        {
            // Any failure, including a null response, retries through GetPortrait after 5 seconds.
            // GetPortrait checks the cache again first, and this repeats for as long as requests
            // fail.
            StartCoroutine(GetPortrait(5));
        }
    }

    bool ImageLoaded = false;

    private AsyncOperation async;

    void dialogfinished(bool result)
    {

    }

    public static bool JumpGameList = false;

    public void ToFriendList()
    {
        GlobalAnalytics.LogEvent("MainProfile_FriendsButtonClicked");

        // The progress object is shown only when neither contact-list key has been stored.
        if (!bufferme.HasKey("FullContactList") && !bufferme.HasKey("EmptyContactList"))
        {
            progress.SetActive(true);
        }

        // Both branches pass true, so the friend list is entered the same way whether or not the
        // invite key exists.
        if (bufferme.HasKey("FriendsInviteAccepted"))
            ToFriendList(true);
        else
        {
            ToFriendList(true);
        }
    }

    void ToFriendList(bool value)
    {
        if (value)
        {
            GlobalAnalytics.LogEvent("Friends_GetContacts", "Friends_GetContacts", 0);

            bufferme.SetString("FriendsInviteAccepted", "true");

            // Contacts are loaded only when the in-memory list is null or empty and the
            // "contactc_0" key is absent. Returning here leaves the scene load to loadContacts.
            if (Contacts.ContactsList == null || Contacts.ContactsList.Count == 0)
            {
                if (!bufferme.HasKey("contactc_0"))
                {
                    StartCoroutine(loadContacts());
                    return;
                }
            }

            overallinterface.LoadLevel("Profile_Friend_List");
        }
        else
        {
            JumpGameList = true;
            overallinterface.LoadLevel("Profile_Friend_List");
        }
    }

    IEnumerator Loading()
    {
        int count = 0;
        overallinterface.LoadLevel("Profile_Friend_List");

        yield return null;
    }

    IEnumerator loadContacts()
    {
        // The waits let frames pass so the large activity indicator starts before LoadContactList
        // runs. The loaded list is then saved, and the scene is opened through Loading.
        yield return new WaitForSeconds(0.5f);

        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();
        yield return new WaitForSeconds(0.2f);

        Contacts.LoadContactList();
        ContactsHelper.SaveContacts(Contacts.ContactsList);
        StartCoroutine(Loading());
    }

    void LoadContactsThread()
    {
        if (Contacts.ContactsList.Count != 0)
        {
            Contacts.LoadContactList();
        }
    }

    public void FriendsPandaBackButton()
    {
        CameFromBackPanda = true;

        gamelistwebview.webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
        overallinterface.Get_overall().OpenScene("GameList");
    }

    public static bool CameFromBackPanda = false;
}
