using UnityEngine;

/// <summary>
/// What DownloadFileUtil hands back: the last try's WWW (error set when it failed).
/// </summary>
public class DownloadResult
{
    public WWW www;
}
