/*
 * Drives one audio guide: a play/pause button whose theme image follows the AudioSource state, and
 * a slider that shows playback as a fraction from 0 to 1 and seeks when it is dragged or tapped.
 * Seeking while the clip plays pauses it and starts a frame counter. The counter only advances
 * while the slider is not touched, so playback resumes from the chosen spot about 21 frames after
 * release. touch() has to be called on the slider's press and release so that touchingslider stays
 * correct.
 */
using UnityEngine;
using UnityEngine.UI;



public class IndividualSoundSystemScript : MonoBehaviour {

    public  Image playButtonImage;
    public  Image SliderImage;
    public  int ID;
    Image PlayImage;
    Image PausedImage;
    public  Image BallImage;
    public Image SliderBar;
    public AudioSource clip;
    public Slider slider;
    int timer;
    bool timerstart;
    bool automaticslidermove;
    bool touchingslider;
    float valuesaved;

	Texture2D playbuttexture;


    // Use this for initialization
    void Start()
    {
		StaticHelper.LoadThemeImageInObject("AudioGuidePlay", playButtonImage);
		playbuttexture = playButtonImage.sprite.texture;

        StaticHelper.LoadThemeImageInObject("AudioGuideBall", BallImage);

        StaticHelper.LoadThemeImageInObject("AudioGuideBar", SliderBar);
    }

	/// <summary>
	/// Remembers which image is loaded so the theme image is swapped only when the state changes,
	/// not on every frame.
	/// </summary>
	int last_loaded_image = -1; // 1 = play, 0 = pause

    // Update is called once per frame
    void Update()
    {
        if (clip.isPlaying)
		{
			if (last_loaded_image != 0)
			{
				last_loaded_image = 0;
				StaticHelper.LoadThemeImageInObject("AudioGuidePause", playButtonImage);
				playbuttexture = playButtonImage.sprite.texture;
			}
        }
		else
		{
			if (last_loaded_image != 1)
			{
				last_loaded_image = 1;
				StaticHelper.LoadThemeImageInObject("AudioGuidePlay", playButtonImage);
				playbuttexture = playButtonImage.sprite.texture;
			}
		}

        if (timerstart == true && touchingslider == false)
        {
            timer++;
        }
        if(timer > 20 && clip.isPlaying == false)
        {
            timerstart = false;
            timer = 0;
            clip.spatialBlend = 0;
            clip.Play();
        }

        if (clip.isPlaying == true && touchingslider == false)
        {
            // The slider value is the played fraction; a 60 s clip at 15 s shows 0.25.
            slider.value = clip.time / clip.clip.length;
        }
    }

    public void OnSliderValueChanged(float value)
    {
        valuesaved = value;

        if (touchingslider == true)
        {
            if (clip.isPlaying == true)
            {
                clip.Pause();
                timerstart = true;
                timer = 0;
            }

            // The factors cancel to length × value, so 0.5 on a 60 s clip seeks to 30 s.
            clip.time = (clip.clip.length / 100f * value * 100f);
        }
    }

    public void PlayButtonClicked()
    {

            if (clip.isPlaying == false)
            {
                timerstart = false;
                timer = 0;
                clip.spatialBlend = 0;
                clip.Play();
                // If the clip stands in its last tenth (from 108 s on a 120 s clip), playback
                // restarts from the beginning instead.
                if (clip.time >= clip.clip.length - (clip.clip.length / 10f) && clip.time <= clip.clip.length)
                {
                    clip.time = 0;
                    clip.spatialBlend = 0;
                    clip.Play();
                }
            }
            else
            {
                clip.Pause();
            }
     }
    
    public void Pause()
    {
		if (last_loaded_image != 1)
		{
			last_loaded_image = 1;
			StaticHelper.LoadThemeImageInObject("AudioGuidePlay", playButtonImage);
			playbuttexture = playButtonImage.sprite.texture;
		}
        clip.Pause();
    }

    public void touch(bool touched)
    {
        touchingslider = touched;
    }



    public void singletouch()
    {
        if (clip.isPlaying == true)
        {
            clip.Pause();
            timerstart = true;
            timer = 0;
        }

        // A tap without a drag seeks to the last value reported by OnSliderValueChanged, using the
        // same length × value formula.
        clip.time = (clip.clip.length / 100f * valuesaved * 100f);

    }




}
