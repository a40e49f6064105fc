/*
 * Uploads each .png in persistentDataPath/UserPictures as a request body, one at a time, with
 * query parameters parsed from its underscore-separated file name. SendDataToServer keeps busy
 * true for the whole pass. SecurityKill is a watchdog: if busy stays set past its 50-second
 * deadline, it disposes the pending request and clears busy. Every completed request pushes that
 * deadline forward, so the limit applies per request rather than to the whole batch. The file
 * equal to ServerConnector.lastTakenPicture also gets a title and description, and its response Id
 * is stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;
using Guid = System.Guid;

public static class PictureSendingHelper
{
    private static bool sending = false;
    public static bool busy = false;
    private static WWW sendingcall;

    private static string filepath = string.Empty;

    private static float timer = 0;

    /// <summary>
    /// Ends as soon as it sees busy false before the deadline; otherwise it disposes whatever
    /// request is pending.
    /// </summary>
    public static System.Collections.IEnumerator SecurityKill()
    {
        timer = Time.time + 50;
        while (timer > Time.time)
        {
            if (busy == false)
                yield break;
            yield return null;
        }

        if (sendingcall != null)
        {
            sendingcall.Dispose();
            sendingcall = null;
        }

        busy = false;
    }

    public static Coroutine sendrout = null;
    public static Coroutine killrout = null;

    public static IEnumerator SendDataToServer()
    {
        busy = true;

        sending = false;

        if (Directory.Exists(Application.persistentDataPath + "/UserPictures"))
        {
            var files = Directory.GetFiles(Application.persistentDataPath + "/UserPictures/");
            int count = 0;

            if (files.Length > 0)
            {
                logger.LogTextWithTime("Pictures Sending");
            }
            else
            {
                // With no files the loop does nothing, so the upload-wait flag is cleared here
                // instead.
                ServerConnector.waitingForPictureUpload = false;
            }

            foreach (var fileName in files)
            {
                if (fileName.Contains(".png"))
                {
                    // The name splits into path plus GameId, language, userId, and then
                    // ChallengeId or the .png tail. For 12_en_u_c9_.png, ChallengeId is c9. For
                    // 12_en__x.png, userId becomes the empty Guid and ChallengeId stays empty.
                    var data = fileName.Split('_');

                    if (data[2] == string.Empty)
                        data[2] = Guid.Empty.ToString();

                    var file = File.ReadAllBytes(fileName);
                    sending = true;

                    string data3 = string.Empty;

                    if (!data[3].Contains(".png"))
                        data3 = data[3];

                    string uri = trip_portal.BASEURL.Replace("http", "https") + "UserPicture?GameId=" +
                          data[0].Replace(Application.persistentDataPath + "/UserPictures/", string.Empty) +
                                 "&LanguageCode=" + data[1] + "&userId=" + data[2] + "&Time=" + DateTime.Now +
                                 "&propertyBag=&ChallengeId=" + data3;

                    if (ServerConnector.lastTakenPicture == fileName)
                    {
                        var Name = overallinterface.GameName + " - powered by " + BrandData.ProductName;

                        // Keeps the title under 50 characters by falling back to shorter forms. A
                        // 30-character game name with a 10-character product name gives 54
                        // characters in the first form, so the 43-character second form is used.
                        if (Name.Length >= 50)
                        {
                            Name = overallinterface.GameName + " - " + BrandData.ProductName;
                            if (Name.Length >= 50)
                                Name = overallinterface.GameName;
                        }

                        uri = uri + "&imageTitle=" + WWW.EscapeURL(Name) + "&imageDescription=" + WWW.EscapeURL(ServerConnector.FaceBookDescription);


                    }


                    var headers = checkinternet.WWWHeader();

                    headers.Add("Content-Length", file.Length.ToString());

                    // The time written from DateTime.Now contains spaces, which are escaped here
                    // together with any others.
                    uri = uri.Replace(" ", "%20");

                    sendingcall = new WWW(uri, file, headers);

                    yield return sendingcall;

                    // Null here means SecurityKill disposed the request during the wait, so the
                    // pass stops and the remaining files wait for the next call.
                    if (sendingcall != null)
                    {
                        // A picture whose upload failed stays for the next upload.
                        if (sendingcall.error == null)
                        {
                            if (ServerConnector.lastTakenPicture == fileName)
                            {
                                var result = Json.Deserialize(sendingcall.text) as IDictionary;
                                FacebookScript.FaceBookPostUrl = (string)result["Id"];
                                ServerConnector.waitingForPictureUpload = false;
                            }

                            File.Delete(fileName);

                        }

                        // Pushes the watchdog deadline forward after each finished request,
                        // whether or not it succeeded.
                        timer = Time.time + 50;

                        sendingcall.Dispose();
                        sendingcall = null;
                    }
                    else
                        break;

                    count++;
                }
            }
        }

        // Also reached after the break, so busy is cleared on that path too.
        busy = false;
    }
}
