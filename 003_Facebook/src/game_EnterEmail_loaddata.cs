/*
 * Fills in the image, colours and question text of the e-mail challenge screen, and shows an error
 * label while the check below fails. Start finds the first InputField in the scene, applies theme
 * and challenge images through LoadDesign, and arms a one-shot flag. In end-of-game mode
 * ("game_entermail_special" set), Update re-reads the question from the buffer every frame.
 * Otherwise Update runs FillChallengeInfo once, which loads the challenge's Challenge.xml into
 * overallinterface.challenge_item, and then takes the question from that item, or from the buffer
 * when no item is loaded. Each frame the
 * ErrorText visibility follows button_registerbyemail.IsValidEmailTyping applied to questionText.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using BestHTTP;
using System;
using System.IO;

public class game_EnterEmail_loadData : MonoBehaviour
{
    // 配置設定
    public Image ChallengeImage; 
    public Image TreasureHintPageBackground; 
    public Text QuestionText; 
    public Image ButtonBar;
    
    InputField inputfield;
    /// <summary>
    /// One-shot flag, set in Start and cleared after the first normal-mode pass of Update.
    /// </summary>
    bool nedToFillinText; 
    
    public Text ErrorText;
	public Text questionText;
	public bool inputFieldColorOverwrite = true;
    
    void Start ()	
    {
        inputfield = FindObjectOfType<InputField>();
        LoadDesign();
        
        nedToFillinText = true;
        ErrorText.gameObject.SetActive(false);
    }
    
    void Update ()	
    {
     
        if(bufferme.HasKey("game_entermail_special"))
        {
            QuestionText.text = bufferme.GetString("endofgameemail_question");
            // A stored question shorter than 3 characters, for example an empty string or "ab", is
            // replaced by the localized prompt.
            if(QuestionText.text.Length<3)
            {
                QuestionText.text = localization.GetTextWithKey("CHALLENGE_ENTER_EMAIL",true);
            }
        }
        else
        {
            if (nedToFillinText)
            {
                // FillChallengeInfo reads from the loaded game XML, so it is skipped while
                // rootnode is still null.
                if (overallinterface.rootnode != null)
                {
                    FillChallengeInfo();
                }

                if (overallinterface.challenge_item != null)
                {
                    string question = overallinterface.GetMyInnerTextFromRootNode("Question", overallinterface.challenge_item);

                    if (question == string.Empty)
                    {
                        question = overallinterface.GetMyInnerTextFromRootNode("Text", overallinterface.challenge_item);
                    }

                    QuestionText.text = question;
                }
                else
                {
                    // Autor の指定しているテキストを使用
                    QuestionText.text = bufferme.GetString("endofgameemail_question");
                }
                // Cleared even when rootnode was null on this frame, so the challenge XML is not
                // retried later.
                nedToFillinText = false;
            }
        }
        
        // Checked every frame, so the error label appears and disappears as the text changes.
        if(button_registerbyemail.IsValidEmailTyping(questionText.text))
        {
            ErrorText.gameObject.SetActive(false);
        }
        else
        {
            ErrorText.gameObject.SetActive(true);
        }
    }
    
    //----------------------------------
    // PRIVATE METHODS

    void LoadDesign()
    {
        StaticHelper.LoadThemeImageInObject("ButtonBar",ButtonBar);
        StaticHelper.LoadGameImageInObject("ChallengeBackground",TreasureHintPageBackground);  
        
        // In end-of-game mode the image path comes from the ChallengeImage element under
        // EmailEntry, resolved under persistentDataPath/<current game>/Resources with backslashes
        // turned into forward slashes.
        if(bufferme.HasKey("game_entermail_special"))
        {
            string Directory = string.Empty;
            XmlNode root = null;
            
            // SelectSingleNode on a null rootnode throws, and the catch turns that into a missing
            // EmailEntry node.
            try
            {
                root = overallinterface.rootnode.SelectSingleNode("EmailEntry");
            }
            catch
            {
                root = null;
            }

            if (root != null)
            {
                Directory = overallinterface.GetMyInnerTextFromRootNode("ChallengeImage", root);
                Directory = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + Directory.Replace("\\", "/");
            }

            Directory = overallinterface.MakeSureExistingDirectoryMatchesPath(Directory);

            // Fallback order: the EmailEntry file if it exists, then the challenge's own image,
            // then the game header image.
            if (File.Exists(Directory))
            {
                StaticHelper.LoadSpecificImageInObject(Directory, ChallengeImage);

            }
            else if (!StaticHelper.LoadChallengeImageInObject("ChallengeImage", ChallengeImage))
            {
                StaticHelper.LoadGameImageInObject("GameHeader", ChallengeImage);
            }
        }
        else
        {
            StaticHelper.LoadChallengeImageInObject("ChallengeImage",ChallengeImage);  
        }
        
        // The aspect ratio is taken from the texture only after one of the loads above has
        // assigned it.
        AspectRatioFitter aspectratio = ChallengeImage.GetComponent<AspectRatioFitter>();
        if (aspectratio)
        {
            aspectratio.AdaptAspectRatioFromTexture();
        }

        QuestionText.color = overallinterface.ChallengeQuestionTextColor;;
    }
    
    /// <summary>
    /// Derives the challenge folder from the challenge's image path and loads Challenge.xml from
    /// that folder. For example, a path ending in ChallengeImage.png loses that file name, and
    /// "_IntroStoryBoard" is also removed from the folder name. The Challenge element of the loaded
    /// file replaces overallinterface.challenge_item.
    /// </summary>
    void FillChallengeInfo()
    {
        string mycurrheader1;
        mycurrheader1 = overallinterface.GetChallengeDirectory(overallinterface.challenge);
        
        
        if(mycurrheader1.Contains("Page0/"))
        {
            mycurrheader1 = mycurrheader1.Replace("Page0/StoryBoardImage.jpg","");
            mycurrheader1 = mycurrheader1.Replace("Page0/StoryBoardImage.png","");
            mycurrheader1 = overallinterface.MakeSureExistingDirectoryMatchesPath(mycurrheader1);
        }
        else if(mycurrheader1.Contains("ChallengeImage.jpg") || mycurrheader1.Contains("ChallengeImage.png"))
        {
            mycurrheader1 = mycurrheader1.Replace("ChallengeImage.jpg","");
            mycurrheader1 = mycurrheader1.Replace("ChallengeImage.png","");
        }
        
        string mycurrheader = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME  + "/Resources/" + mycurrheader1.Replace("_IntroStoryBoard", "")+ "Answers/MultipleChoiceAnswerSound_";
        
        // 問題を読み込む
        mycurrheader1 = overallinterface._CURRENTGAME + "/Resources/" + mycurrheader1.Replace("_IntroStoryBoard", "") + "/Challenge";
        // When the file is absent, challenge_item keeps whatever value it had before.
        if(File.Exists(Application.persistentDataPath + "/" + mycurrheader1+ ".xml"))
       {
            string result = File.ReadAllText(Application.persistentDataPath + "/" + mycurrheader1+ ".xml");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(result);
            overallinterface.challenge_item = doc.SelectSingleNode("Challenge");
        }
    }
}
