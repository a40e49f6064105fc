/*
 * Jumps to a configured scene on tap. SkipToGameList forces GameList, a jump from startscreen to a
 * game list logs SkipRegistration, location services stop, the current scene can be saved as the
 * jump-back target, and nothing opens when the target is already loaded.
 */
using UnityEngine;

public class button_jumpgamelist : MonoBehaviour {
public string scenetojump;
public bool saveFacebook_SceneToJumpBackTo;
private overallinterface overall;
public bool SkipToGameList;//SPecifically for login screens
void Awake(){
	overall=overallinterface.GetOver().GetComponent<overallinterface>();
}
public void ButtonPressed(){
		if(SkipToGameList){
			// Overwrites the field itself, so the override persists for later taps.
			scenetojump="GameList";
		}
        if (overallinterface.loadedLevelname() == "startscreen") {
            if (scenetojump == "GameListTestRobin" || scenetojump == "GameList") {
                GlobalAnalytics.LogEvent("SkipRegistration");
            }
        }
	   if(UnityEngine.Input.location.status == LocationServiceStatus.Running || UnityEngine.Input.location.status == LocationServiceStatus.Initializing) {
		   UnityEngine.Input.location.Stop();
	   }

		if(saveFacebook_SceneToJumpBackTo){
			FacebookScript.data.SceneToJumpBackTo=overallinterface.loadedLevelname();
		}
		if(scenetojump!=overallinterface.loadedLevelname()){
			overall.OpenNextScene(scenetojump);
		}
	}

}
