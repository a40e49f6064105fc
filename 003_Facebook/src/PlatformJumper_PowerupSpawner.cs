/*
 * Scatters a fixed number of power-ups at random points across the screen width and between
 * startSpawningHeight and a height of 250. Awake builds an inactive copy of the power-up prefab
 * with a custom sprite and a trigger polygon collider on its first child. Start measures the
 * screen and clones that copy numberOfPowerupsToSpawn times under this object, so the copy must be
 * ready before Start runs.
 */
using UnityEngine;

public class PlatformJumper_PowerupSpawner : MonoBehaviour
{
    [Range(0, 30)]
    public int numberOfPowerupsToSpawn = 5;

    [Range(0, 100)]
    public float startSpawningHeight = 10.0f;

    float endSpawingHeight = 250;

    public GameObject powerUp;

    float x_padding = 1;

    float screenWidth;

	public void Awake () {

        InitializePowerupPrefab();
    }

    void InitializePowerupPrefab()
    {
        // An inactive copy takes the new sprite and collider, so the prefab asset stays as it is.
        powerUp = Instantiate(powerUp);
        powerUp.SetActive(false);

        // Any old polygon collider is removed from the RocketInternals child, and the new trigger
        // collider is added to the first child, which carries the new sprite its shape is built
        // from.
        GameObject gameobjectToGiveColliderTo = powerUp.transform.Find("RocketInternals").gameObject;

        // The sprite is converted from entry 3 of the link script's CustomTextures.
        Sprite spriteToUse = PlatformJumper_TextureToSprite.ConvertTextureToSprite(GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>().CustomTextures[3]);

        powerUp.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = spriteToUse;

        if (gameobjectToGiveColliderTo.GetComponent<PolygonCollider2D>() != null)
        {
            DestroyImmediate(gameobjectToGiveColliderTo.GetComponent<PolygonCollider2D>());
            AddPolyognCollider();
        }
        else
        {
            AddPolyognCollider();
        }
    }

    void AddPolyognCollider()
    {
        PolygonCollider2D powerUpTriggerBounds = powerUp.transform.GetChild(0).gameObject.AddComponent<PolygonCollider2D>();

        powerUpTriggerBounds.isTrigger = true;
    }

    public void Start()
    {
        screenWidth = GetScreenWidth();

        SpawnRandomPowerupsBetweenBounds();
    }

    float GetScreenWidth()
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)).x * 2;
    }

    void SpawnRandomPowerupsBetweenBounds()
    {
        for (int i = 0; i < numberOfPowerupsToSpawn; i++)
        {
            // Keeps x_padding inside each screen edge; for example, width 10 gives x from -4 to 4.
            // Both float ranges include their ends.
            float xValue = UnityEngine.Random.Range(-screenWidth /2 + x_padding, screenWidth /2 - x_padding);
            float yValue = UnityEngine.Random.Range(startSpawningHeight, endSpawingHeight);
            SpawnPowerUp(new Vector2(xValue, yValue));

        }
    }

    void SpawnPowerUp(Vector2 position)
    {
        // The copy is inactive, so each clone is switched on here.
        Instantiate(powerUp, position, Quaternion.identity, gameObject.transform).SetActive(true);
    }
}
