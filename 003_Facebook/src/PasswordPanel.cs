/*
 * Asks for the current brand's password and compares the typed text with the "Password" config
 * value looked up for BrandData.BrandPreciseName. A mismatch only hides the panel. A match sets
 * BrandLogoutForced and loads the "login" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class PasswordPanel : MonoBehaviour
{

    public InputField inputfieeld;
    public Text Text;
    public GameObject obj;

    void Start()
    {
        Text.text = localization.GetTextWithKey("GAMELIST_PASSWORD_BRAND", "Please enter your password for") + " " + BrandData.BrandPreciseName;
    }

    void Update()
    {
    }

    public void OnQuit()
    {
        gameObject.SetActive(false);
    }

    public void OnValidateClicked()
    {
        var cont = inputfieeld.text;

        var password = StaticHelper.GetConfigData("Password", BrandData.BrandPreciseName);

        if (cont != password)
        {
            OnQuit();
        }
        else
        {
            StaticHelper.BrandLogoutForced = true;
            SceneManager.LoadScene("login");
        }
    }
}
