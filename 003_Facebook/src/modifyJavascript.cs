using UnityEngine;

public class modifyJavascript : MonoBehaviour {
	public int value;
	UniWebView htmlManager;
	// Use this for initialization
	void Start () {
		htmlManager = GetComponent<UniWebView> ();
		htmlManager.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
	}

	// Update is called once per frame
	void Update () {
		string MyFunction = "MyFunc("+ value++ +")";
		htmlManager.EvaluatingJavaScript (MyFunction);
	}

	void OnEvalJavaScriptFinished(UniWebView view, string message) {
		Debug.Log (message.ToString ());
	}
}
