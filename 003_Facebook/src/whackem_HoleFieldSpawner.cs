/*
 * Builds a hole field at runtime by instantiating the hole prefab at positions computed from the
 * orthographic camera's visible area. Start measures the view first, then GenerateHoleField picks
 * one of four layouts from currentHoleFieldType; each layout places its holes under the container
 * and replaces the hole manager's array with them in spawn order. Padding pulls the outer holes in
 * from the view edges and the vertical offset shifts every row of a layout by the same amount.
 * Calling GenerateHoleField again adds another set of holes without removing the earlier ones.
 */
using UnityEngine;

public class whackem_HoleFieldSpawner : MonoBehaviour
{
    public GameObject holePrefab;
    public Camera mainGameCamera;
    public Transform holeFieldContainer;
    public Whackem_HoleManager holeManager;


    public HoleFieldType currentHoleFieldType;
    /// <summary>
    /// The number in each name is the hole count its generator produces: 6, 9, 12 and 16.
    /// </summary>
    public enum HoleFieldType { hole6, hole9, hole12, hole16 }

    /// <summary>
    /// World-space size of the view, filled by SetCameraDimensions; both stay 0 until Start runs.
    /// </summary>
    private float cameraWidth;
    private float cameraHeight;

    [Header("Padding and offset")]
    public float paddingX_easy = 1f;
    public float paddingY_easy = 1f;
    public float offsetY_easy = 0.5f;

    [Space()]
    public float paddingX_medium = 1f;
    public float paddingY_medium = 1f;
    public float offsetY_medium = 0.5f;

    [Space()]
    public float paddingX_hard = 1f;
    public float paddingY_hard = 1f;
    public float offsetY_hard = 0.5f;

    [Space()]
    public float paddingX_extreme = 1f;
    public float paddingY_extreme = 1f;
    public float offsetY_extreme = 0.5f;



    public void Start()
    {
        // Order matters: every generator reads cameraWidth and cameraHeight, so measuring must
        // come first.
        SetCameraDimensions();
        GenerateHoleField();
    }

    // Generate the current choosen holefield with the correct amount of holes
    public void GenerateHoleField()
    {
        // A value outside the four named cases generates nothing and leaves the hole manager's
        // array as it was.
        switch (currentHoleFieldType)
        {
            case HoleFieldType.hole6:
                GenerateEasyHoleField();
                break;

            case HoleFieldType.hole9:
                GenerateMediumHoleField();
                break;

            case HoleFieldType.hole12:
                GenerateHardHoleField();
                break;

            case HoleFieldType.hole16:
                GenerateExtremeHoleField();
                break;
        }
    }

    // Make an easy field (2 x 3)
    private void GenerateEasyHoleField()
    {
        // Worked example used below: orthographic size 5 and aspect 1.6 give a 16 by 10 view, so
        // with padding 1 the columns sit at -7, 0 and 7.
        float leftX = -(cameraWidth / 2) + paddingX_easy;
        float rightX = 0;
        float rightX2 = (cameraWidth / 2) - paddingX_easy;

        // Rows at 4 and -4 before the offset; with the default 0.5 they land at 4.5 and -3.5.
        // Positions are world coordinates around the origin, so they match the view only when the
        // camera is centered there.
        float topY = (cameraHeight / 2) - paddingY_easy;
        float botY = -(cameraHeight / 2) + paddingY_easy;

       // Instantiate with a parent takes the position in world space; a prefab without a
       // whackem_hole component would put null in the array.
       whackem_hole spawnedHole1 = Instantiate(holePrefab, new Vector2(leftX, topY + offsetY_easy), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
       whackem_hole spawnedHole2 = Instantiate(holePrefab, new Vector2(rightX, topY + offsetY_easy), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
       whackem_hole spawnedHole3 = Instantiate(holePrefab, new Vector2(rightX2, topY + offsetY_easy), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
       whackem_hole spawnedHole4 = Instantiate(holePrefab, new Vector2(leftX, botY + offsetY_easy), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
       whackem_hole spawnedHole5 = Instantiate(holePrefab, new Vector2(rightX, botY + offsetY_easy), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
       whackem_hole spawnedHole6 = Instantiate(holePrefab, new Vector2(rightX2, botY + offsetY_easy), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();


        // Array order is spawn order: top row left to right, then bottom row.
        holeManager.holes = new whackem_hole[]{
            spawnedHole1,
            spawnedHole2, 
            spawnedHole3, 
            spawnedHole4,
            spawnedHole5,
            spawnedHole6
        };
    }

    // Make a medium field (3 x 3)
    private void GenerateMediumHoleField()
    {
        float topY = (cameraHeight / 2) - paddingY_medium;
        // The middle row sits at y 0 plus the offset, independent of padding.
        float middleY = 0;
        float botY = -(cameraHeight / 2) + paddingY_medium;

        float leftX = -(cameraWidth / 2) + paddingX_medium;
        float rightX = (cameraWidth / 2) - paddingX_medium;

        // Abs(leftX) + rightX equals the span between the outer columns only while leftX is not
        // positive, that is while padding is at most half the view width. In the example: (7 + 7)
        // / 3 is about 4.667.
        float width = (Mathf.Abs(leftX) + rightX) / 3;

        // Inner columns one and two thirds across: about -2.333 and 2.333 in the example.
        float centerX = leftX + width;
        float centerX2 = leftX + (2 * width);

        // Rows hold 2, 4 and 3 holes: top at the two inner columns, middle at all four columns,
        // bottom at the half-step points.
        whackem_hole spawnedHole1 = Instantiate(holePrefab, new Vector2(centerX, topY + offsetY_medium), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole2 = Instantiate(holePrefab, new Vector2(centerX2, topY + offsetY_medium), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole3 = Instantiate(holePrefab, new Vector2(leftX, middleY + offsetY_medium), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole4 = Instantiate(holePrefab, new Vector2(centerX, middleY + offsetY_medium), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole5 = Instantiate(holePrefab, new Vector2(centerX2, middleY + offsetY_medium), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole6 = Instantiate(holePrefab, new Vector2(rightX, middleY + offsetY_medium), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        // The bottom row is shifted half a section inward: about -4.667, 0 and 4.667 in the
        // example.
        whackem_hole spawnedHole7 = Instantiate(holePrefab, new Vector2(leftX + (width / 2), botY + offsetY_medium), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole8 = Instantiate(holePrefab, new Vector2(0, botY + offsetY_medium), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole9 = Instantiate(holePrefab, new Vector2(rightX - (width / 2), botY + offsetY_medium), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();


        // Nine entries in spawn order: top row, middle row left to right, then bottom row.
        holeManager.holes = new whackem_hole[]{
            spawnedHole1,
            spawnedHole2, 
            spawnedHole3, 
            spawnedHole4,
            spawnedHole5,
            spawnedHole6,
            spawnedHole7,
            spawnedHole8,
            spawnedHole9
        };
    }

    // Make a hard field (4 x 3)
    private void GenerateHardHoleField()
    {
        float topY = (cameraHeight / 2) - paddingY_hard;
        float botY = -(cameraHeight / 2) + paddingY_hard;

        // Splits the padded height into three equal bands, giving four row heights; like the width
        // formula it assumes botY is not positive. Example: (4 + 4) / 3 is about 2.667, so rows at
        // 4, 1.333, -1.333 and -4 before the offset.
        float heightSection = (topY + Mathf.Abs(botY)) / 3;

        float midTopY = topY - heightSection;
        float midBotY = topY - 2 * heightSection;

        float leftX = -(cameraWidth / 2) + paddingX_hard;
        float rightX = (cameraWidth / 2) - paddingX_hard;

        // Same three-column spacing as the medium field: about 4.667 wide in the example.
        float width = (Mathf.Abs(leftX) + rightX) / 3;

        float centerX = leftX + width;
        float centerX2 = leftX + (2 * width);

        // Rows hold 3, 4, 1 and 4 holes: half-step points on top, all four columns on the upper
        // middle row, a single centered hole on the lower middle row, and all four columns at the
        // bottom.
        whackem_hole spawnedHole1 = Instantiate(holePrefab, new Vector2(leftX + (width / 2), topY + offsetY_hard), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole2 = Instantiate(holePrefab, new Vector2(0, topY + offsetY_hard), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole3 = Instantiate(holePrefab, new Vector2(rightX - (width / 2), topY + offsetY_hard), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole4 = Instantiate(holePrefab, new Vector2(leftX, midTopY + offsetY_hard), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole5 = Instantiate(holePrefab, new Vector2(centerX, midTopY + offsetY_hard), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole6 = Instantiate(holePrefab, new Vector2(centerX2, midTopY + offsetY_hard), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole7 = Instantiate(holePrefab, new Vector2(rightX, midTopY + offsetY_hard), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole8 = Instantiate(holePrefab, new Vector2(0, midBotY + offsetY_hard), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole9 = Instantiate(holePrefab, new Vector2(leftX, botY + offsetY_hard), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole10 = Instantiate(holePrefab, new Vector2(centerX, botY + offsetY_hard), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole11 = Instantiate(holePrefab, new Vector2(centerX2, botY + offsetY_hard), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole12 = Instantiate(holePrefab, new Vector2(rightX, botY + offsetY_hard), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();

        holeManager.holes = new whackem_hole[]{
            spawnedHole1,
            spawnedHole2, 
            spawnedHole3, 
            spawnedHole4,
            spawnedHole5,
            spawnedHole6,
            spawnedHole7,
            spawnedHole8,
            spawnedHole9,
            spawnedHole10,
            spawnedHole11,
            spawnedHole12
        };

    }

    // Make an extreme field (4 x 4)
    private void GenerateExtremeHoleField()
    {
        float topY = (cameraHeight / 2) - paddingY_extreme;
        float botY = -(cameraHeight / 2) + paddingY_extreme;

        // Same four row heights as the hard field.
        float heightSection = (topY + Mathf.Abs(botY)) / 3;

        float midTopY = topY - heightSection;
        float midBotY = topY - 2 * heightSection;

        float leftX = -(cameraWidth / 2) + paddingX_extreme;
        float rightX = (cameraWidth / 2) - paddingX_extreme;

        // Dividing by 4 gives five evenly spaced columns including both edges: in the example 14 /
        // 4 = 3.5, so -7, -3.5, 0, 3.5 and 7.
        float width = (Mathf.Abs(leftX) + rightX) / 4;

        float centerX = leftX + width;
        float centerX2 = leftX + (2 * width);
        float centerX3 = leftX + (3 * width);

        // Rows hold 3, 5, 5 and 3 holes: the outer rows use only the three inner columns, the two
        // middle rows use all five.
        whackem_hole spawnedHole1 = Instantiate(holePrefab, new Vector2(centerX, topY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole2 = Instantiate(holePrefab, new Vector2(centerX2, topY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole3 = Instantiate(holePrefab, new Vector2(centerX3, topY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole4 = Instantiate(holePrefab, new Vector2(leftX, midTopY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole5 = Instantiate(holePrefab, new Vector2(centerX, midTopY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole6 = Instantiate(holePrefab, new Vector2(centerX2, midTopY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole7 = Instantiate(holePrefab, new Vector2(centerX3, midTopY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole8 = Instantiate(holePrefab, new Vector2(rightX, midTopY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole9 = Instantiate(holePrefab, new Vector2(leftX, midBotY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole10 = Instantiate(holePrefab, new Vector2(centerX, midBotY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole11 = Instantiate(holePrefab, new Vector2(centerX2, midBotY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole12 = Instantiate(holePrefab, new Vector2(centerX3, midBotY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole13 = Instantiate(holePrefab, new Vector2(rightX, midBotY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole14 = Instantiate(holePrefab, new Vector2(centerX, botY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole15 = Instantiate(holePrefab, new Vector2(centerX2, botY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();
        whackem_hole spawnedHole16 = Instantiate(holePrefab, new Vector2(centerX3, botY + offsetY_extreme), Quaternion.identity, holeFieldContainer).GetComponent<whackem_hole>();

        // Sixteen entries in spawn order, which is the index order the hole manager receives.
        holeManager.holes = new whackem_hole[]{
            spawnedHole1,
            spawnedHole2, 
            spawnedHole3, 
            spawnedHole4,
            spawnedHole5,
            spawnedHole6,
            spawnedHole7,
            spawnedHole8,
            spawnedHole9,
            spawnedHole10,
            spawnedHole11,
            spawnedHole12,
            spawnedHole13,
            spawnedHole14,
            spawnedHole15,
            spawnedHole16
        };
    }

    private void SetCameraDimensions()
    {
        // orthographicSize is half the visible height, so doubling gives the full height and the
        // width follows from the aspect ratio; this describes the view only for an orthographic
        // camera.
        cameraHeight = mainGameCamera.orthographicSize * 2;
        cameraWidth = cameraHeight * mainGameCamera.aspect;
    }

}
