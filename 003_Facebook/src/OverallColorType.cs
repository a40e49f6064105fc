// Which game theme colour setoverallcolor applies.
public enum OverallColorType
{
	ScoreColor,
	ScoreLabelColor,
	HintsTextColor,
	InfoTitleColor,
	InfoTextColor,
	PopupTextColor,
	DistanceToTargetTextColor,
	ChallengeQuestionTextColor
}
