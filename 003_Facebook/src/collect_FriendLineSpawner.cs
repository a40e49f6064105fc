/*
 * Drops a zigzag line of friends from a point above the view. MainCollectScript sets the
 * horizontal bounds and step, then calls StartSpawningLineOfFriends. The coroutine pauses the main
 * popping, spawns fifteen friends while moving sideways and turning at the bounds, then resumes
 * popping.
 */
using UnityEngine;
using System.Collections;

public class collect_FriendLineSpawner : MonoBehaviour
{
    public MainCollectScript mainCollect;
    public Camera mainCamera;
    public GameObject friendPrefab;

    public float verticalSpaceBetweenSpawns;
    public float leftBounds;
    public float rightBounds;

    public Transform itemsContainer;

    public float paddingAboveCamera = 3f;
    public float horizontalSpeed = 0.5f;
    public float spawnDuration = 3f;

    private bool isGoingRight = true;

    void Start()
    {
        PositionSpawnerAboveCamera();
    }

    private void PositionSpawnerAboveCamera()
    {
        float height = mainCamera.orthographicSize * 2.0f;

        // orthographicSize is half the view height, so the spawner sits paddingAboveCamera above
        // the top edge.
        transform.localPosition = new Vector2(0f, (height / 2f) + paddingAboveCamera);
    }

    public void StartSpawningLineOfFriends()
    {
        StartCoroutine(SpawnLineOfFriends());
    }

    public IEnumerator SpawnLineOfFriends()
    {
        mainCollect.DisablePopping();

        // Read once, so the whole line falls at one speed even if difficulty rises during it.
        float invaderSpeed = mainCollect.GetInvaderSpeed();

        yield return new WaitForSeconds(1f);

        int amountToSpawn = 15;

        // Starts at least one unit inside each bound.
        float randomStartPosition = Random.Range(leftBounds + 1f, rightBounds - 1f);
        SetHorizontalSpawnLocation(randomStartPosition);

        for (int i = 0; i < amountToSpawn; i++)
        {
            SpawnFriendAtCurrentLocation(invaderSpeed);

            // Checked before each step so the next position stays inside the bounds; isGoingRight
            // is not reset between lines, so a new line continues in the last direction.
            if (objectWillExceedBounds())
            {
                SwapDirectionOfSpawning();
            }

            if(isGoingRight)
            {
                SetHorizontalSpawnLocation(transform.position.x + verticalSpaceBetweenSpawns);
            }
            else
            {
                SetHorizontalSpawnLocation(transform.position.x - verticalSpaceBetweenSpawns);
            }

            yield return new WaitForSeconds(0.15f);
        }

        // The whole run takes about 1 + 15 × 0.15 + 1 = 4.25 seconds before popping resumes.
        yield return new WaitForSeconds(1f);

        mainCollect.EnablePopping();
    }

    private void SwapDirectionOfSpawning()
    {
        isGoingRight = !isGoingRight;
    }

    private bool objectWillExceedBounds()
    {
        float currentX = transform.position.x;

        if (isGoingRight && currentX + verticalSpaceBetweenSpawns > rightBounds)
        {
            return true;
        }

        if(!isGoingRight && currentX - verticalSpaceBetweenSpawns < leftBounds)
        {
            return true;
        }

        return false;
    }

    private void SetHorizontalSpawnLocation(float xPosition)
    {
        // Changes only x and keeps the current y.
        transform.localPosition = new Vector2(xPosition, transform.position.y);
    }

    private void SpawnFriendAtCurrentLocation(float invaderSpeed)
    {
        GameObject instantiatedFriend = Instantiate(friendPrefab);
        instantiatedFriend.transform.position = transform.position;
        instantiatedFriend.transform.parent = itemsContainer;
        instantiatedFriend.GetComponent<collect_alienscript>().speed = invaderSpeed;
        instantiatedFriend.SetActive(true);
    }
}
