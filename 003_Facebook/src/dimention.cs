// The direction a scroll, stroke or puzzle works in (ScrollRectSnap, SwipingStroke, ContendSizeFitterManually, game_challenge_SwipingPuzzle).
public enum dimention
{
	horizontal,
	vertical,
	x_mode,
	y_mode,
	Landscape,
	Portrait
}
