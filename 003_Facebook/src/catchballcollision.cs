/*
 * Moves a thrown ball by its velocity in delta, with gravity, ground bounces and horizontal
 * damping, and detects hits on the sibling "enemy". A hit is either a close pass, meaning the ball
 * came within 0.30 and then left that range, or an overlap of the two bounding boxes in x and z.
 * Hits play a sound once per scene load and may flag the ball to return. The flags and the closest
 * distance are static, so every instance shares them.
 */
using UnityEngine;
using System.Collections;

public class catchballcollision : MonoBehaviour {

	public static bool caniplay = true;
	GameObject ground;
	GameObject enemy;
	Collider colenemy;
	Collider colball;
	private AudioSource audioSourceWin;
	AudioClip ButtonDown;
	public static float distancewassmallervalue=1000;
	public static bool distancewassmaller;

	public Vector3 delta = Vector3.zero;
	public float jumpme=0.22f;

	IEnumerator LoadSounds()
	{
		// With no file name, the clip and audio source stay null; CollisionHit checks the clip
		// first.
		if (overallinterface.GetAudioFileName("ButtonDown",null)!=string.Empty) {

			WWW localwww=new WWW("file://"+overallinterface.GetAudioFileName("ButtonDown",null).Replace(" ","%20"));
			yield return localwww;
			ButtonDown = localwww.GetAudioClip(false);
			audioSourceWin = gameObject.AddComponent<AudioSource>();
		}
	}

	void Awake()
	{
		caniplay=true;
		ground=Helper.FindInChildren(gameObject.transform.parent.gameObject,"ground");
		enemy=Helper.FindInChildren(gameObject.transform.parent.gameObject,"enemy");
		colenemy=enemy.GetComponent<Collider>();
		colball=gameObject.GetComponent<Collider>();
		StartCoroutine("LoadSounds");
	}
	// Update is called once per frame
	void Update () {
		bool alreadyhit=false;
		// A zero velocity means the ball has not been thrown, so no motion or hit test runs.
		if(delta.x!=0||delta.y!=0||delta.z!=0)
		{
			Vector3 newpos=gameObject.transform.position;
			Vector3 enemypos=enemy.transform.position;
			int k;
			// Ten substeps of delta*dt*4 each move the ball 40*delta*dt per frame, and each
			// substep is tested so a fast ball cannot skip the 0.30 zone.
			for(k=0;k<10;k++)
			{
				newpos+=delta*Time.deltaTime*4;
				if(!alreadyhit)
				{
					float distancebetweenus=Vector3.Distance(newpos,enemypos);
					if(distancebetweenus<0.30f)
					{
						distancewassmaller=true;
						if(distancebetweenus<distancewassmallervalue)
						{
							distancewassmallervalue=distancebetweenus;
						}
					}
					else
					{
						// Leaving the zone after being inside it counts as the hit, and alreadyhit
						// limits this to one per frame.
						if(distancewassmaller)
						{
							alreadyhit=true;
							CollisionHit();
							catchenemy firedone=enemy.GetComponent<catchenemy>();
							if(catchmainscript.gametype==catchmainscript.CatchGameType.autoheal)
							{
								firedone.PersoTrigger(0.8f);
							}
							if(catchmainscript.gametype==catchmainscript.CatchGameType.threeballs)
							{

								// In threeballs mode a pass closer than 0.06 triggers with 2.5
								// instead of 1.
								if(distancewassmallervalue<0.06f)
								{
									firedone.PersoTrigger(2.5f);
								}
								else
								{
									firedone.PersoTrigger(1f);
								}
							}
						}
					}
				}
			}
			// Gravity removes 1.4*dt from the vertical speed each frame.
			delta.y-=0.028f*Time.deltaTime*50;
			if(newpos.y<ground.transform.position.y+0.25f)
			{
				// Each bounce is weaker, since jumpme decays 0.22, 0.176, 0.1408 and so on.
				delta.y=jumpme;
				jumpme*=0.8f;

			}
			delta.x=delta.x*0.97f;
			delta.z=delta.z*0.97f;
			gameObject.transform.position=newpos;
			Bounds coup0=colenemy.bounds;
			Bounds coup1=colball.bounds;
			
			// Height is ignored: any gap on x or z means no overlap, and overlap calls
			// CollisionHit on every frame it lasts.
			if(coup0.max.x<coup1.min.x)
			{
				return;
			}
			if(coup0.max.z<coup1.min.z)
			{
				return;
			}
			
			if(coup0.min.x>coup1.max.x)
			{
				return;
			}
			if(coup0.min.z>coup1.max.z)
			{
				return;
			}
			CollisionHit();
		}
	}

	void CollisionHit()
	{
		// caniplay makes the sound play only on the first hit after Awake.
		if(caniplay)
		{
			caniplay=false;
			if(ButtonDown!=null)
			{
				audioSourceWin.clip=ButtonDown;
				audioSourceWin.Play();
			}
		}
		if(catchenemy.firetype==1)
		{
			catchmainscript.ballneedsback=true;
		}
		
	}

	void OnCollisionEnter(Collision col)
	{
		CollisionHit();
	}
}
