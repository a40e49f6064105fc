/*
 * Plain serializable records grouped under AppData, which holds three lists of stat, score and
 * rating entries; each stat entry also nests its own list of challenge entries. None of the types
 * has methods, and every field is public, so a serializer reads and writes them directly.
 */
using System;
using System.Collections.Generic;

namespace GarviLio
{
	[Serializable]
	public class AppData
	{
		/// <summary>
		/// None of the three lists has an initializer, so each stays null until it is assigned.
		/// </summary>
		public List<StatElement> stats;
        public List<ScoreElement> scores;
        public List<RatingElement> ratings;

    }
	[Serializable]
    public class StatElement
    {
        public string token;
        public string gameId;
		public string gameLanguageCode;
        public bool isLiveData;

        /// <summary>
        /// These are nullable, so a time can be left unset instead of holding DateTime.MinValue.
        /// </summary>
        public DateTime? downloadTime;
        public DateTime? StartTime;
        public DateTime? StopTime;
                
        public string type;
        public string PropertyBag;
        public string UserId;
        public string uniqueId;
        public string Version;

		public bool CanbeDeleted;
		/// <summary>
		/// This has no initializer, so it stays null for a new stat until it is assigned.
		/// </summary>
		public List<ChallengeStat> challenges;

    }
	[Serializable]
    public class ChallengeStat
    {
        public string ChallengeId;
        public bool iswon;

        /// <summary>
        /// As in StatElement, either time may be null when it is unset.
        /// </summary>
        public DateTime? StartTime;
        public DateTime? StopTime;
                
        public string PropertyBag;
        public string type;
    }
	[Serializable]
    public class ScoreElement
    {
        public string token;
        public string gameId;
		public string gameLanguageCode;
        public bool isLiveData;

        public string UserId;
        public string uniqueId;

        public string PropertyBag;

		public int score;
		public bool CanbeDeleted;
    }
	[Serializable]
    public class RatingElement
    {
        public string token;
        public string gameId;
		public string gameLanguageCode;
        public bool isLiveData;

        public string UserId;                
        public int rating;
        public string message;

        public string uniqueId;
        public string PropertyBag;

		public bool CanbeDeleted;
    }
}
