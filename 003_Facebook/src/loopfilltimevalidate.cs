using UnityEngine;

public class loopfilltimevalidate : MonoBehaviour {
	
	// Use this for initialization
	void Awake()
	{
		Update();
	}
	
	// Use this for initialization
	void Start()
	{
		Update();
	}
	
	// Update is called once per frame
	void Update()
	{
		timer_display.ChallengeTimerDisplayLimit = Time.time + 6;
	}
}
