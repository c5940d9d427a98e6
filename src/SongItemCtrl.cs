using System.Linq;
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A song list row: shows the index-th song of the song table; a click plays it. Its leaderboard
/// button, named "leaderboard_" + index, opens the song's leaderboard.
/// </summary>
public class SongItemCtrl : InfinityBaseDragItem
{
    public Text lbSongName;
    public GameObject btnLeaderBoard;

    ConfigSongItem Song
    {
        get { return Singleton<ConfigManager>.Instance.configSongData.GetSongData().Values.ElementAt(Index); }
    }

    public override void Reload(int _index)
    {
        base.Reload(_index);
        lbSongName.text = Song.songName;
        btnLeaderBoard.name = "leaderboard_" + _index;
    }

    public void OnClick()
    {
        int id = Song.id;
        PlayerDataService.Instance.SetSong(id);
        HUDSceneCtrl.Instance.SetupPreviousSong(id);
        SingletonMono<MainGameManager>.Instance.OpenPlaySceneUnity();
    }

    public void OnLeaderBoardClicked()
    {
        HUDSceneCtrl.Instance.OnShowLeaderBoard(Song.id);
    }
}
