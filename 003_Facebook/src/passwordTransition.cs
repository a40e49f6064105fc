/*
 * Moves three password fields and a message up the screen while any of the fields has focus,
 * hiding the logo, and moves them back when focus leaves. Update checks focus each frame and
 * starts the Up or Down coroutine, and the goingToTop flag keeps each one from starting again
 * every frame. Awake stores the starting local positions so that ResetPosition can restore the
 * layout. OnClick passes the three field texts to ProfileEditScript.ClosePasswordChange on the
 * object named "ScriptContainer.".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class passwordTransition : MonoBehaviour
{

    public InputField pwd1;
    public InputField pwd2;
    public InputField oldpwd;
    public GameObject Logo;
    public GameObject Message;


    /// <summary>
    /// Up sets this and Down clears it, so Update starts each coroutine once per change of focus
    /// instead of every frame.
    /// </summary>
    private bool goingToTop = false;

    private Vector3 pwd1tr;
    private Vector3 pwd2tr;
    private Vector3 oldpwdtr;
    private Vector3 messagetr;



    public void OnClick()
    {
        GameObject.Find("ScriptContainer.").GetComponent<ProfileEditScript>().ClosePasswordChange(pwd1.text, pwd2.text, oldpwd.text);
    }

    void Awake()
    {

        pwd1tr = pwd1.transform.localPosition;
        pwd2tr = pwd2.transform.localPosition;
        oldpwdtr = oldpwd.transform.localPosition;
        messagetr = Message.transform.localPosition;
    }

    /// <summary>
    /// Puts back the local positions captured in Awake, which undoes any shift Up made without a
    /// matching Down.
    /// </summary>
    public void ResetPosition()
    {
        pwd1.transform.localPosition = pwd1tr;
        pwd2.transform.localPosition = pwd2tr;
        oldpwd.transform.localPosition = oldpwdtr;
        Message.transform.localPosition = messagetr;
        Logo.SetActive(true);
    }

    void Update()
    {
        if (pwd1.isFocused || pwd2.isFocused || oldpwd.isFocused)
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

    IEnumerator Up()
    {

        goingToTop = true;
        StopCoroutine(Down());


        // After 0.2 s the logo is hidden and each element's world position moves up by
        // Screen.height / 2.8, because subtracting a negative offset adds it. On a screen 1120
        // pixels high that is 400 units.
        yield return new WaitForSeconds(0.2f);

        //hide header

        Logo.gameObject.SetActive(false);
        //move fields to top of screen
        pwd1.transform.position -= new Vector3(0, -Screen.height / 2.8f, 0);
        pwd2.transform.position -= new Vector3(0, -Screen.height / 2.8f, 0);
        oldpwd.transform.position -= new Vector3(0, -Screen.height / 2.8f, 0);
            transform.Find("Message").position -= new Vector3(0, -Screen.height / 2.8f, 0);


        yield return null;

    }



    IEnumerator Down()
    {

        goingToTop = false;
        StopCoroutine(Up());
        //wait a little bit and then decide if we are changing screen size
        yield return new WaitForSeconds(0.2f);

        if (goingToTop)
        {
            yield return null;
        }

        //show header 
        Logo.gameObject.SetActive(true);
        //move input back down

        pwd1.transform.position += new Vector3(0, -Screen.height / 2.8f, 0);
        // Adding the negative offset moves each element down by the amount Up raised it, as long
        // as Screen.height has not changed in between.
        pwd2.transform.position += new Vector3(0, -Screen.height / 2.8f, 0);
        oldpwd.transform.position += new Vector3(0, -Screen.height / 2.8f, 0);
        transform.Find("Message").position += new Vector3(0, -Screen.height / 2.8f, 0);


        yield return null;
    }



}
