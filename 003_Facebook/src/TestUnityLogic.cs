/*
 * Starts nine ChronoTimer coroutines with different wait intervals, each counting testLength
 * seconds of measured time and logging its interval and the level time when it ends, so the finish
 * times can be compared. Timer and DeltaTimer are other ways of counting down that nothing here
 * starts. Pressing A calls LoadManyTextures, which passes every entry of longList to
 * loadcorrespondingimage.LoadAndSetTexture.
 */
using UnityEngine;
using System.Collections;

public class testUnityLogic : MonoBehaviour
{
	float testLength = 3;

	// Use this for initialization
	void Start()
	{
		StartCoroutine(ChronoTimer(1.135f));
		StartCoroutine(ChronoTimer(0.00001f));
		StartCoroutine(ChronoTimer(0.01f));
		StartCoroutine(ChronoTimer(0.1f));
		StartCoroutine(ChronoTimer(0.002f));
		StartCoroutine(ChronoTimer(0.00235f));
		StartCoroutine(ChronoTimer(0.035f));
		StartCoroutine(ChronoTimer(0.135f));
		StartCoroutine(ChronoTimer(1.0f));
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.A))
		{
			LoadManyTextures();
		}
	}

	IEnumerator Timer(float sleeper)
	{
		float howLong = testLength;
		
		while (howLong > 0)
		{
			// Counts down by the requested interval rather than by the time that actually passed.
			howLong -= sleeper;
			yield return new WaitForSeconds(sleeper);
		}
		
		Debug.Log("Finnished at "+Time.timeSinceLevelLoad+": "+sleeper);
	}

	IEnumerator ChronoTimer(float sleeper)
	{
		float howLong = testLength;
		
		System.Diagnostics.Stopwatch deltaTimer = new System.Diagnostics.Stopwatch();
		deltaTimer.Start();
		
		while (howLong > 0)
		{
			// Subtracts the Stopwatch time since the previous pass, in seconds, and then restarts
			// the watch. With a tiny interval such as 0.00001, WaitForSeconds still lasts at least
			// a frame, so real frame time drives the count.
			howLong -= (float)(deltaTimer.Elapsed.TotalMilliseconds / 1000f);
			deltaTimer.Reset();
			deltaTimer.Start();
			yield return new WaitForSeconds(sleeper);
		}
		
		Debug.Log("Finnished at "+Time.timeSinceLevelLoad+": "+sleeper);
	}

	IEnumerator DeltaTimer(float sleeper)
	{
		float howLong = testLength;
		
		while (howLong > 0)
		{
			// Counts down by the last frame's delta plus the requested interval on each pass.
			howLong -= (Time.deltaTime + sleeper);
			yield return new WaitForSeconds(sleeper);
		}
		
		Debug.Log("Finnished at "+Time.timeSinceLevelLoad+": "+sleeper);
	}
	
	string[] longList = new string[]{
		""
	};
		
	void LoadManyTextures()
	{
		foreach (string url in longList)
		{
			loadcorrespondingimage.LoadAndSetTexture(this.gameObject, url, true);
		}
	}
}
