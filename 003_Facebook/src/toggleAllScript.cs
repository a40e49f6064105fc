using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Invite-all toggle. Each press flips ischecked, which starts true, swaps the sprite, logs an
/// analytics event, and sets isSelected to the new state on every contactItemScript found on
/// objects tagged contactlistitem.
/// </summary>
public class toggleAllScript : MonoBehaviour {

public Image image;
public Sprite check;
public Sprite unCheck;

private bool ischecked = true;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	public void OnTogglePressed()
	{
		if(ischecked)
		{
			GlobalAnalytics.LogEvent("FriendList_InviteAllButton", "Un-Checked",0);
			image.sprite = unCheck;
			ischecked = !ischecked;

			Toggle(false);
		}
		else
		{
			GlobalAnalytics.LogEvent("FriendList_InviteAllButton", "Checked",0);
			image.sprite = check;
			ischecked = !ischecked;

			Toggle(true);
		}
	}

	private void Toggle(bool value)
	{
		// FindGameObjectsWithTag returns only active objects, so inactive contact items keep their
		// selection.
		GameObject[] Contactlist = GameObject.FindGameObjectsWithTag("contactlistitem");

		foreach(GameObject item in Contactlist)
		{
			item.GetComponent<contactItemScript>().isSelected = value;
		}
	}
}
