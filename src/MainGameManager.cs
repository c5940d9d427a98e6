/*
 * Holds the app's shared state and switches between UI screens built from prefabs. Screens are
 * instantiated under mainSizeScreen on first use, cached by prefab name, and hidden or destroyed
 * when another screen opens. Starting play and returning to the menu instead load the Unity scenes
 * "GamePlay" and "SceneManager" asynchronously. Startup opens the loading screen, which later
 * stores the main config here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainGameManager : SingletonMono<MainGameManager>
{
    [Header("Test")]
    public bool isAuto;

    [Header("Game Setting")]
    public GameConfigs mainGameConfigs;

    public string mainGameConfigUrl;
    public OptionConfig option;
    public GameObject initScenePreb;
    public RectTransform mainSizeScreen;
    public GameObject mainCamera;

    //Scene Controller
    [Header("Scenemanager")]
    public HUDSceneCtrl hUDSceneCtrl;
    private int dieIntervalAdsCount;
    private bool isShowPermissionRequest;
    public DateTime lastTimeShowAds;

    public int DieIntervalAdsCount { get => dieIntervalAdsCount; set => dieIntervalAdsCount = value; }
    public bool IsShowPermissionRequest { get => isShowPermissionRequest; set => isShowPermissionRequest = value; }

    /// <summary>
    /// Live screen instances by name. A screen stays here while hidden, so reopening it reuses the
    /// same instance.
    /// </summary>
    Dictionary<string, GameObject> sceneDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Prefabs keyed by their GameObject name, so OpeneScene's argument must equal a prefab's name.
    /// Two prefabs with the same name make Dictionary.Add throw in InitScenePrefab.
    /// </summary>
    Dictionary<string, GameObject> scenePrefabDic = new Dictionary<string, GameObject>();
    public List<GameObject> scenePrefabs;
    public int matID = -1;

    public string currentSceneName = string.Empty;

    [HideInInspector]
    public int playCount = 0;
    bool isInit = false;
    WaitForSeconds waitTime = new WaitForSeconds(.5f);
    // Start is called before the first frame update
    void Start()
    {
        // The guard makes sure the prefab map and the loading screen are set up only once.
        if (isInit)
            return;
        isInit = true;
        InitScenePrefab();
        OpeneScene(SceneNameConst.INIT_SCENE);
        FacebookManager.Instance.Init();
    }

    void InitScenePrefab()
    {
        foreach (var preb in scenePrefabs)
        {
            scenePrefabDic.Add(preb.name, preb);
        }
    }

    public void OpeneScene(string sceneName, bool isNeedDestroyPreviousScene = false)
    {
        // Opening the screen that is already current does nothing, even when
        // isNeedDestroyPreviousScene is set.
        if (currentSceneName.Equals(sceneName))
            return;//Not need open duplicate
        // On the first call currentSceneName is empty, so no screen is hidden.
        if (sceneDic.ContainsKey(currentSceneName))
        {
            if (isNeedDestroyPreviousScene)
            {
                Destroy(sceneDic[currentSceneName]);
                sceneDic.Remove(currentSceneName);
            }
            else
            {
                sceneDic[currentSceneName].SetActive(false);
            }
        }

        if (sceneDic.ContainsKey(sceneName))
        {
            sceneDic[sceneName].SetActive(true);
        }
        else
        {
            // A name missing from scenePrefabDic throws KeyNotFoundException here. The instance is
            // parented without keeping world position, so it takes mainSizeScreen's layout.
            var prefScene = Instantiate(scenePrefabDic[sceneName], mainSizeScreen, false);
            sceneDic.Add(sceneName, prefScene);
        }
        currentSceneName = sceneName;
        // The settings button shows only on song selection; opening the loading screen leaves it
        // as it was.
        if (currentSceneName == SceneNameConst.SELECT_SONG_SCENE)
        {
            HUDSceneCtrl.Instance.settingBtn.SetActive(true);
        }
        else
        if (currentSceneName != SceneNameConst.INIT_SCENE)
        {
            HUDSceneCtrl.Instance.settingBtn.SetActive(false);
        }
    }

    public void OpenPlaySceneUnity()
    {
        // Play starts only if a life could be spent. Otherwise message 205 is shown and nothing is
        // loaded.
        if (Singleton<PlayerDataService>.Instance.SpendOneLive())
        {
            StartCoroutine(IEStartGamePlay());
        }
        else
        {
            HUDSceneCtrl.Instance.ShowMessage(SingletonMono<CyraraLocalization>.instance.GetString(205));
        }
    }

    IEnumerator IEStartGamePlay()
    {
        // The menu UI and ad space are hidden first, and the HUD follows after the cached 0.5 s
        // wait, before the play scene loads.
        mainSizeScreen.gameObject.SetActive(false);
        AdsService.instance.SetConditionalSpaceShowAds(false);

        yield return waitTime;
        hUDSceneCtrl.gameObject.SetActive(false);

        AsyncOperation asynLoad = SceneManager.LoadSceneAsync("GamePlay");
        asynLoad.allowSceneActivation = false;

        while (!asynLoad.isDone)
        {
            Resources.UnloadUnusedAssets();
            asynLoad.allowSceneActivation = true;
            yield return null;
        }
        MainCameraUICtrl.Instance.Hide();
    }


    public void ComeBackMainMenuSceneUnity()
    {
        StartCoroutine(IEComeBackMainMenu());
    }

    IEnumerator IEComeBackMainMenu()
    {
        AdsService.instance.SetConditionalSpaceShowAds(false);

        hUDSceneCtrl.gameObject.SetActive(true);
        MainCameraUICtrl.Instance.Show();

        AsyncOperation asynLoad = SceneManager.LoadSceneAsync("SceneManager");
        asynLoad.allowSceneActivation = false;
        while (!asynLoad.isDone)
        {
            Resources.UnloadUnusedAssets();
            asynLoad.allowSceneActivation = true;
            yield return null;
            // The menu UI is reactivated after each frame of loading, and gift results are checked
            // once loading is done.
            mainSizeScreen.gameObject.SetActive(true);
        }

        hUDSceneCtrl.CheckGiftResult();
    }

    void ReportChallengeData(ResultGamePlayData data)
    {

    }

    public void ShowHUD(bool isShow = true)
    {
        hUDSceneCtrl.gameObject.SetActive(isShow);
    }

    [ContextMenu("Delete player prefs")]
    public void DeletePlayerPrefs()
    {
        // This clears every PlayerPrefs key, including the stored config versions that the loading
        // steps compare.
        PlayerPrefs.DeleteAll();
        Debug.LogWarning("Delete all player prefs");
    }
}
