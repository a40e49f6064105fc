/*
 * Scrolls this mesh's texture to follow the target: each frame the texture offset is the target
 * position divided by this object's scale and by parallaxEffect, so a larger parallaxEffect makes
 * the background scroll more slowly.
 */
using UnityEngine;

public class PlatformJumper_ScrollBackground : MonoBehaviour
{
    public Transform target;
    public float parallaxEffect = 2f;

    private MeshRenderer meshRenderer;

    void Awake()
    {
        LoadAndSetBackgroundMaterial();   
    }

    void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    private void LoadAndSetBackgroundMaterial() {
    }

    void Update()
    {
        if (target)
        {
            Material mat = meshRenderer.material;
            Vector2 offset = mat.mainTextureOffset;

            // Example: target x 10, scale x 5 and parallaxEffect 2 give offset 1, which is one
            // full texture repeat.
            offset.x = target.position.x / transform.localScale.x / parallaxEffect;
            offset.y = target.position.y / transform.localScale.y / parallaxEffect;

            mat.mainTextureOffset = offset;
        }
    }
}
