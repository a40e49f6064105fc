/*
 * Mirrors button_backtoglobalmap's tap: stops location services, then, with
 * overallinterface.myself active for the duration, opens game_treasuremenu for a stored
 * treasure_hunt key, and otherwise returns toward the intro or the map scenes depending on
 * NoChallengeMap.
 */
using UnityEngine;

public class button_backwhennolocation : MonoBehaviour {

	public void ButtonPressed () {
		
		// This value is replaced below by the component on overallinterface.myself, which is the
		// one the navigation uses.
		overallinterface overall=overallinterface.Get_overall();
		bool originalstate=true;
	    if(UnityEngine.Input.location.status == LocationServiceStatus.Running || UnityEngine.Input.location.status == LocationServiceStatus.Initializing) {
		    UnityEngine.Input.location.Stop();
	    }
		GameObject overallinterfaceObject=overallinterface.myself;
		if(overallinterfaceObject==null){
			return;
		}
		
		
		originalstate=overallinterfaceObject.activeInHierarchy;
		if(!originalstate){
			overallinterfaceObject.SetActive(true);
		}
		overall=overallinterfaceObject.GetComponent<overallinterface>();
		overall.LogSceneStack();
		if(bufferme.HasKey("treasure_hunt")){
			overallinterface overallInterface=overallinterface.GetOver().GetComponent<overallinterface>();
			overallInterface.LogSceneStack();
			overall.OpenScene("game_treasuremenu");
		}else{
			if(overallinterface.NoChallengeMap){
				overallinterface.continue_skip_intro=false;
				overall.OpenLastScenesUntil("game_intro");//no challengemap, to go back to story we don't care, story is used only when called back by challenge map
			}else{
				overall.OpenLastScenesUntil("game_gps_globalmap","game_challengemap","game_intro");	
			}	
	
		}
		// Switches the interface off again only if it was inactive on entry.
		if(!originalstate){
			overallinterfaceObject.SetActive(false);
			
		}
	}
}
