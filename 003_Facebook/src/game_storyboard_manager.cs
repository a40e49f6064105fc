/*
 * Animates two panels that slide apart while the user holds a press and close again afterwards,
 * and forwards a back action to overallinterface.
 */
using UnityEngine;
using UnityEngine.UI;

public class game_storyboard_manager : MonoBehaviour {

	overallinterface overall;
	RectTransform panel_top;
	RectTransform panel_bottom;
	float panel_top_orig_y;
	float panel_bottom_orig_y;
	float pushValue;
	bool clickingOnMe;

	void Awake() {
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
	}

	void Start() {
		// The panel animation is enabled only when "panel_top" exists, and "panel_bottom" must
		// then exist too.
		GameObject go = GameObject.Find("panel_top");
		if (go != null) {
			panel_top = go.GetComponent<RectTransform>();
			panel_bottom = GameObject.Find("panel_bottom").GetComponent<RectTransform>();
			panel_top_orig_y = panel_top.position.y;
			panel_bottom_orig_y = panel_bottom.position.y;
		}
	}

	void Update () {
		if (panel_top != null) {
			// The push decays by 200 units per second, with an extra 2% cut per frame above 230,
			// and is clamped to 0–430. Holding adds 1000 per second after the panels are placed,
			// so the push grows by a net 800 per second while held.
			pushValue = pushValue - (Time.deltaTime * 200);
			if (pushValue > 230) {
				pushValue *= 0.98f;
			}
			pushValue = Mathf.Max(pushValue, 0f);
			pushValue = Mathf.Min(pushValue, 430f);

			Vector3 pos = panel_top.position;
			// The top panel moves up and the bottom panel moves down by the same amount from their
			// start positions.
			pos.y = panel_top_orig_y + pushValue;
			panel_top.position = pos;

			pos = panel_bottom.position;
			pos.y = panel_bottom_orig_y - pushValue;
			panel_bottom.position = pos;
			if (clickingOnMe) { 
				pushValue = pushValue + Time.deltaTime * 1000;
			}
		}
	}

	public void OpenLastScene() {
		overall.OpenLastScene();
	}

	public void GotoNextScene() {
	}

	public void OnMouseClickBegin() {
		clickingOnMe = true;
	}

	public void OnMouseClickEnd() {
		clickingOnMe = false;
	}

}
