/*
 * Fills the address field with a default URL. Each Open click adds a new UniWebView to the
 * "WebView" object, creating that object if it does not exist. The click also hooks up the load
 * and insets callbacks, turns on the toolbar, marks the default site as trusted for permission
 * requests, and loads the typed address.
 */
using UnityEngine;
using UnityEngine.UI;

public class UseWithCodeSceneManager : MonoBehaviour {
	public InputField urlInput;
	private void Start() {
		urlInput.text = "http://webapp.example";
	}

	public void OpenButtonClicked() {
		// set webview component
		GameObject parentObject = GameObject.Find ("WebView");
		if (parentObject == null) {
			parentObject = new GameObject ("WebView");
		}
		UniWebView newWebView = parentObject.AddComponent<UniWebView>();
		// event function
		newWebView.OnLoadComplete += OnLoadComplete;
		newWebView.InsetsForScreenOreitation += InsetsForScreenOreitation;
		//show toolbar
	        newWebView.toolBarShow = true;
		//set users permission to access camera
		newWebView.AddPermissionRequestTrustSite ("http://webapp.example");
		//url to load
		newWebView.url = urlInput.text;
		// loadUrl
		newWebView.Load ();
	}

	// webview browsering complete
	private void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		// The view is shown only after a successful load. A failure is only logged.
		if (success) {
			webView.Show();
		} else {
			Debug.Log("Something wrong in webview loading: " + errorMessage);
		}
	}

	//webview size
	private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation) {
		// Both orientations use the same 5-point margin on every side.
		if (orientation == UniWebViewOrientation.Portrait) {
			return new UniWebViewEdgeInsets(5, 5, 5, 5);
		} else {
			return new UniWebViewEdgeInsets(5, 5, 5, 5);
		}
	}
}
