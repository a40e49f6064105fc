/*
 * Keeps one bottom bar of four editor tabs alive across scene loads and highlights the tab for the
 * current editor scene. The first copy renames itself so later copies find it by name and destroy
 * themselves. Highlighting runs as a delayed coroutine, started on Awake and again after every
 * mouse release, and Update shifts the bar down one unit on challenge and gps scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class editor_bottombar : MonoBehaviour {

	GameObject route_button;
	GameObject story_button;
	GameObject design_button;
	GameObject info_button;

	void Awake()
	{
		// Only the first instance passes; its own name changes after this lookup, so it does not
		// find itself.
		if(GameObject.Find ("permanent_editor_bottombar") == null)
		{
			PIHelper.DontDestroyOnLoad (gameObject);
			gameObject.name = "permanent_editor_bottombar";

			route_button = Helper.FindInChildren (gameObject, "route_button");
			story_button = Helper.FindInChildren (gameObject, "story_button");
			design_button = Helper.FindInChildren (gameObject, "design_button");
			info_button = Helper.FindInChildren (gameObject, "info_button");

            StartCoroutine("SetSelectedEditorScreen");
		} else {
			Destroy(gameObject);
		}
	}

    IEnumerator SetSelectedEditorScreen()
    {
        yield return new WaitForSeconds(0.2f);
        // Set the 'current' editor screen to black
        int buttonnr = -1;
        // Maps the scene name to a tab index; any other scene keeps -1, which leaves all four tabs
        // white.
        if (overallinterface.loadedLevelname() == "editor_route") { buttonnr = 0; }
        if (overallinterface.loadedLevelname() == "editor_story") { buttonnr = 1; }
        if (overallinterface.loadedLevelname() == "editor_design") { buttonnr = 2; }
        if (overallinterface.loadedLevelname() == "editor_info") { buttonnr = 3; }

        tk2dSprite sprite = Helper.FindInChildren(route_button, "icon").GetComponent<tk2dSprite>();
        TextMesh tm = Helper.FindInChildren(route_button, "text").GetComponent<TextMesh>();
        // The selected tab's icon and label turn black and the others white; the same pattern
        // repeats for each tab.
        if (buttonnr == 0) { sprite.color = Color.black; tm.color = Color.black; }
        else { sprite.color = Color.white; tm.color = Color.white; }

        sprite = Helper.FindInChildren(story_button, "icon").GetComponent<tk2dSprite>();
        tm = Helper.FindInChildren(story_button, "text").GetComponent<TextMesh>();
        if (buttonnr == 1) { sprite.color = Color.black; tm.color = Color.black; }
        else { sprite.color = Color.white; tm.color = Color.white; }

        sprite = Helper.FindInChildren(design_button, "icon").GetComponent<tk2dSprite>();
        tm = Helper.FindInChildren(design_button, "text").GetComponent<TextMesh>();
        if (buttonnr == 2) { sprite.color = Color.black; tm.color = Color.black; }
        else { sprite.color = Color.white; tm.color = Color.white; }

        sprite = Helper.FindInChildren(info_button, "icon").GetComponent<tk2dSprite>();
        tm = Helper.FindInChildren(info_button, "text").GetComponent<TextMesh>();
        if (buttonnr == 3) { sprite.color = Color.black; tm.color = Color.black; }
        else { sprite.color = Color.white; tm.color = Color.white; }
    }
	
	// Update is called once per frame
	void Update () {
		Vector3 vec = this.gameObject.transform.localPosition;
		// Recomputed every frame from the scene name, overwriting any other y the bar had.
		if(overallinterface.loadedLevelname().Contains("challenge") || overallinterface.loadedLevelname().Contains("gps") ) {
			vec.y = -1;
		} else {
			vec.y = 0;
		}

		if (Input.GetMouseButtonUp (0)) {
			// Restarted on every left-button release, so the highlight catches up after each tap.
			StartCoroutine("SetSelectedEditorScreen");
		}
		
		this.gameObject.transform.localPosition = vec;
	}
}
