using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class branddownloadmanager : MonoBehaviour
{

	private string FilesToDownload = "{ \"dlgamelistv1.html\" : 1," +
                                            "\"loading_background.jpg\" : 1," +
                                            "\"login_background.jpg\" : 1," +
                                            "\"e-compas-inside.png\" : 0," +
                                            "\"e-compas-outside.png\" : 0," +
                                            "\"app_rating_background.png\" : 0, " +
                                            "\"catchball00.png\" : 0," +
                                            "\"catchball01.png\" : 0," +
                                            "\"catchball02.png\" : 0," +
                                            "\"catchball03.png\" : 0," +
                                            "\"catchball04.png\" : 0," +
                                            "\"catchball05.png\" : 0," +
                                            "\"image-invite-friends.png\" : 0,"+
                                            "\"findthepanda-iphone6s.jpg\" : 0,"+
                                            "\"app_update_gfx.png\" : 0," +
                                            "\"btn-emergency-button2.png\" : 0," +
                                            "\"discover_and_play.png\" : 0," +
                                            "\"navigate_to_stop.png\" : 0," +
                                            "\"need_help.png\" : 0," +
                                            "\"score_rewards.png\" : 0," +
                                            "\"select_a_location.png\" : 0," +
                                            "\"profilefotooverlay.png\" : 0," +
                                            "\"icon-camera-howitworks.png\" : 0," +
                                            "\"icon-compas-howitworks.png\" : 0," +
                                            "\"icon-location-howitworks.png\" : 0," +
                                            "\"icon-pin-game-howitworks.png\" : 0," +
                                            "\"icon-wifi-howitworks.png\" : 0," +
                                            "\"discover_and_play.png\" : 0," +
                                            "\"navigate_to_stop.png\" : 0," +
                                            "\"need_help.png\" : 0," +
                                            "\"score_rewards.png\" : 0," +
                                            "\"btn-back.png\" : 0," +
                                            "\"scratchpattern.png\" : 0," +
                                            "\"scratch.png\" : 0," +
                                            "\"rewards_background.jpg\" : 0}";
	// Use this for downloading images to local cache folder

    // Use this for initialization
    IEnumerator Start()
    {
           //Wait until we are in the login screen before starting to download
        if (BrandData.login == String.Empty)
        {
            while (gamelistwebview.webView == null)
            {
                yield return new WaitForSeconds(0.5f);
                    
                if ((overallinterface.IamInAGame == true))
                    break;
            }
        }
                
        if (!Directory.Exists(Application.persistentDataPath + "/brandfiles"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/brandfiles");
        }
        var json = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(FilesToDownload);
        int copynr = 3;


        foreach (string fname in json.Keys)
        {
            long size = (long)json[fname];
            bool copyme = true;
            
            if (File.Exists(Application.persistentDataPath + "/brandfiles/" + fname))
            {
                if (size == 0)
                {
                    copyme = false;
                }
                else
                {
                    FileInfo fi = new FileInfo(Application.persistentDataPath + "/brandfiles/" + fname);
                    if (fi.Length == size)
                    {
                        copyme = false;
                    }
                }
            }

            if (copyme)
            {
                string fromPath = "file://" + Application.streamingAssetsPath + "/" + fname;
                #if UNITY_ANDROID && !UNITY_EDITOR
                fromPath = "jar:file://" + Application.dataPath + "!/assets/" + fname;
                #endif
                WWW mywww = new WWW(fromPath);
                yield return mywww;

                if (string.IsNullOrEmpty(mywww.error))
                {
                    byte[] data = mywww.bytes;
                
                    File.WriteAllBytes(Application.persistentDataPath + "/brandfiles/" + fname, data);
                    data = null;
                }
                copynr--;
                if (copynr == 0)
                {
                    yield return new WaitForSeconds(0.03f);
                    copynr = 3;
                }
            }
        }
    }
}
