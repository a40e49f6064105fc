/// <summary>
/// Pairs a sprite-name prefix with a frame count for TaltanoScript.LateUpdate.
/// </summary>
public class AnimationHelper
{
    public int Frames { get; set; }

    public string Name { get; set; }
}
