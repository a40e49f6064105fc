/*
 * Profile buttons for the leaderboard, rewards, app rating and a score-sharing image. The image is
 * built by a coroutine that renders a score card through an offscreen camera into a JPG. It then
 * sets the JumpBackToLeaderBoard flag and opens the facebookleader scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine.SceneManagement;

public class leaderboard_button : MonoBehaviour
{
    public GameObject rendercamera;
    RenderTexture m_RenderTexture;


    void Awake()
    {
        // Awake removes the png file and clears the JumpBackToLeaderBoard key, so nothing from a
        // previous visit carries over.
        if (System.IO.File.Exists(Application.persistentDataPath + "/facebookimage.png"))
        {
            System.IO.File.Delete(Application.persistentDataPath + "/facebookimage.png");
        }
        bufferme.DeleteKey("JumpBackToLeaderBoard");
    }

    void OnDestroy()
    {
        ReleaseRenderTexture();
    }

    /// <summary>
    /// Used both before making a new render texture and on destroy, so repeated posts never hold
    /// more than one.
    /// </summary>
    private void ReleaseRenderTexture()
    {
        if (m_RenderTexture != null)
        {
            m_RenderTexture.Release();
            Destroy(m_RenderTexture);
            m_RenderTexture = null;
        }
    }

    public void GotoLeaderboard()
    {
        // Navigation waits until leaderboard_mainscript.leaderjson holds data. GotoRewardboard
        // waits the same way on rewards_mainscript.rewardsjson.
        if (leaderboard_mainscript.leaderjson == null)
        {
            return;
        }
        overallinterface.LoadLevel("LeaderBoardList");

    }

    public void GotoRewardboard()
    {
        if (rewards_mainscript.rewardsjson == null)
        {
            return;
        }
        overallinterface.LoadLevel("profilerewards");
    }

    public void RateThisApp()
    {
        GlobalAnalytics.LogEvent("Rate_App_Profile_ButtonClicked", "", null);
        open_store.openStore();
    }

    public void PostToFaceBook()
    {
        StartCoroutine("NowPostToFaceBook");
    }

    IEnumerator NowPostToFaceBook()
    {
        Texture2D texture = null;
        GameObject obj = Helper.FindInChildren(rendercamera, "myscore");
        TextMesh tm = obj.GetComponent<TextMesh>();
        tm.text = leaderboard_mainscript.myscore + " " + localization.GetTextWithKey("PROFILE_POINTS", false);

        obj = Helper.FindInChildren(rendercamera, "mygamename");
        tm = obj.GetComponent<TextMesh>();
        wraptextmesh.TryWrap(obj, leaderboard_mainscript.mygamename, false);

        obj = Helper.FindInChildren(rendercamera, "myplace");
        tm = obj.GetComponent<TextMesh>();
        tm.text = leaderboard_mainscript.myrank;


        // Uses the cached large portrait if one exists. Otherwise it loads the "cheering" resource
        // and registers it with texturestack under that portrait path.
        if (System.IO.File.Exists(Application.persistentDataPath + "/cacheMarcoLarge/thumb_" + StaticHelper.CurrentUserDetails.Id + ".jpg"))
        {
            texture = texturestack.LoadTextureStackFile(Application.persistentDataPath + "/cacheMarcoLarge/thumb_" + StaticHelper.CurrentUserDetails.Id + ".jpg", true);
        }
        else
        {
            texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
            texture = Resources.Load("cheering") as Texture2D;
            texturestack.TextureStackAdd(texture, Application.persistentDataPath + "/cacheMarcoLarge/thumb_" + StaticHelper.CurrentUserDetails.Id + ".jpg");
        }


        GameObject background = Helper.FindInChildren(rendercamera, "background");
        Renderer rend = background.GetComponent<Renderer>();
        rend.material.SetTexture("_MainTex", texture);


        ReleaseRenderTexture();
        // Screen-sized target, so the card matches the device resolution. The 0.3 s wait after
        // turning the camera on gives it time to render into the texture before pixels are read.
        m_RenderTexture = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
        m_RenderTexture.filterMode = FilterMode.Bilinear;
        m_RenderTexture.useMipMap = false;
        m_RenderTexture.antiAliasing = 1;
        m_RenderTexture.Create();

        Camera mycam = rendercamera.GetComponent<Camera>();
        mycam.targetTexture = m_RenderTexture;

        rendercamera.SetActive(true);
        yield return new WaitForSeconds(0.3f);

        Texture2D outtext = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);


        // ReadPixels reads from RenderTexture.active, so the camera's texture is made active for
        // the read and the previous active texture is put back afterwards.
        RenderTexture prev = RenderTexture.active;
        RenderTexture.active = m_RenderTexture;

        outtext.ReadPixels(new Rect(0, 0, outtext.width, outtext.height), 0, 0);
        outtext.Apply();

        RenderTexture.active = prev;


        string pathy = Application.persistentDataPath + "/facebookimage.jpg";

        // The second argument is two thirds of the height, by integer division. For example, 1920
        // gives 1280.
        Texture2D croppedTexture = DownloadAndDecompress.CropTexture(outtext, outtext.height * 4 / 6);
        byte[] imagetxt = croppedTexture.EncodeToJPG();
        System.IO.File.WriteAllBytes(pathy, imagetxt);

       

        // After a 0.2 s pause the temporary textures are destroyed. The flag is set before opening
        // the facebookleader scene.
        yield return new WaitForSeconds(0.2f);
        Destroy(outtext);
        Destroy(croppedTexture);
        imagetxt = null;
        overallinterface overall = overallinterface.GetOver().GetComponent<overallinterface>();

        bufferme.SetInt("JumpBackToLeaderBoard", 1);
        overall.OpenScene("facebookleader");
    }
}
