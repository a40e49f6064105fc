/*
 * Runs the screen shown before the start page and chooses between an automatic brand login and a
 * location check before moving on. When brand data skips location, or the location path finds
 * brand credentials but no token, Update keeps retrying the login with the stored brand
 * credentials. Once a token exists it opens the disclaimer or the game list a single time.
 * Otherwise a small state machine waits for an external flag, starts the location service through
 * a coroutine and, two seconds later, picks the next scene in ShowQuitObjects.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System;
using Object = UnityEngine.Object;
using BestHTTP;
using Random = UnityEngine.Random;
using safestore;

public class startpagescroller : MonoBehaviour{
	Camera m_ViewCamera;
	GameObject arrivaltext;
	GameObject whilelocating;
	GameObject whilelogin;
	GameObject needinternet_overlay;
	float minimumwait;
	int count;
	bool loginsequence;
	checkinternet internet;
	/// <summary>
	/// Counts login attempts that failed to start and is capped at 90; at 90 the screen switches
	/// from the login text to the connection result.
	/// </summary>
	int firstran;
	bool ShowQuitObjectsDone = false;
	bool AutoLoginDone = false;
	/// <summary>
	/// Set when a token already existed at Awake; ShowQuitObjects then opens no scene for that
	/// token.
	/// </summary>
	bool loginmustnothappen = false;
    float logintimer;
	float androidtimeout;
	bool initialinitting;
	GpsWaitingState waituntilgpsteststate = GpsWaitingState.init;

	// Use this for initialization
	// SCREEN BEFORE START
	void Awake(){
		AutoLoginDone = false;
		ShowQuitObjectsDone = false;
		arrivaltext = Helper.FindInChildren(GameObject.Find("RootCanvas"),"arrivaltext"); 
		whilelocating = Helper.FindInChildren(GameObject.Find("RootCanvas"),"whilelocating"); 
		whilelogin = Helper.FindInChildren(GameObject.Find("RootCanvas"),"whilelogin"); 
		needinternet_overlay = Helper.FindInChildren(GameObject.Find("RootCanvas"),"needinternet_overlay"); 
		whilelocating.SetActive(false);
		needinternet_overlay.SetActive(false);
		whilelogin.SetActive(false);

		if (GlobalAnalytics.GAV3 == null) {
			GlobalAnalytics.StartSession ();
		}

		Debug.Log("DEVTRACE_UNITY STARTSCENE AWAKE  time : " + (DateTime.Now - StaticHelper.LogTimer).TotalMilliseconds.ToString());

		GameObject over = overallinterface.GetOver();
		internet= over.GetComponent<checkinternet>();

		bufferme.DeleteKey("gameoverdisplay");
		waituntilgpsteststate = GpsWaitingState.init;
		bufferme.DeleteKey("bluetoothscreenuid");
		if(bufferme.HasKey("login_token")){
			loginmustnothappen = true;
		}
		if(BrandData.NoLocation){
			loginsequence = true;
			whilelogin.SetActive(true);
			arrivaltext.SetActive(false);
		}
	}

	private enum GpsWaitingState
	{
		init = -1,
		dotsCountdown = 0,
		waitLocationCheck = 1,
		activated = 2
	}

	int timeoutinsecondsforGPS = 3;

    void Update()   // UPDATE 
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Application.Quit();
            }
        }

		if(minimumwait>0){
			minimumwait -= Time.deltaTime;
		}

		if(loginsequence){
			
			if(bufferme.HasKey("login_token")){
				// The token check repeats every frame, so AutoLoginDone makes the scene change
				// happen once.
				if(!AutoLoginDone){
					AutoLoginDone = true;
					globalescenefader.dontfadein_special = false;
					bufferme.SetInt("newfrontend_skipstartscreen",1);
					if(BrandData.disclaimer && !bufferme.HasKey("disclaimer")){
						overallinterface.instance.OpenScene("startappdisclaimer");	
					}else{
						overallinterface over = overallinterface.GetOver().GetComponent<overallinterface>();
						over.OpenScene("GameList");
					}
				}
			}

			else{
				
				if (firstran == 90){		// The first few seconds we don't display the overlay assuiming that we are connected
					if(internet.connected){
						needinternet_overlay.SetActive(false);
						whilelogin.SetActive(true);
						arrivaltext.SetActive(false);
						whilelocating.SetActive(false);
					}else{
						needinternet_overlay.SetActive(true);
						whilelogin.SetActive(false);
						arrivaltext.SetActive(false);
						whilelocating.SetActive(false);
					}
				}
				
				if(!login_sequence.loginsequencerunning){
					if(Time.time > logintimer){
						
						bufferme.SetString("newinterface_login",BrandData.login);
						bufferme.SetString("newinterface_password",bufferme.Decrypt(BrandData.password));
						login_sequence.logginginfromfirstscreen = true;
						
						// A started attempt blocks retries for 2 seconds and resets the failure
						// count. A refused one is retried on the next frame, so 90 refusals in a
						// row take about 90 frames.
						bool res = login_sequence.TryLogin(false,false);

						if(!res){
							firstran++;
						}else{
							logintimer = Time.time + 2;
							firstran = 0;
						}
						
						if(firstran > 90){
							firstran = 90;
						}
					}
				}
			}
		}else{			// We have no login and we have no autologin.
			CheckLocalisationStatus();
		}
	}


    private void CheckLocalisationStatus()
    {
        // init waits for the button_infoscreenlocate key and deletes it so it is used once;
        // dotsCountdown starts the check within a single frame; waitLocationCheck does nothing
        // until the coroutine moves the state to activated.
        if (waituntilgpsteststate == GpsWaitingState.init)
        {
            if (bufferme.HasKey("button_infoscreenlocate"))
            {

                waituntilgpsteststate = GpsWaitingState.dotsCountdown;
                bufferme.DeleteKey("button_infoscreenlocate");
            }
        }
        else if (waituntilgpsteststate == GpsWaitingState.dotsCountdown)
        {
            StartCoroutine(WaitLocationCheck());
            waituntilgpsteststate = GpsWaitingState.waitLocationCheck;
            ShowWaitObjects();
        }

        else if (waituntilgpsteststate == GpsWaitingState.activated)
        {
            ShowQuitObjects();
        }
    }
		
   
    private void ShowWaitObjects()
    {
        whilelocating.SetActive(true);
        arrivaltext.SetActive(false);
    }
      
	void ShowQuitObjects(){

		// The state stays at activated, so this method is called every frame; the flag makes the
		// scene choice happen once.
		if (ShowQuitObjectsDone) { return; }
		ShowQuitObjectsDone = true;

		Debug.Log("BrandData.login:"+BrandData.login);
		if(BrandData.login != string.Empty){

			// With brand credentials, a token opens the next scene unless one existed at Awake,
			// and a missing token hands control to the login loop in Update.
			if(bufferme.HasKey("login_token")){

				if (!loginmustnothappen) {
					bufferme.SetInt ("newfrontend_skipstartscreen", 1);
					if(BrandData.disclaimer && !bufferme.HasKey("disclaimer")){
						overallinterface.instance.OpenScene("startappdisclaimer");	
					}else{
						overallinterface.instance.OpenScene("startscreen");	
					}
					
				}
				
			}else{
				loginsequence = true;
				whilelogin.SetActive(true);
				arrivaltext.SetActive(false);
			}

		}else{

			bufferme.SetInt("newfrontend_skipstartscreen",1);
			bufferme.Save();		
			
			if(BrandData.disclaimer && !bufferme.HasKey("disclaimer")){
				overallinterface.instance.OpenScene("startappdisclaimer");	
			}else{
				overallinterface.instance.OpenScene("startscreen");	
			}
		}
	}   

	IEnumerator WaitLocationCheck()
	{
	
        overallinterface.DisplayPopup("Input.location.Start startpagescroller", string.Empty);

		initialinitting = true;
		bufferme.SetInt("location_activated",1);

		Input.location.Start(3, 3);  // Desired accuracy and update distance, in meters

		// With timeoutinsecondsforGPS at 3 this waits 2 seconds, then moves on whether or not the
		// location service has started.
		yield return new WaitForSeconds(timeoutinsecondsforGPS -1);


		waituntilgpsteststate = GpsWaitingState.activated;
	}
}
