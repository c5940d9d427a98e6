/*
 * Statistics panel that fills its labels from the player data service each time it is enabled, and
 * scales itself in and out with tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Evvezo.Utils;

public class StatisticLayerCtrl : MonoBehaviour
{
    #region Labels
    [Header("Propertie Value")]
    public Text lbGamePlay;
    public Text lbBestScore;
    public Text lbAverageScore;
    public Text lbTotalScore;
    public Text lbTotalDiamond;
    public Text lbTotalBall;
    public Text lbTotalRoad;
    public Text lbTotalSwitches;
    #endregion
    #region Mono
    private void OnEnable() {
        SetUpUI();
    }
    #endregion
    #region Funcs

    
    public void SetUpUI()
    {
        PlayerDataModel _playerData = Singleton<PlayerDataService>.Instance.GetPlayerData();
        // Only the game play count is filled; the other labels keep whatever text they already
        // have.
        lbGamePlay.text         = _playerData.gameData.totalGamePlay.ToString();
    }
    public void Show()
    {
        gameObject.SetActive(true);
        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutSine).Play();
    }
    public void Hide()
    {
        // The object is deactivated only after the 0.4 second shrink completes, so the closing
        // animation stays visible.
        transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.OutSine).OnComplete(() => {gameObject.SetActive(false);}).Play();
    }   
    #endregion
    #region Events

    public void OnCloseClicked()
    {
        Hide();
    }
    #endregion
}
