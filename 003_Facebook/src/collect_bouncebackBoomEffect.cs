/*
 * Shows CustomTextures[2] as this object's sprite at start. DoExplosionEffect shakes the camera,
 * stops popping, and destroys the objects in the container. It then plays the explosion animation
 * and hides this object. The options panel opens two seconds later.
 */
using UnityEngine;

public class collect_bouncebackBoomEffect : MonoBehaviour
{
    public GameObject explosion;
    public Animator explosionAnimator;
    private TaltanoLinkScript taltanoLink;
    public collect_ExplodeAllObjectsInContainer otherObjectsExploder;
    public MainCollectScript mainCollectScript;
    public collect_CameraShake cameraShake;

    void Start()
    {
        taltanoLink = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
        GetComponent<SpriteRenderer>().sprite = collect_TextureToSprite.ConvertTextureToSprite(taltanoLink.CustomTextures[2]);
    }	

    public void DoExplosionEffect()
    {
        
        cameraShake.StartCameraShake();
        mainCollectScript.DisablePopping();
        // Invoke looks the method up by name, so this string must keep matching ShowOptionsPanel.
        Invoke("ShowOptionsPanel", 2f);
        otherObjectsExploder.DestroyAllObjectsInsideContainer();
        explosion.SetActive(true);
        explosionAnimator.SetTrigger("DoExplosionEffect");
        gameObject.SetActive(false);
    }

    public void ShowOptionsPanel()
    {
        // Toggling only when the panel is hidden keeps a delayed call from acting on a panel that
        // is already open.
        if (!taltanoLink.IsOptionsPanelShown)
        {
            taltanoLink.ToggleOptions(true);
            
        }
    }
}
