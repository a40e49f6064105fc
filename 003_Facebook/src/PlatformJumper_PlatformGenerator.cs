/*
 * Builds every platform of the level once at startup, from startGeneratingHeight up to endHeight.
 * Awake makes inactive copies of the two platform prefabs and gives each a custom sprite, a solid
 * polygon collider and a padded trigger box. Start measures the screen, picks the per-row platform
 * limits for its width band and fills the level row by row. Each row is split into equal
 * horizontal sections with one platform at a random x in each, and lastAddedPlatformPosition
 * carries the height from one row to the next. Platforms numbered above numberOfPlatformsToEnable
 * are created with collider, enabler and sprite switched off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlatformJumper_PlatformGenerator : MonoBehaviour
{
    [Header("Platforms")]
    [Range(0, 10000)]
    public float endHeight = 200;
    [Range(0, 20)]
    public float startGeneratingHeight = 3;
    [Range(0, 20)]
    public float minHeightBetweenPlatforms = 1;
    [Range(0, 20)]
    public float maxHeightBetweenPlatforms = 5.5f;

    //generate only up to the percentage of platforms per row
    public int numberOfPlatformsPercentage = 100;

    [Header("Screen width 0 - 10")]
    public int minNumberOfPlatformsOnARow_0_10 = 1;
    public int maxNumberOfPlatformsOnARow_0_10 = 3;

    [Header("Screen width 11 - 20")]
    public int minNumberOfPlatformsOnARow_11_20 = 1;
    public int maxNumberOfPlatformsOnARow_11_20 = 3;

    [Header("Screen width 21 - 30")]
    public int minNumberOfPlatformsOnARow_21_30 = 1;
    public int maxNumberOfPlatformsOnARow_21_30 = 3;

    [Header("Screen width 31 - 40")]
    public int minNumberOfPlatformsOnARow_31_40 = 1;
    public int maxNumberOfPlatformsOnARow_31_40 = 3;

    [Header("Platform Enable Collider Settings")]
    //the higher percentagee the more platforms are enabled
    [Range(0, 100)]
    public int percentageOffsetTop = 5;
    //the smaller the padding the fewer platforms are enabled
    public float paddingX = 1;
    public float paddingY = 1;

    [Header("Platform Performance Settings")]

    //lower this number to save memory on the phone
    public int numberOfPlatformsToEnable = 40;

    [Header("Special Platform Settings")]
    public int startSpawningOnRow = 6;
    public bool enableSpecialPlatforms = true;
    /// <summary>
    /// A chance in percent, tested against a random int from 0 to 99, so 20 gives about one
    /// platform in five on eligible rows.
    /// </summary>
    public int percentageOfSpecialPlatforms = 20;

    public GameObject platformPrefab;
    public GameObject autoDestoyPlatformPrefab;

    /// <summary>
    /// Running count of every platform created, of both kinds; it names each platform and decides
    /// when the performance cut-off applies.
    /// </summary>
    int numberOfPlatforms;
    /// <summary>
    /// Index of the row being built, raised after each row and only compared with
    /// startSpawningOnRow.
    /// </summary>
    int currentRowNumber;

    /// <summary>
    /// False until the first row is placed, so that row sits exactly at startGeneratingHeight with
    /// no random gap.
    /// </summary>
    bool firstRowMade;

    int minNumberOfPlatformsOnARow;
    int maxNumberOfPlatformsOnARow;

    public PhysicsMaterial2D physicsMaterialToApply;

    // make sure that the platforms have the same width as the platformPrefab when the sprite is not the same width
    float platformWidth;

    float screenWidth;

    /// <summary>
    /// Every platform in a row shares one height, so after a row this y is the height the next row
    /// climbs from and the value compared with endHeight.
    /// </summary>
    Vector2 lastAddedPlatformPosition = Vector2.zero;
    Vector2 localHighestPoint;

    /// <summary>
    /// Nothing in this class assigns it, so the trigger box's x offset is zero.
    /// </summary>
    float centerOffsetX;
    float centerOffsetY;

    void Awake()
    {
        InitializePlatformPrefab();
    }

    void Start()
    {
        screenWidth = GetScreenWidth();
        platformWidth = GetPlatformWidth();

        lastAddedPlatformPosition = Vector2.zero;

        // The first row is placed at this height, because firstRowMade is still false.
        lastAddedPlatformPosition = new Vector2(0, startGeneratingHeight);

        // Chooses the per-row min and max from the screen width in world units; for example, width
        // 12 falls in the 11 to 20 band. A width above 40 leaves both at zero, and the row code
        // turns that into one platform per row.
        if (screenWidth <= 10)
        {
            minNumberOfPlatformsOnARow = minNumberOfPlatformsOnARow_0_10;
            maxNumberOfPlatformsOnARow = maxNumberOfPlatformsOnARow_0_10;
        }
        else if (screenWidth <= 20)
        {
            minNumberOfPlatformsOnARow = minNumberOfPlatformsOnARow_11_20;
            maxNumberOfPlatformsOnARow = maxNumberOfPlatformsOnARow_11_20;
        }
        else if (screenWidth <= 30)
        {
            minNumberOfPlatformsOnARow = minNumberOfPlatformsOnARow_21_30;
            maxNumberOfPlatformsOnARow = maxNumberOfPlatformsOnARow_21_30;
        }
        else if (screenWidth <= 40)
        {
            minNumberOfPlatformsOnARow = minNumberOfPlatformsOnARow_31_40;
            maxNumberOfPlatformsOnARow = maxNumberOfPlatformsOnARow_31_40;
        }

        // Generation runs here and not in Awake because it needs the screen width and the row
        // limits set above.
        GeneratePlatforms();
    }

    void InitializePlatformPrefab()
    {
        // Inactive copies take the new sprite and colliders, so the prefab assets stay as they are.
        platformPrefab = Instantiate(platformPrefab);
        // The copy stays inactive so it plays no part in the scene; each platform cloned from it
        // is switched on in CreatePlatform or CreateAutoDestroyPlatform.
        platformPrefab.SetActive(false);
        autoDestoyPlatformPrefab = Instantiate(autoDestoyPlatformPrefab);
        autoDestoyPlatformPrefab.SetActive(false);
        // Setup must come after the copying, because it edits platformPrefab and
        // autoDestoyPlatformPrefab, which now refer to the copies.
        SetupPlatformPrefab();
        SetupAutoDestroyPlatformPrefab();
       

    }
    /// <summary>
    /// Sets the custom sprite first, then rebuilds both colliders. DestroyImmediate removes the old
    /// collider at once, so the one added next is the only one that GetComponent finds later; a
    /// plain Destroy would keep the old one until the end of the frame.
    /// </summary>
    void SetupPlatformPrefab()
    {
        GenerateSprite();
        if (platformPrefab.GetComponent<PolygonCollider2D>() != null)
        {
            DestroyImmediate(platformPrefab.GetComponent<PolygonCollider2D>());
            AddPolygonCollider(platformPrefab);
        }
        else
        {
            AddPolygonCollider(platformPrefab);
        }

        if (platformPrefab.GetComponent<BoxCollider2D>() != null)
        {
            DestroyImmediate(platformPrefab.GetComponent<BoxCollider2D>());
            AddBoxColliderForEnablingPlatforms(platformPrefab);
        }
        else
        {
            AddBoxColliderForEnablingPlatforms(platformPrefab);
        }
    }
    /// <summary>
    /// The same steps as SetupPlatformPrefab, applied to the auto-destroy copy; GenerateSprite sets
    /// the sprite on both copies again.
    /// </summary>
    void SetupAutoDestroyPlatformPrefab()
    {
        GenerateSprite();
        if (autoDestoyPlatformPrefab.GetComponent<PolygonCollider2D>() != null)
        {
            DestroyImmediate(autoDestoyPlatformPrefab.GetComponent<PolygonCollider2D>());
            AddPolygonCollider(autoDestoyPlatformPrefab);
        }
        else
        {
            AddPolygonCollider(autoDestoyPlatformPrefab);
        }

        if (autoDestoyPlatformPrefab.GetComponent<BoxCollider2D>() != null)
        {
            DestroyImmediate(autoDestoyPlatformPrefab.GetComponent<BoxCollider2D>());
            AddBoxColliderForEnablingPlatforms(autoDestoyPlatformPrefab);
        }
        else
        {
            AddBoxColliderForEnablingPlatforms(autoDestoyPlatformPrefab);
        }
       

    }

    void GenerateSprite()
    {
        // Both copies get a sprite converted from entry 1 of the link script's CustomTextures.
        Sprite spriteTouse = PlatformJumper_TextureToSprite.ConvertTextureToSprite(GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>().CustomTextures[1]);
        Sprite spriteTouse2 = PlatformJumper_TextureToSprite.ConvertTextureToSprite(GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>().CustomTextures[1]);
        platformPrefab.GetComponent<SpriteRenderer>().sprite = spriteTouse;
        autoDestoyPlatformPrefab.GetComponent<SpriteRenderer>().sprite = spriteTouse2;
    }

    /// <summary>
    /// Unity shapes a polygon collider from the sprite of the object it is added to, so it is
    /// rebuilt after the sprite changes; it is solid and carries physicsMaterialToApply.
    /// </summary>
    void AddPolygonCollider(GameObject prefab)
    {
        PolygonCollider2D platformColl= prefab.AddComponent<PolygonCollider2D>();
        platformColl.sharedMaterial = physicsMaterialToApply;
    }

    /// <summary>
    /// Adds the trigger box around the platform, grown by the padding and moved below the pivot.
    /// For example, a 2 by 0.5 box with padding 1 becomes 3 by 1.5; with percentageOffsetTop 5 the
    /// lift is 0.5 / 2 * 0.05 = 0.0125, so the offset y is -0.75 + 0.0125 = -0.7375 and the box top
    /// sits 0.0125 above the pivot.
    /// </summary>
    void AddBoxColliderForEnablingPlatforms(GameObject prefab)
    {
        BoxCollider2D platformBoxCol = prefab.AddComponent<BoxCollider2D>();
        platformBoxCol.isTrigger = true;

        float newSizeX = platformBoxCol.size.x;
        float newSizeY = platformBoxCol.size.y;

        //add padding
        platformBoxCol.size =new Vector2( newSizeX + paddingX, newSizeY + paddingY);

        float percentageOffset = (float)percentageOffsetTop / (float)100;
        // This uses the height before padding, so the padding changes the box size but not this
        // lift.
        float linkedPercentageOffset = newSizeY / 2 * percentageOffset;

        var offsetSizeY = platformBoxCol.size.y/2;

        //set the detction on top of the pivot of the object
        platformBoxCol.offset = new Vector2(centerOffsetX, (offsetSizeY * -1) + linkedPercentageOffset);
    }

    /// <summary>
    /// Doubles the world x of the top-right screen corner, which gives the full width only while
    /// the camera is centred on x 0.
    /// </summary>
    float GetScreenWidth()
    {
        return Camera.main.ScreenToWorldPoint( new Vector3 ( Screen.width , Screen.height ,  0 ) ).x * 2;
    }

    /// <summary>
    /// Width in world units is the sprite's pixels divided by its pixels per unit, times this
    /// generator's lossy x scale; for example, 256 px at 100 per unit with scale 1 gives 2.56.
    /// </summary>
    float GetPlatformWidth()
    {
        SpriteRenderer sprite = platformPrefab.GetComponent<SpriteRenderer>();
        Vector3 scale = sprite.sprite.rect.size / sprite.sprite.pixelsPerUnit;
        scale.x *= transform.lossyScale.x;
        return scale.x;
    }

    /// <summary>
    /// Adds whole rows until a row reaches endHeight, so the top row may sit above it. Rows climb
    /// only by the random gap, so maxHeightBetweenPlatforms must be above zero whenever endHeight
    /// exceeds startGeneratingHeight, or the loop never ends. After the reset below, a later call
    /// would place its first row at the current top with no gap.
    /// </summary>
    void GeneratePlatforms()
    {
        while (!PlatformsReachedTop())
        {
            GenerateRowOfPlatforms();
        }
        firstRowMade= false;
    }

    bool PlatformsReachedTop()
    {
        return lastAddedPlatformPosition.y >= endHeight;
    }

    void GenerateRowOfPlatforms()
    {
        float platformHeight = 0;
        if (firstRowMade)
        {
            // The float overload of Random.Range includes both ends, so the gap runs from
            // minHeightBetweenPlatforms to maxHeightBetweenPlatforms inclusive.
            platformHeight = lastAddedPlatformPosition.y + UnityEngine.Random.Range(minHeightBetweenPlatforms, maxHeightBetweenPlatforms);
        }
        else
        {
            platformHeight = lastAddedPlatformPosition.y;
            firstRowMade = true;
        }
      
        // The int overload excludes its upper bound, so the + 1 lets maxNumberOfPlatformsOnARow
        // itself be drawn.
        int numberOfPlatformsForRow = UnityEngine.Random.Range(minNumberOfPlatformsOnARow, maxNumberOfPlatformsOnARow + 1);

        // Integer math scales the count down and truncates: 3 * 50 / 100 = 1, while 1 * 50 / 100 =
        // 0, which the next check raises to 1 so that every row has at least one platform.
        numberOfPlatformsForRow = numberOfPlatformsForRow * numberOfPlatformsPercentage / 100;

        if ( numberOfPlatformsForRow == 0 )
        {
            numberOfPlatformsForRow = 1;
        }


        // Splits the screen into equal sections, one per platform; for example, width 10 with 3
        // platforms gives 0 to 3.33, 3.33 to 6.67 and 6.67 to 10.
        float spawnSize = screenWidth / numberOfPlatformsForRow;

        List<SpawnSection> spawnSections = new List<SpawnSection>();

        for (int i = 0; i < numberOfPlatformsForRow; i++)
        {
            SpawnSection newSpawnSection = new SpawnSection(spawnSize * i, spawnSize + (spawnSize * i));

            spawnSections.Add(newSpawnSection);
        }

        foreach (var spawnSection in spawnSections)
        {
            // Picks a point inside the section, then shifts it left by half the screen so that x
            // is measured from the centre; with width 10 the result lies between -5 and 5.
            float platformPosX = UnityEngine.Random.Range(spawnSection.startPosition, spawnSection.endPosition) - (screenWidth / 2);

            Vector2 platformPosition = new Vector2(platformPosX, platformHeight);

            int randNumber = UnityEngine.Random.Range(0, 100);
            // A special platform needs the feature switched on, a row at or past
            // startSpawningOnRow and a roll below percentageOfSpecialPlatforms.
            if (enableSpecialPlatforms && ((currentRowNumber >= startSpawningOnRow) && (randNumber < percentageOfSpecialPlatforms)))
            {   
                CreateAutoDestroyPlatform(platformPosition);
            }
            else
            {
                CreatePlatform( platformPosition );
            }

            lastAddedPlatformPosition = platformPosition;
        }

        currentRowNumber++;
    }

    /// <summary>
    /// Clones the inactive copy under this generator and switches the clone on, because a clone of
    /// an inactive object starts inactive.
    /// </summary>
    void CreatePlatform( Vector2 platformPosition )
    {
        GameObject go = Instantiate( platformPrefab , platformPosition , Quaternion.identity , transform );
        go.SetActive(true);
        go.name = "Platform_" + numberOfPlatforms;

        //performance boost
        //disable all platforms that is after the numberOfPlatformstoEnable
        if ( numberOfPlatforms > numberOfPlatformsToEnable )
        {
            // The test is strictly greater, so with the default of 40 the platforms numbered 0 to
            // 40 stay on and switching off starts at 41. The prefab must carry a
            // PlatformJumper_PlatformColliderEnabler, or the next line throws.
            go.GetComponent<PolygonCollider2D>().enabled = false;
            go.GetComponent<PlatformJumper_PlatformColliderEnabler>().enabled = false;
            go.GetComponent<SpriteRenderer>().enabled = false;
        }

        // The count is raised after the test and is shared with CreateAutoDestroyPlatform, so both
        // kinds take their numbers from one sequence.
        numberOfPlatforms++;
    }

    /// <summary>
    /// The same steps as CreatePlatform, using the auto-destroy copy and another name prefix.
    /// </summary>
    void CreateAutoDestroyPlatform(Vector2 platformPosition)
    {
        GameObject go = Instantiate(autoDestoyPlatformPrefab, platformPosition, Quaternion.identity, transform);
        go.SetActive(true);
        go.name = "AutoDestroyPlatform_" + numberOfPlatforms;

        //performance boost
        //disable all platforms that is after the numberOfPlatformstoEnable
        if (numberOfPlatforms > numberOfPlatformsToEnable)
        {
            go.GetComponent<PolygonCollider2D>().enabled = false;
            go.GetComponent<PlatformJumper_PlatformColliderEnabler>().enabled = false;
            go.GetComponent<SpriteRenderer>().enabled = false;
        }

        numberOfPlatforms++;
    }

    /// <summary>
    /// One horizontal slice of a row, with both ends measured from the left screen edge at 0 up to
    /// screenWidth.
    /// </summary>
    public struct SpawnSection
    {
        public float startPosition;
        public float endPosition;

        public SpawnSection(float startPosition, float endPosition)
        {
            this.startPosition = startPosition;
            this.endPosition = endPosition;
        }
    }
}
