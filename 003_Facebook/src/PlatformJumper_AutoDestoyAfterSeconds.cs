/*
 * Adds frame time to currentSeconds while not paused and destroys its own GameObject once that
 * total reaches destroyAfterSeconds. Pause and Resume only stop and restart the count; the time
 * already counted is kept.
 */
using UnityEngine;

/// <summary>
/// Is used by the platfrom it is attached to to let it know after how much time it should destroy itsself.
/// Automatically destroys platforms after a certain time is reached. 
/// Used by the AutoDestroyPlatformWhenPlayerInRange, as we do not want to directly destroy platforms
/// when the player lands on them, as then we would not see the platform disappear, and it would come off more natural.
/// Therefore we auto destory the platform based on a set time when th player collides.
/// </summary>
public class PlatformJumper_AutoDestoyAfterSeconds : MonoBehaviour
{
    public float destroyAfterSeconds; //when the platform should be destroyed.

    public float currentSeconds; //the current amount of seconds that this platform has lived
    private bool isPaused;


    void Start()
    {

    }

    void Update()
    {
        if (isPaused)
        {
            return;
        }

        currentSeconds = currentSeconds + Time.deltaTime;

        // With destroyAfterSeconds at 0.5 and 60 frames a second, this fires after about 30
        // frames; a value of zero or less destroys the object on the first unpaused Update.
        if (currentSeconds >= destroyAfterSeconds)
        {
            DestroyMe();
        }
    }



    void DestroyMe()
    {
        Destroy(gameObject);
    }

    public void Pause()
    {
        isPaused = true;
    }

    public void Resume()
    {
        isPaused = false;
    }
}
