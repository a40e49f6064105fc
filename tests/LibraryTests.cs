/*
 * Round-trips the shared server data classes through XmlSerializer and checks the non-phone
 * answers of NativeToolkitWP8. It needs no Unity host, since the class does not derive from
 * AppTest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using GarviLio;
using UnityShared.ServerData;
using Xunit;

public class LibraryTests
{
	[Fact]
	public void AppDataRoundTripsThroughXmlSerializerKeepingNullableDates()
	{
		var start = new DateTime(2026, 5, 4, 13, 2, 1);
		var data = new AppData {
			stats = new List<StatElement> { new StatElement { gameId = "g1", StartTime = start, StopTime = null,
				challenges = new List<ChallengeStat> { new ChallengeStat { ChallengeId = "c1", iswon = true, StartTime = start } } } },
			scores = new List<ScoreElement> { new ScoreElement { gameId = "g1", score = 420 } },
			ratings = new List<RatingElement> { new RatingElement { gameId = "g1", rating = 4, message = "fun" } }
		};
		var serializer = new XmlSerializer(typeof(AppData));
		var writer = new StringWriter();
		serializer.Serialize(writer, data);
		// The object is deserialized from the very string that was just written.
		var back = (AppData)serializer.Deserialize(new StringReader(writer.ToString()));

		Assert.Equal(start, back.stats[0].StartTime);
		// A null StopTime must come back as null, not as a default date.
		Assert.Null(back.stats[0].StopTime);
		Assert.True(back.stats[0].challenges[0].iswon);
		Assert.Equal(420, back.scores[0].score);
		Assert.Equal("fun", back.ratings[0].message);
	}

	[Fact]
	public void EmailCarrierSerializesItsEmails()
	{
		var writer = new StringWriter();
		// The addresses stay one semicolon-separated string inside a single emails element.
		new XmlSerializer(typeof(EmailCarrier)).Serialize(writer, new EmailCarrier { emails = "a@b.c;d@e.f" });
		Assert.Contains("<emails>a@b.c;d@e.f</emails>", writer.ToString());
	}

	[Fact]
	public void NativeToolkitWP8AnswersAsNotAWindowsPhone()
	{
		// Every call must answer with a harmless default: a fixed name, false, zero coordinates
		// and an empty locale.
		Assert.Equal("Not Windows Phone", NativeToolkitWP8.Main.GetDeviceName);
		Assert.False(NativeToolkitWP8.Main.SaveImage(null, "x.png"));
		Assert.Equal(0f, NativeToolkitWP8.Main.GetLatitude());
		Assert.Equal(0f, NativeToolkitWP8.Main.GetLongitude());
		Assert.Equal("", NativeToolkitWP8.Main.GetLocale());
	}
}
