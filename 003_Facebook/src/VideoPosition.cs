public class VideoPosition
{
    public float x;
    public float y;
    public int TTS;
    public int TTH;

    public VideoPosition()
    {
    }

    public VideoPosition(float x, float y, int TTS, int TTH)
    {
        this.x = x;
        this.y = y;
        this.TTS = TTS;
        this.TTH = TTH;
    }

    public override string ToString()
    {
        return "Video image position: " + this.x + ", " + this.y + " TTS: " + this.TTS + " TTH: " + this.TTH;
    }
}
