/*
 * Drives a falling object whose role comes from its name. It moves down each frame unless the
 * options panel is open, and is destroyed below y = -6. An "alien" touching the trigger of SS
 * plays the enemy-hit sound, lowers the score and shows the black overlay for a time set by the
 * difficulty, then removes itself. A "friend" touching SS plays the collect sound and is handed to
 * MainCollectScript. A visible friend that falls 1.5 units below SS sets off the friend explosion
 * effect at its x position.
 */
using UnityEngine;

public class collect_alienscript : MonoBehaviour
{
    public MainCollectScript mainCollectScript;
    public Collect_EnemyHitEffectManager enemyHitEffect;
    public Collect_Jukebox jukebox;


    public float hitEffectTime = 5f;
    public GameObject specialEffectFriendExplosion;
    public float speed = 0.1f;
    private TaltanoLinkScript script;
	// Use this for initialization
	void Start ()
	{
        script = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();

	    hitEffectTime = collect_DifficultyManager.instance.currentDurationOfBlackOverlayEffect;

	    jukebox = Collect_Jukebox.instance;
	    // The hit effect switches to its 30 percent mode only when the difficulty's overlay size
	    // is exactly 30.
	    if (collect_DifficultyManager.instance.currentSizeOfBlackOverlayEffect == 30)
	    {
            enemyHitEffect.is30PercentHitEffect = true;
	    }
	    else
	    {
            enemyHitEffect.is30PercentHitEffect = false;
	    }
	}
	
	// Update is called once per frame
	void Update () {
        if (!script.IsOptionsPanelShown)
        {            
            // Multiplying by 60 makes speed a per-frame amount at 60 fps. For example, 0.1 moves
            // the object 6 units per second.
            transform.position += new Vector3(0, -speed * Time.deltaTime * 60f, 0);
            
        }

	    if (transform.position.y <= -6)
	    {
	        Destroy(gameObject);
	    }
        
        if (transform.position.y < GameObject.Find("SS").transform.position.y - 1.5f && this.gameObject.name.Contains("friend"))
        {
            // Returning here also skips the hitEffectTime refresh at the end of Update.
            if (!gameObject.GetComponent<SpriteRenderer>().enabled) return;

            // An explosion that is already active is left in place, so a second friend does not
            // move it while it plays.
            if (!specialEffectFriendExplosion.activeSelf)
            {

                specialEffectFriendExplosion.transform.position = new Vector2(this.transform.position.x, specialEffectFriendExplosion.transform.position.y);
                specialEffectFriendExplosion.SetActive(true);
            }
        }

	    // Re-read every frame, so a difficulty change affects objects that are already falling.
	    hitEffectTime = collect_DifficultyManager.instance.currentDurationOfBlackOverlayEffect;


	}
    
    void OnCollisionEnter2D(Collision2D col)
    {
        Debug.Log("hit collider");
        if (col.collider.gameObject.name == "SS")
        {
            // A solid collision with SS, as opposed to the trigger contacts below, goes to
            // CollisionDetected.
            GameObject.Find("ScriptContainer").GetComponent<MainCollectScript>().CollisionDetected(gameObject);            
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.name == "SS" && this.gameObject.name.Contains("alien"))
        {
            jukebox.PlaySFX(Collect_Jukebox.SFX.enemyHit);
            collect_ScoreManager.instance.DecreasePointsPlayerHit();
            DoEnemyHitEffect();
            // The overlay runs on the separate enemyHitEffect object, so destroying this one does
            // not stop it.
            Destroy(this.gameObject);
        }

        if (col.gameObject.name == "SS" && this.gameObject.name.Contains("friend"))
        {
            jukebox.PlaySFX(Collect_Jukebox.SFX.friendCollect);
            GameObject.Find("ScriptContainer").GetComponent<MainCollectScript>().FriendCollisionDetected(gameObject);                    
        }
    }

    void DoEnemyHitEffect()
    {
        enemyHitEffect.DoEnemyHitEffectForSeconds(hitEffectTime);
    }
}
