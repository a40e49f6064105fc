/*
 * Holds the boxing phase in a static Instance that other components poll every frame.
 * Boxing_Difficulty, Boxing_CreateContentWithImagesAndSound and Boxing_GameTimer advance it, and
 * Boxing_EndGame reacts when it reaches End.
 */
using UnityEngine;

public class Boxing_GameState : MonoBehaviour {
	
	public static Boxing_GameState Instance;
	
	public enum State {LoadingImagesAndSound = 0, SettingDifficultyOptions = 1, CreateContentWithImagesAndSound = 2, 
								TapToStart = 3, Start = 4, Playing = 5, End = 6,};
	
	public Boxing_GameState.State currentState;
	
	private void Awake()
	{
		// If more than one instance exists, the most recent Awake wins.
		Instance = this;
		
		Debug.Log (Application.persistentDataPath);
	}
	
	private void Start()
	{
		// Set in Start, so a state written by another component's Awake would be overwritten.
		currentState = Boxing_GameState.State.LoadingImagesAndSound;
	}
	
	public void SetCurrentStateToStart()
	{
		currentState = Boxing_GameState.State.Start;
	}
	
	public Boxing_GameState.State GetCurrentState()
	{
		return currentState;
	}
	
	public void SetCurrentState(Boxing_GameState.State newState)
	{
		currentState = newState;
		
	}
}
