/*
 * Keeps a persistent queue of pending requests in PlayerPrefs, with every key name and string
 * value encrypted, and sends its entries in the background while a network connection is up.
 * AddToBuffer appends an entry at the index held in the end counter. The BufferCheck coroutine,
 * started in Awake, reads the entry at the start counter, sends it and advances start once that
 * entry is handled. Entries containing the analytics host are sent and dropped at once. Other
 * entries get a login check and then a purchase upload, and the bufferblock flag holds the loop
 * until the callbacks clear it.
 */
using BestHTTP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class bufferme : MonoBehaviour
{
    public static string clientid = "YOUR_CLIENT_ID";
    public static string clientkey = "YOUR_CLIENT_KEY_00";
    public static string encryptionkey = string.Empty;
    private checkinternet internet;
    /// <summary>
    /// Counts failed uploads; it is reset only by a success or by dropping an entry, so failures on
    /// different entries add up.
    /// </summary>
    private long failedattempts = 0;
    private byte[] body;
    /// <summary>
    /// While true, BufferCheck sends nothing and waits one second per pass; the request callbacks
    /// set it back to false.
    /// </summary>
    private bool bufferblock = false;    
    /// <summary>
    /// Lowercases the id and turns hyphens into underscores, e.g. "Ab-C" becomes "ab_c".
    /// </summary>
    public static string GetClientId()
    {
        string clientidnew = bufferme.clientid.ToLower();
        clientidnew = clientidnew.Replace("-", "_");
        return clientidnew;
    }

    void Awake()
    {
        // BufferCheck reads internet.connected on every pass, so a checkinternet object has to be
        // in the scene when Awake runs.
        internet = FindObjectOfType<checkinternet>();
        bufferme.encryptionkey = bufferme.clientkey + bufferme.clientid;
        // Seeds both queue counters to 0 on first run so that BufferEmpty and AddToBuffer find
        // matching values.
        if (!bufferme.HasKey("bufferme_start"))
        {
            bufferme.SetInt("bufferme_start", 0);
        }
        if (!bufferme.HasKey("bufferme_end"))
        {
            bufferme.SetInt("bufferme_end", 0);
        }
        base.StartCoroutine("BufferCheck");
    }

    public static bool HasKey(string key)
    {
        // Works because Encrypt gives the same output for the same input, so a plain name always
        // maps to the same stored name.
        string str = Encrypt(key);
        return PlayerPrefs.HasKey(str);
    }

    public static string GetString(string key)
    {
        if (key == null)
        {
            return string.Empty;
        }
        string str = Encrypt(key);
        string str2 = PlayerPrefs.GetString(str, string.Empty);
        // A missing key and a key stored with an empty value both return empty without calling
        // Decrypt.
        if ((str2 == null) || (str2 == string.Empty))
        {
            return string.Empty;
        }
        return Decrypt(str2);
    }

    /// <summary>
    /// Skips null values, and unlike SetString it writes to disk right away with PlayerPrefs.Save.
    /// </summary>
    public static void SetStringNullSave(string key, string value)
    {
        if (value == null)
        {
            return;
        }
        string str = Encrypt(key);
        string str2 = Encrypt(value);        
        PlayerPrefs.SetString(str, str2);
        PlayerPrefs.Save();
    }

    public static void SetString(string key, string value)
    {
        string str = Encrypt(key);
        string str2 = Encrypt(value);
        PlayerPrefs.SetString(str, str2);
        // Does not save here; it only raises a flag on overallinterface.
        overallinterface.PlayerPrefsSave = true;
    }

    public static void DeleteKey(string key)
    {
        string str = Encrypt(key);
        PlayerPrefs.DeleteKey(str);
        overallinterface.PlayerPrefsSave = true;
    }

    public static int GetInt(string key, int i = 0)
    {
        string str = Encrypt(key);
        // Returns the caller's default when the key is absent, not PlayerPrefs' own default.
        if (PlayerPrefs.HasKey(str))
        {
            return PlayerPrefs.GetInt(str);
        }
        return i;
    }

    public static void SetInt(string key, int value)
    {
        string str = Encrypt(key);
        PlayerPrefs.SetInt(str, value);
        overallinterface.PlayerPrefsSave = true;
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        string str = Encrypt(key);
        return PlayerPrefs.GetFloat(str, defaultValue);
    }

    public static void SetFloat(string key, float value)
    {
        string str = Encrypt(key);
        PlayerPrefs.SetFloat(str, value);
        overallinterface.PlayerPrefsSave = true;
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    public static string Encrypt(string toEncrypt)
    {
        // The key material is clientkey followed by clientid, cut to its first 32 characters when
        // longer; Decrypt builds it the same way, so both must see the same two fields.
        string keydata = bufferme.clientkey + bufferme.clientid;
        string fkey = keydata;
        if (keydata.Length > 32)
        {
            fkey = keydata.Substring(0, 32);
        }
        byte[] keyArray = Encoding.UTF8.GetBytes(fkey);
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        // ECB mode with no IV makes equal plaintexts give equal ciphertexts, which is what lets
        // HasKey and the getters find an entry by its plain name.
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }


    public static string Decrypt(string toDecrypt)
    {
        string keydata = bufferme.clientkey + bufferme.clientid;
        string fkey = keydata;
        if (keydata.Length > 32)
        {
            fkey = keydata.Substring(0, 32);
        }
        byte[] keyArray = Encoding.UTF8.GetBytes(fkey);
        // Expects Base64 text made by Encrypt; the UTF-8 bytes are restored after the PKCS7
        // padding is removed.
        byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return Encoding.UTF8.GetString(resultArray);
    }

    public static string GetLanguage2LetterCode(SystemLanguage sl)
    {
        switch (sl)
        {
            case SystemLanguage.Dutch:  
                return "nl";
            // All three Chinese variants map to "zh"; every language not listed falls back to
            // "en".
            case SystemLanguage.Chinese:
                return "zh";  
            case SystemLanguage.ChineseSimplified:
                return "zh"; 
            case SystemLanguage.ChineseTraditional:
                return "zh";
            case SystemLanguage.Russian:
                return "ru";  
            case SystemLanguage.French:
                return "fr"; 
            default:
                return "en"; 
        }        
    }

    /// <summary>
    /// The entry is stored under "bufferme" plus the end index, and end is then incremented. When
    /// the queue is empty both counters restart at 0, e.g. start=3 and end=3 gives bufferme0 and
    /// end=1.
    /// </summary>
    public static void AddToBuffer(string json)
    {
        int endid = bufferme.GetInt("bufferme_end", 0);      
        
        if (BufferEmpty())
        {
            endid = 0;
            SetInt("bufferme_start", 0);
        }
        SetString("bufferme" + endid, json);
        endid++;
        SetInt("bufferme_end", endid);
    }

    public static bool BufferEmpty()
    {
        // The queue holds the entries from start up to but not including end, so equal counters
        // mean nothing is pending.
        int startid = bufferme.GetInt("bufferme_start", 0);
        int endid = bufferme.GetInt("bufferme_end", 0);
        if (startid == endid)
        {
            return true;
        }
        return false;
    }

    IEnumerator BufferCheck()
    {
        while (true)
        {
            if (internet.connected)
            {
                // An empty queue is checked again every 10 seconds, and no connection every 30
                // seconds.
                if (BufferEmpty())
                {
                    //nothing to buffer
                    yield return new WaitForSeconds(10);
                }                
                else
                {
                    if (bufferblock)
                    {
                        yield return new WaitForSeconds(1);
                    }
                    else
                    {
                        int startid = bufferme.GetInt("bufferme_start", 0);
                        string json = bufferme.GetString("bufferme" + startid);
                        bool canDelete = true;
                        if (json.Contains("www.google-analytics.com"))
                        {
                            // This path has no yield, so a run of analytics entries at the head is
                            // sent and removed within one frame.
                            WWW www = new WWW(json);
                        }
                        else
                        {
                            canDelete = false;
                            // The head entry stays in place and the loop stays blocked until a
                            // callback removes it or clears the flag.
                            bufferblock = true;                            
                            HTTPRequest request = checkinternet.get(Helper.HTTP_Logger(trip_portal.BASEURL + "VerifyLogin"), OnTokenRequestFinished);                                                 
                            checkinternet.BestHTTPHeader(request);                            
                            request.Send();
                        }

                        if (canDelete)
                        {
                            // The start<end guard keeps start from moving past end, so the
                            // counters never describe a negative range.
                            if (startid < bufferme.GetInt("bufferme_end", 0))
                            {
                                bufferme.DeleteKey("bufferme" + startid);
                                startid++;
                                bufferme.SetInt("bufferme_start", startid);
                            }
                        }
                    }                    
                }
            }
            else
            {
                yield return new WaitForSeconds(30);
            }
        }
    }

    void OnTokenRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        // Only the three result codes handled below change anything. On code 2 bufferblock stays
        // true, so BufferCheck keeps waiting one second at a time.
        int testNetResult = overallinterface.TestInternetFailed(response, request, "[VF_TKN]");

        switch (testNetResult)
        {
            case 0:
                //connected to internet
                if (response.DataAsText.Contains("401"))
                {
                    bufferblock = false;
                    break;
                }

                int startid = bufferme.GetInt("bufferme_start", 0);
                string json = bufferme.GetString("bufferme" + startid);
                // The entry is split at "&Receipt=": the part before becomes the GamePurchase
                // query and the part after becomes the binary body, e.g. "a=1&Receipt=XYZ" gives
                // query "a=1" and body "XYZ".
                string json1 = json.Replace("&Receipt=", "\n");
                string[] items = json1.Split('\n');
                                    
                string url = trip_portal.BASEURL + "GamePurchase?" + items[0];
                byte[] body = Encoding.UTF8.GetBytes(items[1]);
                string userid = bufferme.GetString("current_userid");
                // The stored user id is URL-escaped before it is appended as the UserId parameter.
                HTTPRequest putrequest = checkinternet.put(Helper.HTTP_Logger(url + "&UserId=" + WWW.EscapeURL(userid)), OnRequestFinished);                
                checkinternet.BestHTTPHeader(putrequest);
                putrequest.SetHeader("Content-Type", "application/octet-stream");
                putrequest.AddBinaryData("Content", body);                
                putrequest.Send();                
                break;
            case 1:
                //let it try again                                   
                bufferblock = false;
                break;
            case 2:
                //token errors                
                return;
        }
    }

    void OnRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        int testNetResult = overallinterface.TestInternetFailed(response, request, "[IA_RCSND]");

        switch (testNetResult)
        {
            case 0:
                // Success removes the head entry by the same guarded step BufferCheck uses and
                // lets the loop go on to the next entry.
                failedattempts = 0;
                //purchase successful
                int startid = bufferme.GetInt("bufferme_start", 0);
                if (startid < bufferme.GetInt("bufferme_end", 0))
                {
                    bufferme.DeleteKey("bufferme" + startid);
                    startid++;
                    bufferme.SetInt("bufferme_start", startid);
                }
                bufferblock = false;
                body = null;
                break;
            case 1:
                failedattempts++;
                // On the fifth failure in a row the head entry is dropped without an upload so
                // later entries can be sent; before that the same entry is retried.
                if (failedattempts == 5)
                {
                    failedattempts = 0;
                    //Better To remove after 5 attempts      
                    int startid1 = bufferme.GetInt("bufferme_start", 0);
                    if (startid1 < bufferme.GetInt("bufferme_end", 0))
                    {
                        bufferme.DeleteKey("bufferme" + startid1);
                        startid1++;
                        bufferme.SetInt("bufferme_start", startid1);
                    }
                }
                bufferblock = false;
                body = null;
                break;
            case 2:
                //we got an unexpected error stop i guess
                return;
        }
    }
}
