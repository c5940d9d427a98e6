/*
 * Runs one level's lifecycle. On enable it loads the selected song's audio, then its note data,
 * each from a local file or by download, and then sets up player and road and shows the start
 * window. Loading is a callback chain: PrepareSoundData's success calls PrepareMidiData, whose
 * success calls PrepareGamePlay, and currentStep records which step last began so Redownload can
 * retry it. "Dead" and "FinishGame" game events lead to fail and win handling. Public methods
 * start, pause, continue, reset or enter endless mode, and analytic events are logged at loading,
 * song start, endless mode and death.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evvezo.Data;
using UnityEngine;
using UnityEngine.Networking;
using MoreMountains.Tools;

public class GameManager :
    Singleton<GameManager>, MMEventListener<MMGameEvent> {
    public LoadingCtrl loadingBar;
    public ResultCtrl resultCtrl;

    /// <summary>
    /// 1 while the audio step runs, 2 while the note-data step runs. Any other value makes
    /// Redownload log an error instead of retrying.
    /// </summary>
    private int currentStep;

    private List<NoteData> notesData;
    
    private AudioClip backgroundTrack;
    
    /// <summary>
    /// Base speed read from config in IESetUpSetting. Endless mode multiplies this base, not the
    /// current run speed, by the accumulated pitch rate, so speed only follows pitchRate.
    /// </summary>
    private float _playerRunSpeed;

    /// <summary>
    /// Counts endless-mode starts for this component's lifetime and is sent as the "Count"
    /// parameter.
    /// </summary>
    private int endlessModeCount;

    /// <summary>
    /// Event names other than the two handled here are ignored.
    /// </summary>
    public virtual void OnMMEvent(MMGameEvent gameEvent) {
        switch (gameEvent.EventName) {
            case "Dead":
                PlayerDead();
                break;
            case "FinishGame":
                FinishGame();
                break;
        }
    }

    public virtual void OnEnable() {
        this.MMEventStartListening<MMGameEvent>();
        // Gesture input is switched off before loading begins.
        Singleton<PlayerInput>.Instance.gesture.enabled = false;
        // Starts the loading chain at step 1.
        PrepareSoundData();

        CheckLoadingAnalytic();
    }

    public virtual void OnDisable() {
        // Unsubscribing keeps a disabled manager from reacting to Dead or FinishGame.
        this.MMEventStopListening<MMGameEvent>();
    }

    void FinishGame() {
        // Disable control character
        Singleton<PlayerInput>.Instance.Stop();
        Singleton<RoadManager>.Instance.CurAudio.Stop();
        resultCtrl.ShowWin();
    }

    /// <summary>
    /// Stops music, revives the player and restarts the run clock, then shows the start window.
    /// StartGame, called from that window, resumes play and music.
    /// </summary>
    public void StartResetGame() {
        Singleton<RoadManager>.Instance.StopMusic();
        Singleton<PlayerInput>.Instance.RevivePlayer();
        Singleton<PlayerInput>.Instance.startTime = Time.timeSinceLevelLoad;
        resultCtrl.CloseUI();
        resultCtrl.ShowStartWindow();
    }

    IEnumerator ResetGame() {
        yield return new WaitForSeconds(1f);
        Singleton<PlayerInput>.Instance.RevivePlayer();
    }

    public void StartEndLessMode() {
        StartResetGame();
        // Compounds on every call. If pitchRate were 1, two endless starts give 1.5625, and run
        // speed becomes base × 1.5625.
        Singleton<RoadManager>.Instance.pitchRate *= 1.25f;
        Singleton<PlayerInput>.Instance.Controller.runSpeed = _playerRunSpeed * Singleton<RoadManager>.Instance.pitchRate;


        // Analytic
        CheckEndlessModeAnalytic();
    }

    public void PlayerDead() {

        // Analytic
        CheckUserDieAnalytic();

        Singleton<PlayerInput>.Instance.Stop();

        // When continuing is possible the audio is only paused, so it can resume from the same
        // spot. Otherwise it is stopped.
        bool isContinueAvailable = Singleton<PlayerInput>.Instance.IsContinueAvailaible();
        resultCtrl.ShowFail(isContinueAvailable);
        if(isContinueAvailable) {
            Singleton<RoadManager>.Instance.CurAudio.Pause();
        }
        else {
            Singleton<RoadManager>.Instance.CurAudio.Stop();
        }
    }

    public void StartContinueGame() {
        StartCoroutine(ContinueGame());
    }

    /// <summary>
    /// Waits one second before respawning at the last point and showing the start window again.
    /// </summary>
    IEnumerator ContinueGame() {
        yield return new WaitForSeconds(1f);
        Singleton<PlayerInput>.Instance.RespawnLastPoint();
        resultCtrl.ShowStartWindow();
    }

    /// <summary>
    /// Retries whichever loading step last began, as set at the top of each Prepare method.
    /// </summary>
    public void Redownload() {
        switch (currentStep) {
            case 1:
                PrepareSoundData();
                break;
            case 2:
                PrepareMidiData();
                break;
            default:
                Debug.LogError("Wrong Step re-Download");
                break;
        }
    }

    void PrepareSoundData() {
        Debug.Log("STEP 1");
        currentStep = 1;

        int selectedSong = Evvezo.Utils.Singleton<PlayerDataService>.Instance.GetPlayerData().settingPlayerData.song;
        ConfigSongItem songItem = Evvezo.Utils.Singleton<ConfigManager>.Instance.configSongData.GetSongDataById(selectedSong);
        resultCtrl.SetSongName(songItem.songName);
        string urlSongFile = songItem.GetLocalAudioFilePath();
        bool isLocal = false;

        if(songItem.isLocal) {
            isLocal = true;
        }
        else {
            Debug.Log("FUKKKK 1 " + songItem.GetAudioFileName());

            if(FileUtilities.IsFileExist(songItem.GetAudioFileName())) {
                isLocal = true;
                Debug.Log("FUKKKK 1");
            }
            else {
                isLocal = false;
                urlSongFile = songItem.urlSongData;
                Debug.Log("FUKKKK 2 " + urlSongFile);
            }
        }

        if (isLocal && !songItem.isLocal) {
            urlSongFile = String.Format("file://{0}", urlSongFile);
        }

        // With no local copy and no network, error string 101 is shown and no download is
        // attempted.
        if (!isLocal && Application.internetReachability == NetworkReachability.NotReachable) {
            loadingBar.ShowMessageLoading(false, Evvezo.Utils.SingletonMono<CyraraLocalization>.Instance.GetString(101));
        }
        else { 
            Evvezo.Utils.SingletonMono<DownloadFileUtil>.Instance.OnDownloadFile(urlSongFile, (resultCallback) => {
                if (resultCallback != null && resultCallback.www != null && string.IsNullOrEmpty(resultCallback.www.error)) {
                    // The audio step fills the bar from 0 to 0.75; the progress callback below
                    // maps 0.5 to 0.375.
                    loadingBar.ShowProgressLoading(0.75f);
                    if (!isLocal) {
                        string songFileName = songItem.GetAudioFileName();
                        // Saving under the audio file name lets the existence check above find it
                        // on a later load.
                        FileUtilities.SaveFile(resultCallback.www.bytes, songFileName);
                    }
                    backgroundTrack = resultCallback.www.GetAudioClipCompressed();
                    // The chain continues only on a successful result; failure shows error string
                    // 103 and stops here.
                    PrepareMidiData();

                } else {

                    Debug.Log("Fail To downloaded from server");
                    loadingBar.ShowMessageLoading(false, Evvezo.Utils.SingletonMono<CyraraLocalization>.Instance.GetString(103));

                }

            }, (progress) => {
                loadingBar.ShowProgressLoading(progress * 0.75f);
            }, 10f, 3);
        }
    }

    /// <summary>
    /// For downloadable songs, a cached note file is tried first. For config-local songs the bytes
    /// are fetched through DownloadFileUtil from the local path.
    /// </summary>
    void PrepareMidiData() {
        Debug.Log("STEP 2");
        currentStep = 2;

        int selectedSong = Evvezo.Utils.Singleton<PlayerDataService>.Instance.GetPlayerData().settingPlayerData.song;
        ConfigSongItem songItem = Evvezo.Utils.Singleton<ConfigManager>.Instance.configSongData.GetSongDataById(selectedSong);

        string urlMidiData = songItem.urlNoteData;
        byte[] binaryNoteData = null;

        if (!songItem.isLocal) {
            binaryNoteData = FileUtilities.LoadFile(songItem.GetLocalNoteDataPath(), true);
            if (binaryNoteData == null) {
                urlMidiData =  songItem.urlNoteData;
            }
        }
        else {
            urlMidiData = songItem.GetLocalNoteDataPath();
        }

        // Null here means either a config-local song or no cached note file.
        if (binaryNoteData == null) {
            if (Application.internetReachability == NetworkReachability.NotReachable && !songItem.isLocal) {
                loadingBar.ShowMessageLoading(false, Evvezo.Utils.SingletonMono<CyraraLocalization>.Instance.GetString(101));
            }
            else {

                Evvezo.Utils.SingletonMono<DownloadFileUtil>.Instance.OnDownloadFile(urlMidiData, (resultCallback) => {
                    if (resultCallback != null && resultCallback.www != null && string.IsNullOrEmpty(resultCallback.www.error)) {
                        Debug.Log("download success in local");
                        loadingBar.ShowProgressLoading(1f);
                        binaryNoteData = resultCallback.www.bytes;
                        // Note data is parsed at Hard difficulty. The file is saved only inside
                        // the success callback, so a cached note file is one that parsed.
                        NoteGeneration.LoadFileContent(binaryNoteData, Difficulty.Hard, notesData => {
                            this.notesData = notesData;
                            string noteDataFileName = songItem.GetNoteDataName();

                            Debug.Log("download success in local 2");
                            FileUtilities.SaveFile(binaryNoteData, noteDataFileName);
                            PrepareGamePlay();
                                
                        }, resError => {
                            loadingBar.ShowMessageLoading(false, Evvezo.Utils.SingletonMono<CyraraLocalization>.Instance.GetString(103));
                            Debug.LogError("Error load midi data from binaryNoteData: ERROR:" + resError);
                        });
                    } else {

                        Debug.Log("Fail To downloaded from server");
                        loadingBar.ShowMessageLoading(false, Evvezo.Utils.SingletonMono<CyraraLocalization>.Instance.GetString(103));


                    }

                }, (progress) => {
                    // The note step fills 0.75 to 0.95. Progress 1 gives 0.95, and success then
                    // sets the bar to 1.
                    loadingBar.ShowProgressLoading(0.75f + progress * 0.2f);
                }, 5f, 2);
            }
        }
        else {
            Debug.Log("Already in local");
            NoteGeneration.LoadFileContent(binaryNoteData, Difficulty.Hard, notesData => {
                this.notesData = notesData;
                loadingBar.ShowProgressLoading(1f);
                PrepareGamePlay();
            }, resError => {
                loadingBar.ShowMessageLoading(false, Evvezo.Utils.SingletonMono<CyraraLocalization>.Instance.GetString(103));
                Debug.LogError("Error load midi data from binaryNoteData: ERROR:" + resError);
            });
        }
    }

    void PrepareGamePlay() {
        StartCoroutine(IESetUpSetting());
    }

    /// <summary>
    /// Increments playCount, which is passed to road setup, configures player and road from the
    /// song's config, then polls once per frame until the road's InitState is no longer negative.
    /// After a further second it hides the loading bar and shows the start window.
    /// </summary>
    private IEnumerator IESetUpSetting() {
        MainGameManager.instance.playCount++;
        Singleton<SoundPalette>.Instance.StopAll(1f);
        PlayerDataModel playerData = Evvezo.Utils.Singleton<PlayerDataService>.Instance.GetPlayerData();
        int songID = playerData.settingPlayerData.song;
        int roadMatID = Evvezo.Utils.Singleton<ConfigManager>.Instance.configSongData.GetSongDataById(songID).roadID;
        bool isCamRotate = Evvezo.Utils.Singleton<ConfigManager>.Instance.configSongData.GetSongDataById(songID).isCameraRotate;
        
        int characterId = playerData.settingPlayerData.character;

        _playerRunSpeed = MainGameManager.Instance.mainGameConfigs.BASE_PLAYER_SPEED;

        Singleton<PlayerInput>.Instance.SetupPlayer(isCamRotate, characterId, _playerRunSpeed);
        Singleton<RoadManager>.Instance.SetupRoad(notesData, backgroundTrack, roadMatID, MainGameManager.instance.playCount);
        // Defaults to 1 when the music option was never stored.
        Singleton<SoundPalette>.Instance.volumeMultiplier = PlayerPrefs.GetInt(GameConst.OPTION_MUSIC, 1);

        while (Singleton<RoadManager>.Instance.InitState < 0) {
            yield return 0;
        }

        yield return new WaitForSeconds(1f);
        loadingBar.ShowProgressLoading(1f);
        loadingBar.gameObject.SetActive(false);
        resultCtrl.ShowStartWindow();
        // The run clock starts only once loading finishes and the start window is shown.
        Singleton<PlayerInput>.Instance.startTime = Time.timeSinceLevelLoad;

        resultCtrl.ShowStartWindow();

        // Analytic
        CheckSongStartAnalytic();
    }

    /// <summary>
    /// Skips pausing audio when the road has no current clip.
    /// </summary>
    public void PauseGame() {
        Singleton<PlayerInput>.Instance.Stop();
        if(Singleton<RoadManager>.Instance.CurAudio != null) {
            Singleton<RoadManager>.Instance.CurAudio.Pause();
        }
    }

    public void UnPauseGame() {
        Singleton<PlayerInput>.Instance.Play();
        Singleton<RoadManager>.Instance.CurAudio.UnPause();
        resultCtrl.CloseUI();
    }

    public void StartGame() {
        Singleton<PlayerInput>.Instance.Play();
        Singleton<RoadManager>.Instance.StartPlayMusicInit();
    }

    private void CheckLoadingAnalytic() {
        int selectedSong = Evvezo.Utils.Singleton<PlayerDataService>.Instance.GetPlayerData().settingPlayerData.song;
        Evvezo.Utils.SingletonMono<AnalycticService>.Instance.LogEvent("Loading_GP",
            new Dictionary<string, object>() {
                {"SongName", Evvezo.Utils.Singleton<ConfigManager>.Instance.configSongData.GetSongDataById(selectedSong).songName}
            }, 
            ANALYTIC_MODULE.ALL);
    }

    private void CheckSongStartAnalytic() {
        int selectedSong = Evvezo.Utils.Singleton<PlayerDataService>.Instance.GetPlayerData().settingPlayerData.song;
        Evvezo.Utils.SingletonMono<AnalycticService>.Instance.LogEvent("Song_start",
            new Dictionary<string, object>() {
                {"SongName", Evvezo.Utils.Singleton<ConfigManager>.Instance.configSongData.GetSongDataById(selectedSong).songName}
            },
            ANALYTIC_MODULE.ALL);
    }

    private void CheckEndlessModeAnalytic() {
        endlessModeCount++;
        Evvezo.Utils.SingletonMono<AnalycticService>.Instance.LogEvent("EndlessMode",
            new Dictionary<string, object>() {
                {"Count", endlessModeCount}
            },
            ANALYTIC_MODULE.ALL);
    }

    public void CheckUserDieAnalytic() {
        // Logged with no parameters.
        Evvezo.Utils.SingletonMono<AnalycticService>.Instance.LogEvent("Die", null, ANALYTIC_MODULE.ALL);
    }

    /// <summary>
    /// Editor menu action that shows the fail screen with continue forced to available.
    /// </summary>
    [ContextMenu("Show ContinueScreen")]
    public void ShowContinueScreen() {
        Singleton<PlayerInput>.Instance.Stop();
        bool isContinueAvailable = true;
        resultCtrl.ShowFail(isContinueAvailable);
        if(isContinueAvailable) {
            Singleton<RoadManager>.Instance.CurAudio.Pause();
        }
        else {
            Singleton<RoadManager>.Instance.CurAudio.Stop();
        }
    }

    [ContextMenu("Change Player Skin")]
    public void ChangeSkin() {
        Singleton<PlayerInput>.Instance.SetPlayerSkin();
    }
}
