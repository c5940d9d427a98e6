/*
 * Fills and handles the song gift popup. OnShow stores the gifted song id from player data, picks
 * a background sprite and looks up the song's config entry for its name. PlaySong stops background
 * music, makes that id the current song and opens the play scene.
 */
using Evvezo.PianoChallenge.Song;
using Evvezo.Utils;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class GiftSongCtrl : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI titleTMP;
    [SerializeField] Text songNameTMP;
    [SerializeField] int idSong;
    [SerializeField] Image itemBg;
    [SerializeField] Sprite[] backgrounds;

    ConfigSongItem songData;

    public void OnShow() {
        idSong = PlayerDataService.instance.GetPlayerData().IDSongGift;
        gameObject.SetActive(true);
        // Ids past the end of the background array fall back to sprite 0. For example, id 7 with 5
        // sprites uses sprite 0, while the config lookup below still uses the raw id 7.
        int newIdSong = (idSong >= backgrounds.Length) ? 0 : idSong;
        itemBg.sprite = backgrounds[newIdSong];
        songData = ConfigManager.Instance.configSongData.GetSongData()[idSong];
        songNameTMP.text = songData.songName.ToString();
    }

    public void OnHide() {
        gameObject.SetActive(false);
    }

    public void PlaySong()
    {
        MoreMountains.Tools.Singleton<SoundPalette>.Instance.StopBGM();
        PlayerDataService.Instance.SetSong(idSong);
        SingletonMono<MainGameManager>.Instance.OpenPlaySceneUnity();
        OnHide();
    }

    public void OnBack() {
        OnHide();
    }
}
