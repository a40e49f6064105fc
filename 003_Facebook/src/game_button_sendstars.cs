/*
 * Sends the star rating as a PUT to GameRating, with the game code, language and latest revision
 * in the query and Score and Message as form fields. The answer is shown as a native alert.
 */
using UnityEngine;

using BestHTTP;
		

public class game_button_sendstars : buttonswap
{
    public override void ButtonPressed () 
	{
		base.ButtonPressed();
		int starvalue = (int) game_rating.starvalue;
		string latestrevision;
		
		// The revision comes from the stored game details for the current game code and is sent as
		// text.
		long currentRevision = StaticHelper.GetGameDetailsValue("LatestRevision", bufferme.GetString("current_gamecode"));
		latestrevision = currentRevision.ToString();
		
		string URLpost = trip_portal.BASEURL+"GameRating?gameId=" + bufferme.GetString("current_gamecode") + 
		"&gameLanguageCode="+bufferme.GetString("current_languagecode")+
		"&gameRevision="+latestrevision;


		HTTPRequest request = checkinternet.put(Helper.HTTP_Logger(URLpost), OnRequestFinished);
		checkinternet.BestHTTPHeader(request);
		request.AddField("Score", starvalue.ToString());
		request.AddField("Message", "Message test");

		request.Send();
	}

	private void OnRequestFinished(HTTPRequest request, HTTPResponse response)
	{
		// 0 shows the rating-sent message, 1 shows the not-sent alert, and 2 shows nothing.
		switch(overallinterface.TestInternetFailed(response, request, "[SND_STRS]"))
		{
		case 0:
			NativeToolkit.ShowAlert((localization.GetTextWithKey("WARNINGTITLE_MESSAGE", true)),(localization.GetTextWithKey("WARNINGTEXT_RATINGSENT", false)),
			                       DialogFinished,"Ok");
			break;
		case 1:
			NativeToolkit.ShowAlert((localization.GetTextWithKey("WARNINGTITLE_ALERT", true)),(localization.GetTextWithKey("WARNINGTEXT_RATINGNOTSENT", false)),
			                       DialogFinished,"Ok");
			break;
		case 2:
			//cancel
			break;
		}
	}
	
	/// <summary>
	/// Alert callback; the dialog result is ignored.
	/// </summary>
	void DialogFinished( bool result)
	{
	}

}
