// Stand-in for the Easy Movie Texture plug-in's MediaPlayerCtrl (a video player): plays nothing, keeps its state and position in game time.
using System;
using System.IO;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY = 0, READY = 1, END = 2, PLAYING = 3, PAUSED = 4, STOPPED = 5, ERROR = 6 }

    public enum MEDIAPLAYER_ERROR
    {
        MEDIA_ERROR_NOT_VALID_FOR_PROGRESSIVE_PLAYBACK = 200,
        MEDIA_ERROR_IO = -1004,
        MEDIA_ERROR_MALFORMED = -1007,
        MEDIA_ERROR_TIMED_OUT = -110,
        MEDIA_ERROR_UNSUPPORTED = -1010,
        MEDIA_ERROR_SERVER_DIED = 100,
        MEDIA_ERROR_UNKNOWN = 1
    }

    public delegate void VideoEnd();
    public delegate void VideoReady();
    public delegate void VideoResize();
    public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);

    public VideoEnd OnEnd;
    public VideoReady OnReady;
    public VideoResize OnResize;
    public VideoError OnVideoError;

    public string m_strFileName;
    public GameObject[] m_TargetMaterial;
    public bool m_bAutoPlay = true;
    public bool m_bLoop;
    public bool m_bFirst;
    public Texture2D m_VideoTexture;
    public Texture2D m_VideoTextureDummy;

    MEDIAPLAYER_STATE m_State = MEDIAPLAYER_STATE.NOT_READY;
    bool m_Loaded, m_PlayWhenReady;
    float m_PositionMs;
    float m_Volume = 1f;
    int m_Width, m_Height, m_DurationMs;

    void Start()
    {
        if (m_bAutoPlay && !string.IsNullOrEmpty(m_strFileName))
        {
            Load(m_strFileName);
            Play();
        }
    }

    // Preparing ends in the first frame after Load; then the player is ready, or reports an error
    // for a local file that is missing or a remote address other than this machine.
    public void Load(string strFileName)
    {
        if (m_Loaded) UnLoad();
        m_strFileName = strFileName;
        m_Loaded = true;
        m_PlayWhenReady = false;
        m_State = MEDIAPLAYER_STATE.NOT_READY;
        m_PositionMs = 0;
        m_Width = m_Height = m_DurationMs = 0;
        m_bFirst = false;
    }

    void Prepare()
    {
        if (!Reachable(m_strFileName))
        {
            m_State = MEDIAPLAYER_STATE.ERROR;
            m_Loaded = false;
            if (OnVideoError != null) OnVideoError(MEDIAPLAYER_ERROR.MEDIA_ERROR_IO, MEDIAPLAYER_ERROR.MEDIA_ERROR_UNKNOWN);
            return;
        }
        m_Width = PluginHost.VideoWidth;
        m_Height = PluginHost.VideoHeight;
        m_DurationMs = PluginHost.VideoDurationMs;
        m_State = MEDIAPLAYER_STATE.READY;
        m_VideoTexture = new Texture2D(m_Width, m_Height, TextureFormat.RGBA32, false);
        if (m_TargetMaterial != null)
            foreach (GameObject target in m_TargetMaterial)
                if (target != null && target.GetComponent<Renderer>() != null) target.GetComponent<Renderer>().material.mainTexture = m_VideoTexture;
        if (OnResize != null) OnResize();
        if (OnReady != null) OnReady();
        if (m_PlayWhenReady && m_State == MEDIAPLAYER_STATE.READY) m_State = MEDIAPLAYER_STATE.PLAYING;
    }

    static bool Reachable(string name)
    {
        if (string.IsNullOrEmpty(name)) return false;
        Uri uri;
        if (Uri.TryCreate(name, UriKind.Absolute, out uri) && !uri.IsFile) return uri.IsLoopback;
        string path = uri != null && uri.IsFile ? uri.LocalPath : name;
        return File.Exists(path) || File.Exists(Path.Combine(Application.streamingAssetsPath, path));
    }

    void Update()
    {
        if (m_Loaded && m_State == MEDIAPLAYER_STATE.NOT_READY)
        {
            Prepare();
            return;
        }
        if (m_State != MEDIAPLAYER_STATE.PLAYING) return;
        m_PositionMs += Time.deltaTime * 1000f;
        if (m_PositionMs < m_DurationMs) return;
        if (m_bLoop)
        {
            m_PositionMs = 0;
            return;
        }
        m_PositionMs = m_DurationMs;
        m_State = MEDIAPLAYER_STATE.END;
        if (OnEnd != null) OnEnd();
    }

    // Play while preparing starts playback once ready.
    public void Play()
    {
        if (m_Loaded && m_State == MEDIAPLAYER_STATE.NOT_READY) m_PlayWhenReady = true;
        if (m_State == MEDIAPLAYER_STATE.READY || m_State == MEDIAPLAYER_STATE.PAUSED || m_State == MEDIAPLAYER_STATE.STOPPED || m_State == MEDIAPLAYER_STATE.END)
        {
            if (m_State == MEDIAPLAYER_STATE.END) m_PositionMs = 0;
            m_State = MEDIAPLAYER_STATE.PLAYING;
        }
    }

    public void Pause()
    {
        m_PlayWhenReady = false;
        if (m_State == MEDIAPLAYER_STATE.PLAYING) m_State = MEDIAPLAYER_STATE.PAUSED;
    }

    public void Stop()
    {
        if (m_State == MEDIAPLAYER_STATE.PLAYING || m_State == MEDIAPLAYER_STATE.PAUSED)
        {
            m_State = MEDIAPLAYER_STATE.STOPPED;
            m_PositionMs = 0;
        }
    }

    public void UnLoad()
    {
        m_Loaded = false;
        m_State = MEDIAPLAYER_STATE.NOT_READY;
        m_PositionMs = 0;
    }

    public void DeleteVideoTexture()
    {
        if (m_VideoTexture != null) Destroy(m_VideoTexture);
        if (m_VideoTextureDummy != null) Destroy(m_VideoTextureDummy);
        m_VideoTexture = null;
        m_VideoTextureDummy = null;
    }

    public void SeekTo(int iSeek)
    {
        if (m_State == MEDIAPLAYER_STATE.NOT_READY || m_State == MEDIAPLAYER_STATE.ERROR) return;
        m_PositionMs = Mathf.Clamp(iSeek, 0, m_DurationMs);
    }

    public void SetVolume(float fVolume)
    {
        m_Volume = fVolume;
    }

    public MEDIAPLAYER_STATE GetCurrentState() { return m_State; }
    public int GetDuration() { return m_DurationMs; }
    public int GetSeekPosition() { return (int)m_PositionMs; }
    public int GetVideoWidth() { return m_Width; }
    public int GetVideoHeight() { return m_Height; }
}
