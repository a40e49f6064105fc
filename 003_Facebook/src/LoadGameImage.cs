/*
 * Puts a challenge texture on this object by name, trying imageName and then secondaryimageName,
 * and logs when neither loads or when no name is set. Loading runs in Awake, and again in Start
 * only if Awake didn't succeed, because needToLoad is cleared on the first success. Awake skips
 * loading when overallinterface.EarlReject() is true.
 */
using UnityEngine;

public class LoadGameImage : MonoBehaviour
{
    public string imageName;
    public string secondaryimageName;

    /// <summary>
    /// Stays true until a load succeeds, which is what lets Start retry after a failed or skipped
    /// Awake.
    /// </summary>
    bool needToLoad = true;




    // Use this for initialization
    void Awake()
    {

        // world can't be created, advanced cheating issue!
        if (overallinterface.EarlReject() == true)
        {
            return;
        }



        LoadTheTexture();
    }

    // Use this for initialization
    void Start()
    {

        // We do it awake too, because during this Start() other Start()s can be called which require this image, so we try to load it already in advance
        if (needToLoad)
        {
            LoadTheTexture();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }



    public void LoadTheTexture()
    {
        // An empty imageName skips both tries, even when a secondary name is set.
        if (!string.IsNullOrEmpty(imageName))
        {

            bool success = StaticHelper.LoadChallengeTextureInObject(imageName, gameObject);
            if (success)
            {
                needToLoad = false;
            }
            else
            {
                // Because we couldn't load the first image, we will try to find the secondary image material, just to be sure it is not available
                // this way we prevent the scenario that 2 objects try to load the image at the same time
                success = StaticHelper.LoadChallengeTextureInObject(secondaryimageName, gameObject);
                if (success)
                {
                    needToLoad = false;
                }
                else
                {
                    Debug.Log("WARNING: " + imageName + " not found for obj: " + gameObject.name);
                }
            }
        }
        else
        {
            Debug.Log("no texture name to load here: " + name);
        }
    }
}
