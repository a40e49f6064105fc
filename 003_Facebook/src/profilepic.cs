/*
 * Captures a profile photo from a camera view and stores it as myprofilepic.jpg in
 * persistentDataPath. Awake sends the user to GameList when camera permission is missing and finds
 * three children of imagecanvastop. TakePhotoButtonPressed starts WaitingTakePic, which renders
 * RenderCamera into a screen-sized RenderTexture, copies the area between two anchors into the
 * static pictexture, saves it and shows the validate panel. Retake deletes the saved file and
 * hides that panel, while Validate removes the current user's cached thumbnail and opens GameList.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class profilepic : MonoBehaviour
{
    private GameObject validatepicture;
    private GameObject displaypicture;
    /// <summary>
    /// Static, so the last captured photo is shared across instances; each new capture and
    /// OnDestroy destroy the previous texture.
    /// </summary>
    public static Texture2D pictexture;
    private GameObject invalidgreen;

    private RenderTexture m_RenderTexture;

    // Use this for initialization
    private void Awake()
    {
        if (!StaticHelper.HasCameraPermissions())
        {
            overallinterface over = overallinterface.Get_overall();
            over.OpenSceneQuick("GameList");
        }

        displaypicture = Helper.FindInChildren(GameObject.Find("imagecanvastop").gameObject, "displaypicture");

        validatepicture = Helper.FindInChildren(GameObject.Find("imagecanvastop").gameObject, "validatepicture");
        validatepicture.SetActive(false);

        invalidgreen = Helper.FindInChildren(GameObject.Find("imagecanvastop").gameObject, "invalidgreen");
        invalidgreen.SetActive(false);
    }

    private void Update()
    {
        // The invalid marker shows whenever no current user is set, checked every frame.
        if (StaticHelper.CurrentUserDetails == null)
        {
            invalidgreen.SetActive(true);
        }
        else
        {
            invalidgreen.SetActive(false);
        }
    }

    /// <summary>
    /// Corner 0 is bottom-left and corner 2 is top-right, so the rect starts at the bottom-left and
    /// spans their difference in world units.
    /// </summary>
    public Rect GetScreenCoordinates(RectTransform uiElement)
    {
        var worldCorners = new Vector3[4];
        uiElement.GetWorldCorners(worldCorners);
        var result = new Rect(
                              worldCorners[0].x,
                              worldCorners[0].y,
                              worldCorners[2].x - worldCorners[0].x,
                              worldCorners[2].y - worldCorners[0].y);
        return result;
    }

    private IEnumerator WaitingTakePic()
    {
        var anchor_lefttop = GameObject.Find("anchor_lefttop").GetComponent<RectTransform>();
        var anchor_rightbottom = GameObject.Find("anchor_rightbottom").GetComponent<RectTransform>();

        Rect a_lefttop = GetScreenCoordinates(anchor_lefttop);
        Rect a_rightbottom = GetScreenCoordinates(anchor_rightbottom);
        // Size comes from the distance between anchor centres, made positive: centres at (100,
        // 900) and (500, 300) give width 400 and height -600, flipped to 600.
        int width = (int)(a_rightbottom.center.x - a_lefttop.center.x);
        int height = (int)(a_rightbottom.center.y - a_lefttop.center.y);
        if (width < 0)
        {
            width = -width;
        }

        if (height < 0)
        {
            height = -height;
        }

        GameObject RenderCamera = GameObject.Find("RenderCamera");
        m_RenderTexture = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
        m_RenderTexture.filterMode = FilterMode.Bilinear;
        m_RenderTexture.useMipMap = false;
        m_RenderTexture.antiAliasing = 1;
        m_RenderTexture.Create();
        Camera mycam = RenderCamera.GetComponent<Camera>();
        mycam.targetTexture = m_RenderTexture;

        RenderCamera.SetActive(true);

        // Waits so the camera has rendered into the new target before pixels are read.
        yield return new WaitForSeconds(0.3f);

        if (pictexture != null)
        {
            Destroy(pictexture);
        }

        // ReadPixels copies from the active RenderTexture, so the active texture is switched to
        // the capture target and restored afterwards.
        RenderTexture prev = RenderTexture.active;
        RenderTexture.active = m_RenderTexture;

        pictexture = new Texture2D(width, height, TextureFormat.RGB24, false);

        // The read starts at the left-top anchor centre x, with y taken as Screen.height minus the
        // centre y: 1920 - 900 = 1020.
        pictexture.ReadPixels(new Rect(a_lefttop.center.x, Screen.height - a_lefttop.center.y, width, height), 0, 0);
        pictexture.Apply();

        RenderTexture.active = prev;

        //store pic
        var pathy = Application.persistentDataPath + "/myprofilepic.jpg";
        byte[] imagetxt = pictexture.EncodeToJPG();
        System.IO.File.WriteAllBytes(pathy, imagetxt);

        StaticHelper.SetTextureOnGameObject(displaypicture, pictexture);

        bufferme.DeleteKey("myprofilepic");
        validatepicture.SetActive(true);
    }

    private void OnDestroy()
    {
        if (pictexture != null)
        {
            Destroy(pictexture);
        }
    }

    public void TakePhotoButtonPressed()
    {
        if (pictexture != null)
        {
            Destroy(pictexture);
            pictexture = null;
        }

        StartCoroutine("WaitingTakePic");
    }

    public void ReTakeButtonPressed()
    {
        string pathy = Application.persistentDataPath + "/myprofilepic.jpg";

        // File.Delete does not throw when the file is absent, so this works even if nothing was
        // saved.
        System.IO.File.Delete(pathy);
        validatepicture.SetActive(false);
    }

    public void ValidatePhotoButtonPressed()
    {
        // Deletes the current user's cached large thumbnail, if present, before returning to
        // GameList.
        if (System.IO.File.Exists(Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + StaticHelper.CurrentUserDetails.Id + ".jpg"))
        {
            System.IO.File.Delete(Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + StaticHelper.CurrentUserDetails.Id + ".jpg");
        }

        overallinterface over = overallinterface.Get_overall();
        over.OpenScene("GameList");
    }
}
