/*
 * Polls every frame for a brand image under persistentDataPath/brandfiles, loads it through
 * texturestack onto this object once it appears, then stops.
 */
using System.Collections;
using UnityEngine;

public class loadbackgroundimage : MonoBehaviour
{
    public string filenametoload = string.Empty;

    private void Awake()
    {
        StartCoroutine("WaitForImage");
    }

    private IEnumerator WaitForImage()
    {
        string verifiedfname = Application.persistentDataPath + "/brandfiles/" + filenametoload;
        while (true)
        {
            // The bare name wins when it exists. Otherwise .png and then .jpg are appended if such
            // a file exists, and when nothing is found the coroutine waits a frame and tries
            // again.
            if (!System.IO.File.Exists(verifiedfname))
            {
                if (System.IO.File.Exists(verifiedfname + ".png"))
                {
                    verifiedfname += ".png";
                }

                if (System.IO.File.Exists(verifiedfname + ".jpg"))
                {
                    verifiedfname += ".jpg";
                }
            }

            if (System.IO.File.Exists(verifiedfname))
            {
                var bob = texturestack.LoadTextureStackFile(verifiedfname, true);
                StaticHelper.SetTextureOnGameObject(this.gameObject, bob);
                break;
            }

            yield return null;
        }
    }
}
