/*
 * Prepares the question page. Start applies theme images and colours, and on the first Update the
 * challenge XML is loaded from persistent storage and its Question element, or failing that its
 * Text element, is shown. The XML node is stored in overallinterface.challenge_item for other
 * scripts to read. A missing XML file leaves the previously stored node in place.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Xml;

public class game_Question_loadData : MonoBehaviour
{
    public Image ChallengeImage;
    public Image TreasureHintPageBackground;
    public Text QuestionText;
    public Image ButtonBar;

    InputField inputfield;

    bool nedToFillinText;
    /// <summary>
    /// When set, the input text uses PopupExtraTextColor and the placeholder uses the same colour
    /// at half opacity.
    /// </summary>
    public bool inputFieldColorOverwrite = true;

    // Use this for initialization
    void Start()
    {
        // Must be found before LoadDesign, which writes to its text and placeholder colours.
        inputfield = FindObjectOfType<InputField>();
        LoadDesign();
        nedToFillinText = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs on the first Update only, after every Start has run, and then clears the flag.
        if (nedToFillinText)
        {
            FillChallengeInfo();
            //get the question from an element called question or a text element
            string content = null;
            // Always true here, since content was just set to null.
            if (content == null)
            {
                // If no challenge node exists, content stays null and the question text is set to
                // null.
                if (overallinterface.challenge_item != null)
                {
                    XmlNode item = null;
                    //TO RESOLVE THE RETARDED ISSUE OF SELECT NODE THROWING EXCEPTION
                    try
                    {
                        // Any exception from SelectSingleNode is swallowed and treated as a
                        // missing element, so the lookup falls through to Text.
                        item = overallinterface.challenge_item.SelectSingleNode("Question");
                    }
                    catch
                    {
                        item = null;
                    }

                    if (item != null)
                    {
                        content = item.InnerText;
                    }
                    else
                    {
                        item = null;
                        //TO RESOLVE THE RETARDED ISSUE OF SELECT NODE THROWING EXCEPTION
                        try
                        {
                            item = overallinterface.challenge_item.SelectSingleNode("Text");
                        }
                        catch
                        {
                            item = null;
                        }

                        if (item != null)
                        {
                            content = item.InnerText;
                        }
                        else
                        {
                            // Shown as the question when neither element exists.
                            content = "<Question> or <Text> not found";
                        }
                    }

                }
            }
            QuestionText.text = content;

            nedToFillinText = false;
        }
    }

    void LoadDesign()
    {
        StaticHelper.LoadThemeImageInObject("ButtonBar", ButtonBar);
        StaticHelper.LoadGameImageInObject("ChallengeBackground",  TreasureHintPageBackground);
        StaticHelper.LoadChallengeImageInObject("ChallengeImage", ChallengeImage);
        AspectRatioFitter ar = ChallengeImage.GetComponent<AspectRatioFitter>();
        if (ar)
        {
            // Sets the aspect ratio from the loaded texture, so the image keeps its shape.
            ar.AdaptAspectRatioFromTexture();
        }
        QuestionText.color = overallinterface.ChallengeQuestionTextColor;

        //overwrite the color of the input field default
        if ( inputFieldColorOverwrite )
        {
            Color inputFColor = overallinterface.PopupExtraTextColor;
            inputfield.textComponent.color = inputFColor;
            inputFColor.a = 0.5f; //50% opacity
            inputfield.placeholder.color = inputFColor;
        }
    }

    private void FillChallengeInfo()
    {
        // Derives the Challenge.xml path in the same steps as game_FillIn: strips the image file
        // name, removes "_IntroStoryBoard", and builds "<game>/Resources/<dir>/Challenge".
        string Page0Dir = overallinterface.GetChallengeDirectory(overallinterface.challenge);

        //fix for 1.4.6 backward compatibility
        if (Page0Dir.Contains("Page0/"))
        {
            Page0Dir = Page0Dir.Replace("Page0/StoryBoardImage.jpg", string.Empty);
            Page0Dir = Page0Dir.Replace("Page0/StoryBoardImage.png", string.Empty);
            Page0Dir = overallinterface.MakeSureExistingDirectoryMatchesPath(Page0Dir);
        }
        else if (Page0Dir.Contains("ChallengeImage.jpg") || Page0Dir.Contains("ChallengeImage.png"))
        {
            Page0Dir = Page0Dir.Replace("ChallengeImage.jpg", string.Empty);
            Page0Dir = Page0Dir.Replace("ChallengeImage.png", string.Empty);
        }

        string ActualImageFile = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" +
                                    Page0Dir.Replace("_IntroStoryBoard", string.Empty) + "Answers/MultipleChoiceAnswerSound_";

        Page0Dir = overallinterface._CURRENTGAME + "/Resources/" + Page0Dir.Replace("_IntroStoryBoard", string.Empty) + "/Challenge";

        // If the file is missing, challenge_item keeps its earlier value, so Update may show a
        // question from a previous challenge.
        if (!File.Exists(Application.persistentDataPath + "/" + Page0Dir + ".xml"))
        {
            // something bad happened
            return;
        }
        string template_result2 = File.ReadAllText(Application.persistentDataPath + "/" + Page0Dir + ".xml");

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(template_result2);

        overallinterface.challenge_item = doc.SelectSingleNode("Challenge");
    }
}
