/*
 * Posts a user message with an image to Facebook. It enforces a character limit that leaves room
 * for a fixed hashtag suffix. Update keeps the tk2d message mesh within that limit and shows an
 * "n/limit" counter. On press, getMessageToPost reads the message and appends the suffix, and the
 * result goes to FacebookScript to start the post.
 */
using System;
using NativeToolKitPackage;
using UnityEngine;
using UnityEngine.UI;

public class button_facebookpost : buttonswap
{
	private tk2dTextMesh messagecounter;

	private tk2dTextMesh messageMesh;

	private checkinternet internet;

	public Image ImageToPost;

	private const string extraMessage = " #Taltano";

	/// <summary>
	/// 140 minus the nine-character suffix gives a limit of 131, so the posted text plus suffix
	/// stays within 140.
	/// </summary>
	private int characterLimit = 140 - " #Taltano".Length;

	/// <summary>
	/// Unity calls Reset in the editor, where it pushes the same limit onto the scene's InputField
	/// and refreshes its counter display.
	/// </summary>
	private void Reset()
	{
		this.characterLimit = 140 - " #Taltano".Length;
		InputField inputField = UnityEngine.Object.FindObjectOfType<InputField>();
		inputField.characterLimit = this.characterLimit;
		UnityEngine.Object.FindObjectOfType<textFieldCountVisual>().OnInputFieldValueChange();
	}

	private void Awake()
	{
		this._Awake();
		this.waitingoverlay = GameObject.Find("waitingoverlay");
		if (this.waitingoverlay)
		{
			this.waitingoverlay.SetActive(false);
		}
		if (GameObject.Find("facebookMessagePost"))
		{
			this.messageMesh = GameObject.Find("facebookMessagePost").GetComponent<tk2dTextMesh>();
		}
		GameObject gameObject = GameObject.Find("messagecounter");
		if (gameObject)
		{
			this.messagecounter = gameObject.GetComponent<tk2dTextMesh>();
		}
		this.internet = overallinterface.GetOver().GetComponent<checkinternet>();
		this.overall = overallinterface.GetOver().GetComponent<overallinterface>();
	}

	private void Update()
	{
		this._Update();
		if (this.messageMesh)
		{
			// Text over the limit is cut back to the first characterLimit characters each frame;
			// for example, 135 characters become 131.
			if (this.messageMesh.text.Length > this.characterLimit)
			{
				string text = this.messageMesh.text.Substring(0, this.characterLimit);
				settext.ForceText(this.messageMesh, text);
			}
			settext.ForceText(this.messagecounter, this.messageMesh.text.Length + "/" + this.characterLimit);
		}
	}

	private string getMessageToPost()
	{
		// The tk2d text mesh is tried first, then a UI Text on the same object; with neither, or
		// no object, the result is empty.
		GameObject gameObject = GameObject.Find("facebookMessagePost");
		if (gameObject == null)
		{
			Debug.Log("WARNING: no facebookMessagePost");
			return string.Empty;
		}
		tk2dTextMesh component = gameObject.GetComponent<tk2dTextMesh>();
		if (component)
		{
			return component.text + " #Taltano";
		}
		Text component2 = gameObject.GetComponent<Text>();
		if (component2)
		{
			return component2.text + " #Taltano";
		}
		return string.Empty;
	}

	public override void ButtonPressed()
	{
		base.ButtonPressed();
		// A press is ignored while the waiting overlay is showing, which stops a second post from
		// starting during one in progress.
		if (this.waitingoverlay && this.waitingoverlay.activeInHierarchy)
		{
			return;
		}
		if (this.internet.connected)
		{
			// Nothing is posted unless the image has both a sprite and a texture; the message is
			// stored in the shared FacebookScript data as well as passed to StartFacebookPost.
			if (this.ImageToPost.sprite && this.ImageToPost.sprite.texture)
			{
				FacebookScript facebookScript = UnityEngine.Object.FindObjectOfType<FacebookScript>();
				FacebookScript.data.textToPost = this.getMessageToPost();
				facebookScript.StartFacebookPost(this.getMessageToPost());
			}
			else
			{
				Debug.Log("WARNING: facebook image not found");
			}
		}
		else
		{
			NativeToolkit.ShowAlert(localization.GetTextWithKey("WARNINGTITLE_INTERNET", false) + "[FBPO_CONT]", localization.GetTextWithKey("WARNINGTEXT_INTERNET", false), new Action<bool>(this.DialogFinished), "Ok");
		}
	}

	private void DialogFinished(bool result)
	{
	}
}
