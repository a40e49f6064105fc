/// <summary>
/// Holds an x/y position plus show and hide times as integers, with a ToString that prints all four
/// values for logging.
/// </summary>
public class VideoPosition
{
    public float x;
    public float y;
    public int TimeToShow;
    public int TimeToHide;

    public VideoPosition()
    {
    }

    public VideoPosition(float x, float y, int timeToShow, int timeToHide)
    {
        this.x = x;
        this.y = y;
        this.TimeToShow = timeToShow;
        this.TimeToHide = timeToHide;
    }

    public override string ToString()
    {
        return "Video image position: " + this.x + ", " + this.y + " TTS: " + this.TimeToShow + " TTH: " + this.TimeToHide;
    }
}
