// Stand-in for the YoutubeExtractor library and its Unity YoutubeVideo component: YouTube is not reachable from here.
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using YoutubeExtractor;

namespace YoutubeExtractor
{
    public static class DownloadUrlResolver
    {
        // Checks the address as the extractor does, then fails the way it does without a connection.
        public static IEnumerable<string> GetDownloadUrls(string videoUrl)
        {
            if (videoUrl == null) throw new ArgumentNullException("videoUrl");
            Uri uri;
            if (!Uri.TryCreate(videoUrl.Trim(), UriKind.Absolute, out uri) || !(uri.Host.Contains("youtube.") || uri.Host.Contains("youtu.be")))
                throw new ArgumentException("URL is not a valid youtube URL!");
            throw new WebException("The remote name could not be resolved: '" + uri.Host + "'", WebExceptionStatus.NameResolutionFailure);
        }
    }
}

public class YoutubeVideo : MonoBehaviour
{
    public static YoutubeVideo Instance;

    static YoutubeVideo()
    {
        Host.ResetHooks += () => Instance = null;
    }

    void Awake()
    {
        Instance = this;
    }

    // The address of the stream of the wanted height, from the extractor.
    public string RequestVideo(string urlOrId, int quality)
    {
        string url = urlOrId.Contains("://") ? urlOrId : "https://www.youtube.com/watch?v=" + urlOrId;
        foreach (string download in DownloadUrlResolver.GetDownloadUrls(url)) return download;
        return string.Empty;
    }
}
