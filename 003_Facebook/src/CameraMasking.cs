// Sits on the hidden camera ("CameraHidden") and renders it into rt, the texture paintOn shows.
using UnityEngine;

public class CameraMasking : MonoBehaviour
{
	public RenderTexture rt;

	void Awake()
	{
		Camera cam = GetComponent<Camera>();
		if (cam == null)
		{
			return;
		}
		if (rt == null)
		{
			rt = new RenderTexture(Screen.width, Screen.height, 24);
		}
		cam.targetTexture = rt;
	}

	void OnDestroy()
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null && cam.targetTexture == rt)
		{
			cam.targetTexture = null;
		}
	}
}
