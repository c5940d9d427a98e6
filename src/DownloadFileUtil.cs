using System;
using System.Collections;
using Evvezo.Utils;
using UnityEngine;

public class DownloadFileUtil : SingletonMono<DownloadFileUtil>
{
    /// <summary>
    /// Loads url over WWW, reporting its progress each frame. A try that fails, or is still loading
    /// after timeoutSeconds of game time, is dropped and the next one starts; onDone gets the first
    /// try that loads, else the last one.
    /// </summary>
    public void OnDownloadFile(string url, Action<DownloadResult> onDone, Action<float> onProgress, float timeoutSeconds, int tries)
    {
        StartCoroutine(IEDownloadFile(url, onDone, onProgress, timeoutSeconds, tries));
    }

    private IEnumerator IEDownloadFile(string url, Action<DownloadResult> onDone, Action<float> onProgress, float timeoutSeconds, int tries)
    {
        DownloadResult result = new DownloadResult();
        for (int i = 0; i < tries; i++)
        {
            result.www = new WWW(url);
            float startTime = Time.time;
            onProgress(result.www.progress);
            while (!result.www.isDone && Time.time - startTime < timeoutSeconds)
            {
                yield return null;
                onProgress(result.www.progress);
            }
            if (!result.www.isDone)
            {
                // Aborts the try, which leaves its error set.
                result.www.Dispose();
            }
            else if (string.IsNullOrEmpty(result.www.error))
            {
                break;
            }
            Debug.LogWarning("Download try " + (i + 1) + " of " + url + " failed: " + result.www.error);
        }
        onDone(result);
    }
}
