/*
 * Fills in the title, body, image names and points for a reward screen in one of three cases: a
 * finished game, a won challenge or a failed challenge. The game case reads the stored score and
 * the global finished texts. The challenge cases read values from the current challenge node
 * through overallinterface, fall back to game_endofgame defaults when those are empty, and then
 * for titles fall back to overallinterface defaults.
 */
using UnityEngine;
using System;

public class rewardScriptData
{
    public string title;
    public string body;
    public string image;
    /// <summary>
    /// This is the background name for challenge rewards; game rewards replace it with the star
    /// background.
    /// </summary>
    public string imageBg = "BackgroundImage";
    public int points;
    public bool justGoBackOneScreen;
    public bool isGameReward = false;
    public bool waswin = true;

    public rewardScriptData(bool didWeWin, bool isGame = false)
    {
        isGameReward = isGame;
        waswin = didWeWin;
        // isGame takes precedence over didWeWin, although waswin still records the result.
        if (isGame)
        {
            imageBg = "PopupBackgroundExtra"; // star background
            image = "EndOfGameImage";
            // The key is built from the current game code, so code "abc" reads "score_abc", with 0
            // when nothing is stored.
            points = bufferme.GetInt("score_" + bufferme.GetString("current_gamecode"), 0);
            title = overallinterface.AllChallengesFinishedText1;
            body = overallinterface.AllChallengesFinishedText2;
        }
        else
        if (didWeWin)
        {
            image = "ImageOnSuccess";
            string successvalue = overallinterface.GetMyValueFromRootNode("PointsOnSuccess", overallinterface.challenge);
            if (successvalue != string.Empty)
            {
                int successint = 0;
                // The parse result is ignored, so non-numeric text such as "ten" gives 0 points
                // instead of the game_endofgame default.
                Int32.TryParse(successvalue, out successint);
                points = successint;
            }
            else
            {
                points = game_endofgame.PointsOnSuccess;
            }
            title = overallinterface.GetMyInnerTextFromRootNode("AvatarTextOnSuccess", overallinterface.challenge);

            if(title == string.Empty)
            {
                title = game_endofgame.AvatarTextOnSuccess;
            }

            body = overallinterface.GetMyInnerTextFromRootNode("DescriptionOnSuccess", overallinterface.challenge);
            // The success branch tests length rather than emptiness, so text under three
            // characters such as "ok" falls back. The title's final check can also replace a short
            // game_endofgame title with the overallinterface default.
            if (body.Length < 3)
                body = game_endofgame.DescriptionOnSuccess;
            if (title.Length < 3)
                title = overallinterface.DefaultAvatarTextOnSuccess;
        }
        else
        {
            image = "ImageOnFail";
            string successvalue = overallinterface.GetMyValueFromRootNode("PointsOnFail", overallinterface.challenge);
            if (successvalue != string.Empty)
            {
                int successint = 0;
                Int32.TryParse(successvalue, out successint);
                points = successint;
            }
            else
            {
                points = game_endofgame.PointsOnFail;
            }
            title = overallinterface.GetMyInnerTextFromRootNode("AvatarTextOnFail", overallinterface.challenge);
            if (title == string.Empty)
            {
                title = game_endofgame.AvatarTextOnFail;
            }
            body = overallinterface.GetMyInnerTextFromRootNode("DescriptionOnFail", overallinterface.challenge);
            if (body == string.Empty)
            {
                body = game_endofgame.DescriptionOnFail;
            }
            // In the fail branch, the overallinterface default is used only when both the
            // challenge title and the game_endofgame title are empty.
            if (title == string.Empty)
            {
                title = overallinterface.DefaultAvatarTextOnFail;
            }
        }
    }
}
