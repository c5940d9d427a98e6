/*
 * Drives the in-game result UI: the score label, the fail screen with its timed continue offer,
 * pause and start windows, and the endless-mode banner. A fail first asks whether to show an
 * interstitial ad. It then either runs a countdown that falls through to the final result, or
 * records and shows stars from PlayerInput. Continuing plays a rewarded video whose callback
 * resumes the game. _isContinuing links these paths and makes the countdown's timeout a no-op once
 * the player has chosen to continue or the final result is showing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using DG.Tweening;
using MoreMountains;
using MoreMountains.InfiniteRunnerEngine;
using Evvezo.Utils;
using Spine.Unity;

public class ResultCtrl : MonoBehaviour
{
    public GameObject[] activeStars;
    public GameObject btnContinue, btnRestart, btnEndless, btnLeaderBoard;
    public Text resultTitle, lbSong, lbTapToStart, completePercent;
    public CanvasGroup window, pauseWindow, startWindow;
    public Image continueCountDownFill;
    public GameObject continueCountObj;

    public Text continueCountDownText;

    [SerializeField] public Text ScoreText;
    [SerializeField] private GameObject endLessTitle;
    [SerializeField] private ShowAnimBpm showAnimBpm;
    [SerializeField] LeaderBoardUICtrl leaderBoardUICtrl;
    [SerializeField] SkeletonAnimation playAnimation;

    /// <summary>
    /// True while a continue is being taken or the final result is showing; blocks the timeout path
    /// and keeps the score in StartGame.
    /// </summary>
    private bool _isContinuing;
    private long _quantityCurrent;
    private long _quantityRaise;
    private Tweener _tweenContinueCountDown;
    private Tweener _tweenTapToStart;

    void OnEnable()
    {
        AdsService.callbackRewardedVideo += OnWatchVideoFinish;
        int charecterId = PlayerDataService.Instance.GetPlayerData().IDCharacterSelect;
        // Dresses the result-screen character in the skin of the selected character.
        playAnimation.skeleton.SetSkin(MainGameManager.Instance.mainGameConfigs.characterUnclock[charecterId].NameSkin);
    }

    void OnDisable()
    {
        AdsService.callbackRewardedVideo -= OnWatchVideoFinish;
    }

    public void ShowFail(bool isContinue)
    {
        ShowAds();
        endLessTitle.gameObject.SetActive(false);
        StartCoroutine(MMFade.FadeCanvasGroup(window, 0.25f, 1));
        window.blocksRaycasts = true;
        resultTitle.text = "FAIL";
        _isContinuing = false;
        // With a continue offered, only the continue button shows while the countdown runs;
        // otherwise the final result is saved and shown.
        if (isContinue)
        {
            btnContinue.SetActive(true);
            btnRestart.SetActive(false);
            btnEndless.SetActive(false);
            btnLeaderBoard.SetActive(false);
            CountDownSecond(MainGameManager.instance.mainGameConfigs.PLAYER_CONTINUE_COUNTDOWN_SECOND);
        }
        else
        {
            // Set so a later timeout or skip cannot reach this final branch again; Kill(false)
            // stops the countdown without firing its completion.
            _isContinuing = true;
            _tweenContinueCountDown.Kill(false);
            btnContinue.SetActive(false);
            btnRestart.SetActive(true);
            btnEndless.SetActive(false);
            btnLeaderBoard.SetActive(true);
            int star = PlayerInput.Instance.AddResultGame();
            // Endless runs (pitchRate above 1) always count as three stars and are saved again in
            // game mode.
            if (RoadManager.Instance.pitchRate > 1)
            {
                star = 3;
                PlayerInput.Instance.AddResultGame(true);
            }
            // star ranges from -1 to 3, so -1 and 0 light no stars and activeStars needs at least
            // three entries.
            for (int i = 0; i < star; ++i)
                activeStars[i].SetActive(true);
        }
        completePercent.text = "Completed: " + RoadManager.Instance.GetCompletedPercent();
    }
    public void ShowWin()
    {
        endLessTitle.gameObject.SetActive(false);
        Sequence sequence = DOTween.Sequence();
        // Goes into endless mode one second after a win.
        sequence.AppendInterval(1).OnComplete(() =>
        {
            sequence.Kill(false);
            EnterEndlessMode();
        });
    }
    public void ShowPauseWindow()
    {
        StartCoroutine(MMFade.FadeCanvasGroup(pauseWindow, 0.25f, 1));
        pauseWindow.blocksRaycasts = true;
    }

    public void BackToMainMenu()
    {
        SoundPalette.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
        MainGameManager.instance.ComeBackMainMenuSceneUnity();
    }

    public void ResetGame()
    {
        _isContinuing = false;
        ScoreText.text = "0";
        GameManager.Instance.StartResetGame();
        SoundPalette.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
        AdsService.Instance.SetConditionalSpaceShowAds(false);
    }

    public void EnterEndlessMode()
    {
        endLessTitle.gameObject.SetActive(true);
        GameManager.Instance.StartEndLessMode();
        Sequence sequence = DOTween.Sequence();
        // The endless banner is hidden again after two seconds.
        sequence.AppendInterval(2).OnComplete(() =>
        {
            sequence.Kill(false);
            endLessTitle.gameObject.SetActive(false);
        });
    }

    public void ContinueGame()
    {
        SoundPalette.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
        // Marks the continue so a countdown expiring during the video does not show the final fail
        // screen.
        _isContinuing = true;
        AdsService.Instance.ShowRewardedVideoAds(TypeReward.Ruby);
    }

    public void CloseUI()
    {
        StartCoroutine(MMFade.FadeCanvasGroup(window, 0.25f, 0));
        window.blocksRaycasts = false;
        StartCoroutine(MMFade.FadeCanvasGroup(pauseWindow, 0.25f, 0));
        pauseWindow.blocksRaycasts = false;
        StartCoroutine(MMFade.FadeCanvasGroup(startWindow, 0.25f, 0));
        startWindow.blocksRaycasts = false;
    }

    void OnWatchVideoFinish(TypeReward status)
    {
        // Resumes on any reward status.
        GameManager.Instance.StartContinueGame();
        CloseUI();
    }

    public void SetSongName(string title)
    {
        lbSong.text = title;
    }

    public void ResumeGame()
    {
        SoundPalette.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
        GameManager.Instance.UnPauseGame();
        CloseUI();
    }

    public void PauseGame()
    {
        endLessTitle.gameObject.SetActive(false);
        GameManager.Instance.PauseGame();
        ShowPauseWindow();
        SoundPalette.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
    }

    public void ShowStartWindow()
    {
        StartCoroutine(MMFade.FadeCanvasGroup(startWindow, 0.25f, 1));
        startWindow.blocksRaycasts = true;
        // The endless blink is started once; later start windows keep it.
        if (_tweenTapToStart == null)
            _tweenTapToStart = lbTapToStart.DOColor(Color.white, 1).SetLoops(-1, LoopType.Yoyo).Play();
        // The game stays paused behind the start window until StartGame.
        GameManager.Instance.PauseGame();
        if (RoadManager.Instance.pitchRate > 1)
        {
            endLessTitle.gameObject.SetActive(true);
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(2).OnComplete(() =>
            {
                sequence.Kill(false);
                endLessTitle.gameObject.SetActive(false);
            });
        }
    }

    public void StartGame()
    {
        CloseUI();
        // Only a normal-speed run resets the score, and only when not resuming from a continue; an
        // endless run keeps its total.
        if (RoadManager.Instance.pitchRate == 1)
        {
            if (!_isContinuing)
            {
                ScoreText.text = "0";
                MainGameManager.Instance.mainGameConfigs.TotalScoreGame = 0;
            }
            endLessTitle.gameObject.SetActive(false);
        }
        GameManager.Instance.StartGame();
    }

    private void CountDownSecond(int totalSecond)
    {
        _quantityCurrent = 0;
        continueCountDownFill.fillAmount = 1;
        continueCountObj.SetActive(true);
        // The fill drains from 1 to 0.01 over totalSecond seconds and is set to 0 when the
        // countdown completes.
        _tweenContinueCountDown = DOTween.To(() => { return _quantityCurrent; }, (v) =>
        {
            continueCountDownFill.fillAmount = 1 - v;

        }, 1 - 0.01f, totalSecond).OnComplete(() =>
       {
           _tweenContinueCountDown.Kill(false);
           continueCountDownFill.fillAmount = 0;
           ContinueTimeoutCallback();
           continueCountObj.SetActive(false);
       });
    }

    /// <summary>
    /// Called when the continue countdown ends or is skipped; shows the final fail result unless the player is continuing
    /// </summary>
    private void ContinueTimeoutCallback()
    {
        if (!_isContinuing)
        {
            ShowFail(false);
        }
    }

    public void SkipContinue()
    {
        SoundPalette.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
        // Takes the timeout path at once; ShowFail(false) then kills the running countdown, so the
        // final screen appears only once.
        ContinueTimeoutCallback();
    }

    /// <summary>
    /// ADD SHOW ANIM BPM
    /// </summary>
    /// <param name="time">60/BPM</param>
    private void ShowAnimBPM(float time)
    {
        // Schedules itself every time seconds while taps are enabled: 120 BPM gives 0.5 seconds
        // per beat.
        Sequence sequenceDelay = DOTween.Sequence();
        sequenceDelay.AppendInterval(time).OnComplete(() =>
        {
            sequenceDelay.Kill(false);
            showAnimBpm.ShowAnim();
            if (PlayerInput.Instance.gesture.enabled)
            {
                ShowAnimBPM(time);
            }
        });

    }

    public void OnClickLeaderBoard()
    {
        // Opens the leaderboard for the current song and logs the access as coming from the result
        // screen.
        leaderBoardUICtrl.gameObject.SetActive(true);
        var song = PlayerDataService.instance.GetPlayerData().settingPlayerData.song;
        leaderBoardUICtrl.OnShow(song, LeaderBoardUICtrl.TypeUpdate.Update);
        AnalycticService.Instance.LogEvent("LBAccess", new System.Collections.Generic.Dictionary<string, object>()
        {
            {"Value","Result_screen" }
        }, ANALYTIC_MODULE.ALL);
        SoundPalette.Instance.PlaySoundEffect(SoundPalette.SOUND_EFFECT.CLICK);
    }

    #region ADS
    private void ShowAds()
    {
        // The check has side effects (timer reset or death counter), so it should run once per
        // fail.
        if (IsNeedShowAds())
        {
            AdsService.Instance.SetConditionalSpaceShowAds(true);
            AdsService.Instance.ShowInterstitialAds();
        }
    }

    private bool IsNeedShowAds()
    {
        // No ad after the first game.
        if (PlayerDataService.Instance.GetPlayerData().gameData.totalGamePlay <= 1)
        {
            return false;
        }
        if (MainGameManager.Instance.mainGameConfigs.ENABLE_DIE_ADS_INTERVAL)
        {
            return CheckDieIntervalAds();
        }
        return CheckTimeIntervalAds();
    }

    private bool CheckTimeIntervalAds()
    {
        // Example: with a 60 second interval, an ad last shown 75 seconds ago passes and restarts
        // the timer; one at 30 seconds does not.
        var _dateTimeSpan = System.DateTime.Now.Subtract(MainGameManager.Instance.lastTimeShowAds);
        if (_dateTimeSpan.TotalSeconds > MainGameManager.Instance.mainGameConfigs.INTERVAL_ADS_TIME)
        {
            MainGameManager.Instance.lastTimeShowAds = System.DateTime.Now;
            return true;
        }
        return false;
    }

    private bool CheckDieIntervalAds()
    {
        // Counts deaths and passes every Nth one: with a threshold of 3, deaths 1 and 2 show
        // nothing and death 3 shows an ad and resets the count.
        MainGameManager.Instance.DieIntervalAdsCount += 1;
        if (MainGameManager.Instance.DieIntervalAdsCount >= MainGameManager.Instance.mainGameConfigs.DIE_INTERVAL_ADS_COUNT)
        {
            MainGameManager.Instance.DieIntervalAdsCount = 0;
            return true;
        }
        return false;
    }
    #endregion ADS
}
