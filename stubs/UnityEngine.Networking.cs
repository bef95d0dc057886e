// Stand-in for Unity's web requests, handed on to WebClient.
using System;
using System.Net;

namespace UnityEngine.Networking;

public class DownloadHandlerFile
{
    internal string path;

    public DownloadHandlerFile(string path)
    {
        this.path = path;
    }
}

public class UnityWebRequest
{
    public enum Result { InProgress, Success, ConnectionError }

    string url;
    public DownloadHandlerFile downloadHandler;
    public Result result;
    public volatile bool isDone;
    public float downloadProgress;

    /// <summary>
    /// This stub ignores method and always downloads by GET, unlike Unity, which sends the given
    /// verb.
    /// </summary>
    public UnityWebRequest(string url, string method)
    {
        this.url = url;
    }

    public YieldInstruction SendWebRequest()
    {
        WebClient client = new WebClient();
        client.DownloadFileCompleted += (sender, e) =>
        {
            result = e.Error == null ? Result.Success : Result.ConnectionError;
            isDone = true;
        };
        client.DownloadFileAsync(new Uri(url), downloadHandler.path);
        return new YieldInstruction { done = () => isDone };
    }
}
