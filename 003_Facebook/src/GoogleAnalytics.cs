// The app's Google Analytics calls for game downloads and starts; nothing is sent, each call is logged.
public static class GoogleAnalytics
{
	public static void GA_DownloadStart(string gameid)
	{
		logger.LogText("Analytics: download start " + gameid);
	}

	public static void GA_DownloadEnd(string gameid)
	{
		logger.LogText("Analytics: download end " + gameid);
	}

	public static void GA_GameStarted(string gameid)
	{
		logger.LogText("Analytics: game started " + gameid);
	}
}
