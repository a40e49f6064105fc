/*
 * Moves two email fields and a message up while either field has focus, hiding the logo, and back
 * down when focus leaves, after a 0.2 s delay each way. goingToTop records which way the last move
 * went, so Update starts a coroutine only when the focus state changes. OnClick passes both
 * entries to ProfileEditScript.ValidateMail on the object named "ScriptContainer.".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class mailTransition : MonoBehaviour
{
    public InputField mail1;
    public InputField mail2;

    private bool goingToTop;
    public GameObject Logo;
    public GameObject Message;

    private Vector3 mail1tr;
    private Vector3 mail2tr;
    private Vector3 messagetr;

    // Use this for initialization
    private void Awake()
    {
        // Starting local positions, kept for ResetPosition. The coroutines move world positions,
        // and ResetPosition restores the original layout, including the logo.
        mail1tr = mail1.transform.localPosition;
        mail2tr = mail2.transform.localPosition;
        messagetr = this.Message.transform.localPosition;
    }

    public void ResetPosition()
    {
        mail1.transform.localPosition = mail1tr;
        mail2.transform.localPosition = mail2tr;
        Message.transform.localPosition = messagetr;
        Logo.SetActive(true);
    }

    public void OnClick()
    {
        GameObject.Find("ScriptContainer.").GetComponent<ProfileEditScript>().ValidateMail(mail1.text, mail2.text);
    }

    private void Update()
    {
        if (mail1.isFocused || mail2.isFocused)
        {
            if (!goingToTop)
            {
                StartCoroutine(Up());
            }
        }
        else
        {
            if (goingToTop)
            {
                StartCoroutine(Down());
            }
        }
    }

    private IEnumerator Up()
    {
        goingToTop = true;
        StopCoroutine(Down());

        yield return new WaitForSeconds(0.2f);

        if (!goingToTop)
        {
            yield return null;
        }

        Logo.gameObject.SetActive(false);
        // Subtracting a negative offset raises each element by Screen.height / 2.8, about 686
        // units on a 1920-pixel-tall screen; Down lowers them by the same amount.
        mail1.transform.position -= new Vector3(0, -(Screen.height / 2.8f), 0);
        mail2.transform.position -= new Vector3(0, -Screen.height / 2.8f, 0);
        this.transform.Find("Message").position -= new Vector3(0, -Screen.height / 2.8f, 0);
        yield return null;
    }

    private IEnumerator Down()
    {
        goingToTop = false;
        StopCoroutine(Up());

        yield return new WaitForSeconds(0.2f);

        if (goingToTop)
        {
            yield return null;
        }

        Logo.gameObject.SetActive(true);
        mail1.transform.position += new Vector3(0, -Screen.height / 2.8f, 0);
        mail2.transform.position += new Vector3(0, -Screen.height / 2.8f, 0);
        this.transform.Find("Message").position += new Vector3(0, -Screen.height / 2.8f, 0);
        yield return null;
    }
}
