/*
 * Tab-delimited song row that also works out where the song's audio and note files live on the
 * device.
 */
using FileHelpers;
using System.IO;
using UnityEngine;

[DelimitedRecord("\t")]
[IgnoreFirst(1)]
[IgnoreEmptyLines]
[IgnoreCommentedLines("//")]
public class ConfigSongItem
{
    public int id;
    public string songName;
    public string singer;
    public bool isLocal;
    public string urlSongData;
    public string urlNoteData;
    public bool isCameraRotate;
    public int roadID;
    public int bgID;
    /// <summary>
    /// Prefixes the file name taken from urlSongData with the id and turns '+' into '_'; for
    /// example, id 7 and "dir/a+b.mp3" give "7_a_b.mp3".
    /// </summary>
    public string GetAudioFileName()
    {
        string audioFileName = id+ "_" + Path.GetFileName(urlSongData);
        audioFileName = audioFileName.Replace("+", "_");
        return audioFileName;
    }
    /// <summary>
    /// Local songs resolve to urlSongData under the streaming assets folder, and other songs
    /// resolve to the writable path for GetAudioFileName. GetLocalNoteDataPath does the same with
    /// the note URL and GetNoteDataName.
    /// </summary>
    public string GetLocalAudioFilePath()
    {
        string filePath = Application.streamingAssetsPath + Path.DirectorySeparatorChar + urlSongData;
        if (!isLocal)
        {
            filePath = FileUtilities.GetWritablePath(GetAudioFileName());
        }
        return filePath;
    }
    public string GetLocalNoteDataPath()
    {
        string filePath = Application.streamingAssetsPath + Path.DirectorySeparatorChar + urlNoteData;
        if (!isLocal)
        {
            filePath = FileUtilities.GetWritablePath(GetNoteDataName());
        }
        return filePath;
    }
    public string GetNoteDataName()
    {
        string NoteDataName = id + "_" + Path.GetFileName(urlNoteData);
        NoteDataName = NoteDataName.Replace("+", "_");
        return NoteDataName;
    }
}
