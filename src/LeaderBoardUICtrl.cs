using Evvezo.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a song's name and the player's own best result for it. Online rankings are not rebuilt.
/// Escape closes it while it shows.
/// </summary>
public class LeaderBoardUICtrl : MonoBehaviour
{
    public enum TypeUpdate
    {
        NoUpdate,
        Update
    }

    public Text lbSongName;
    public Text lbBestStar;
    public Text lbBestScore;

    EscapeHandler.OnEscapeHandling previousEscape;

    /// <summary>
    /// Update first records the score of the run just played as the song's best when higher.
    /// </summary>
    public void OnShow(int songId, TypeUpdate type)
    {
        if (type == TypeUpdate.Update)
        {
            PlayerDataService.Instance.SetBestScore(songId, SingletonMono<MainGameManager>.Instance.mainGameConfigs.TotalScoreGame);
        }
        lbSongName.text = Singleton<ConfigManager>.Instance.configSongData.GetSongDataById(songId).songName;
        SongResultData result = PlayerDataService.Instance.GetSongResult(songId);
        lbBestStar.text = result == null ? "0" : result.star.ToString();
        lbBestScore.text = result == null ? "0" : result.score.ToString();
    }

    void OnEnable()
    {
        previousEscape = EscapeHandler.instance.EscapeHandling;
        EscapeHandler.instance.EscapeHandling = OnCloseClicked;
    }

    void OnDisable()
    {
        EscapeHandler.instance.EscapeHandling = previousEscape;
    }

    public void OnCloseClicked()
    {
        gameObject.SetActive(false);
    }
}
