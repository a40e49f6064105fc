// The leaderboard's score sender and score list, as leaderboard_mainscript holds them (overallinterface.Awake makes the sender).
public interface IPostScores
{
}

public class PostScoresLeaderBoard : IPostScores
{
}

public class Scores
{
}
