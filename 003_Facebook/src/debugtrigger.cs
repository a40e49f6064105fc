/*
 * Hidden shortcuts wired to UI events. The object is removed at start when it is named
 * "cheatdebug" and STATDEBUG is off. Five AddCheater calls force a logout to the login scene, five
 * OnClick calls toggle obj, and holding a button for more than 10 s deletes all PlayerPrefs. The
 * UniWebView handlers show a loaded page and return fixed insets.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class debugtrigger : MonoBehaviour {


	// Use this for initialization
	void Start ()
	{
		if(this.gameObject.name=="cheatdebug" && overallinterface.STATDEBUG==false)
		{
			GameObject.Destroy(this.gameObject);
		}
	}
	/// <summary>
	/// counter is static, so calls from every instance count toward the five.
	/// </summary>
	static int counter;
	public void AddCheater()
	{
		counter++;
		if(counter==5)
		{
			counter=0;
			StaticHelper.BrandLogoutForced=true;
			SceneManager.LoadScene("login");
		}
	}
	public void SeverConnector()
	{
		SceneManager.LoadScene("servercheat");
	}
	int count;
	public GameObject obj;
	System.DateTime time;
	void Update()
	{
		// OnClick only counts; the toggle happens on the next Update.
		if(count==5)
		{
			obj.SetActive(!obj.activeInHierarchy);
			count=0;
		}
	}
	public void OnClick()
	{
		count++;
	}
	public void OnButtonDown()
	{
		time=System.DateTime.Now;

	}
	public void OnButtonUp()
	{
		// Without an earlier OnButtonDown, time holds default(DateTime), so this check passes.
		if(time.AddSeconds(10)<System.DateTime.Now)
		{
			PlayerPrefs.DeleteAll();
		}


	}
	public void OnCheatWebView()
	{
		SceneManager.LoadScene("2.UseWithCode");
	}

	void OnLoadComplete(UniWebView webView, bool success,string errorMessage) {
		if (success) {
			webView.Show(false,UniWebViewTransitionEdge.None,0.4f,null); 		
		} else {
			Debug.Log("Something wrong in webview loading: " + errorMessage);
		}
	}

	UniWebViewEdgeInsets InsetsForScreenOreitation (UniWebView webView,UniWebViewOrientation orientation) {

		if (orientation == UniWebViewOrientation.Portrait) {
			return new UniWebViewEdgeInsets(5, 5, 5, 5);
		} else {
			return new UniWebViewEdgeInsets(5, 5, 5, 5);
		}
	}

}
