/*
 * Renders a canvas through its camera into an off-screen texture and draws that image full-screen
 * with immediate-mode GUI. Start gives the camera a render texture, borrowed from another instance
 * when reciecleTexture is set. Update grabs the texture's pixels into textureResult each frame,
 * and OnGUI paints them.
 */
using UnityEngine;

[RequireComponent (typeof (Canvas))]
public class DrawCanvasOnGui : MonoBehaviour {
	private Canvas canvas;
	public Camera cam;
	private RenderTexture renderTexture;
	private Texture2D textureResult;
	public DrawCanvasOnGui reciecleTexture;
	
	private int w = 640;
	private int h = 1136;
		
	void Awake() {
		// The defaults are replaced by the real screen size, so a new render texture matches the
		// screen.
		w = Screen.width;
		h = Screen.height;
		canvas = GetComponent<Canvas>();
	}
    
    void Start () {
		canvas.worldCamera = cam;
		if( reciecleTexture)
		{
			renderTexture = reciecleTexture.renderTexture;
		}else
		{
			if(renderTexture)
			{
				renderTexture.Release();
			}
			renderTexture = new RenderTexture(w, h, 24);
		}
		cam.targetTexture = renderTexture;
		cam.Render();
	}
	
	void Update () {
		RenderTexture.active = renderTexture;
		textureResult = ScreenCapture.Capture(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
		RenderTexture.active = null;
	}
	
	void OnGUI () {
		if(textureResult == null) return;
	
		GUI.skin.box.normal.background = textureResult;
		GUI.skin.box.border = new RectOffset(0, 0, 0, 0);
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), GUIContent.none);	
		GUI.Box(new Rect(0, 0, 1, 1), GUIContent.none);	
	}
}
