/*
 * Places copies of the enemy prefab at random positions. Awake first makes an inactive copy of the
 * prefab, swaps its child sprite for the texture at index 4 of TaltanoLink's CustomTextures and
 * gives that child a new trigger polygon collider, so every later copy carries the new image and
 * outline. Start runs after every Awake, so a count set by PlatformJumper_GameDifficulty's Awake
 * is already in place. Start then takes the screen width and the platform generator's endHeight
 * and spawns numberOfEnemiesToSpawn copies, parented to this object.
 */
using UnityEngine;

/// <summary>
/// Enemy spawner. An enemy can damage and kill the player, but will stay alive. 
/// Handles instantiating of enemy prefabs assets loaded with the taltano assetbundle.
/// </summary>

public class PlatformJumper_EnemiesSpawner : MonoBehaviour {

    [Range(0, 30)]
    public int numberOfEnemiesToSpawn = 5;
    [Range(0, 200)]
    public float startSpawningHeight = 10;

    public GameObject enemy;
    public PlatformJumper_PlatformGenerator platformGenerator;

    private float screenWidth;
    private float x_padding = 2;
    private float endSpawingHeight;

    public void Awake() {
        //Set the loaded and other assets here, like the doodleMonster.
        InitializeEnemyPrefab();
    }

    private void InitializeEnemyPrefab() {
        // An inactive copy takes the new sprite and collider, so the prefab asset stays as it is.
        enemy = Instantiate(enemy);
        enemy.SetActive(false);

        //Get the old gameobjects
        GameObject oldEnemyInternals = enemy.transform.Find("EnemyInternals").gameObject;

        //Load new assets and assign them to equal the old ones
        Sprite newSprite = PlatformJumper_TextureToSprite.ConvertTextureToSprite(GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>().CustomTextures[4]);
        enemy.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = newSprite;

        //Colliders.
        if(oldEnemyInternals.GetComponent<PolygonCollider2D>() != null) {
            DestroyImmediate(oldEnemyInternals.GetComponent<PolygonCollider2D>());
            AddPolygonCollider();
        }
        else {
            AddPolygonCollider();
        }
    }

    private void AddPolygonCollider() {
        var collider = enemy.transform.GetChild(0).gameObject.AddComponent<PolygonCollider2D>();
        collider.isTrigger = true;
    }

    public void Start() {
        screenWidth = GetScreenWidth();
        endSpawingHeight = platformGenerator.endHeight;
        SpawnRandomEnemiesBetweenBounds();
    }

    private float GetScreenWidth() {
        // This is the world x of the screen's right edge doubled, which equals the visible width
        // only while the camera is centred on x = 0.
        return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)).x * 2;
    }

    private void SpawnRandomEnemiesBetweenBounds() {
        for (int i = 0; i < numberOfEnemiesToSpawn; i++) {
            // With a width of 10 and padding of 2, x falls between -3 and 3.
            float randomXPosition = Random.Range(-screenWidth/2 + x_padding, screenWidth/2 - x_padding);
            float randomYPosition = Random.Range(startSpawningHeight, endSpawingHeight);
            SpawnEnemy(new Vector2(randomXPosition, randomYPosition));
        }
    }

    private void SpawnEnemy(Vector2 position) {
        Instantiate(enemy, position, Quaternion.identity, gameObject.transform).SetActive(true);
    }
}
