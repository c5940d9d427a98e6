using System.Linq;
using Evvezo.Utils;
using UnityEngine.UI;

/// <summary>
/// A song list row: shows the index-th song of the song table; a click plays it.
/// </summary>
public class SongItemCtrl : InfinityBaseDragItem
{
    public Text lbSongName;

    ConfigSongItem Song
    {
        get { return Singleton<ConfigManager>.Instance.configSongData.GetSongData().Values.ElementAt(Index); }
    }

    public override void Reload(int _index)
    {
        base.Reload(_index);
        lbSongName.text = Song.songName;
    }

    public override void SelfReload()
    {
        if (Index != int.MinValue)
        {
            Reload(Index);
        }
    }

    public void OnClick()
    {
        int id = Song.id;
        PlayerDataService.Instance.SetSong(id);
        HUDSceneCtrl.Instance.SetupPreviousSong(id);
        SingletonMono<MainGameManager>.Instance.OpenPlaySceneUnity();
    }
}
