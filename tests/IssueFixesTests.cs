using UnityEngine;
using Xunit;
using static CatalogueSupport;

// Issue 16: the sample author's picture, which no one stored, is fetched once per game.
public class IssueFixesTests : AppTest
{
	[Fact]
	public void GameListAsksForTheAuthorPictureOncePerGame()
	{
		OpenGameList();
		ShowDetails(Game1);
		Host.RunFor(3);
		Assert.Single(Requests("AccountImage"));
		Assert.True(System.IO.File.Exists(CachePath("thumb_" + Game1 + "_2_author.jpg")));
	}
}
