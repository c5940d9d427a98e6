/*
 * Registers both engine scenes and builds the menu scene. MainGameManager is made first, then the
 * shop, because the HUD keeps the shop as its premium layer and the manager lists it among its
 * scene prefabs. The UI camera lives inside the HUD object. The scene prefabs are listed in order:
 * InitializeScene, SelectSongScene, SettingScene, the shop and an empty PlayScene, with the first
 * one also used as the initial scene. Every prefab root is passed through Ui.Asset, and buttons
 * call their targets through ClickCall, so a clone's buttons act on the clone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine scene "SceneManager" (the menu), built in code as the scene holds it: camera,
/// MainGameManager with its scene prefabs, the HUD and its layers, SoundPalette, localization.
/// </summary>
public static class MenuScene
{
    /// <summary>The main config URL that MainGameManager gets (the host's setting).</summary>
    public static string ConfigUrl;

    /// <summary>Registers the two engine scenes and the "GameKey" resource.</summary>
    public static void Register()
    {
        // Scene builders are keyed by name; Program.Start calls Register before loading
        // "SceneManager", so both names resolve.
        Engine.RegisterScene("SceneManager", Build);
        Engine.RegisterScene("GamePlay", GamePlayScene.Build);
        // The GameKey object is made once here and handed to the engine as a resource under the
        // same name.
        var key = new GameObject("GameKey");
        key.AddComponent<GameKey>();
        Engine.RegisterResource("GameKey", key);
    }

    public static void Build()
    {
        var manager = new GameObject("MainGameManager").AddComponent<MainGameManager>();
        var shop = ShopScene(manager);
        var hud = Hud(shop);
        // The UI camera sits in the HUD, which PersistentSingleton keeps across loads; on the way
        // back the new scene's HUD stays inactive, so its camera does not take Instance.
        var camera = Ui.Go("MainCameraUI", hud.transform).AddComponent<MainCameraUICtrl>();
        // The Camera component is on a child, and that child is what the manager keeps as
        // mainCamera.
        camera.cameraObj = Ui.Go("Camera", camera.transform);
        camera.cameraObj.AddComponent<Camera>();
        manager.mainCamera = camera.cameraObj;
        // The starting config holds one character, Id 0, already unlocked and bought, whose skin
        // "default" matches the runner's skins list in the gameplay scene.
        manager.mainGameConfigs = new GameConfigs();
        manager.mainGameConfigs.characterUnclock.Add(new ItemInfo { Id = 0, IsUnclock = true, IsBuy = true, Name = "Default", NameSkin = "default" });
        // Program.Start assigns ConfigUrl before Register, so this is the given URL or the bundled
        // gameconfig.json.
        manager.mainGameConfigUrl = ConfigUrl;
        manager.option = new OptionConfig();
        // 640 by 1136, the same size as the gameplay canvas and each scene root.
        manager.mainSizeScreen = Ui.Rect("mainSizeScreen", manager.transform, 640, 1136);
        manager.hUDSceneCtrl = hud;
        // Order matters where index 0 is read just below; the shop built earlier is reused here
        // rather than rebuilt.
        manager.scenePrefabs = new List<GameObject> { InitializeScene(), SelectSongScene(), SettingScene(), shop, Ui.Asset(Ui.Rect("PlayScene", null).gameObject) };
        manager.initScenePreb = manager.scenePrefabs[0];
        Palette();
        // Flag sprites are ordered English then French.
        new GameObject("CyraraLocalization").AddComponent<CyraraLocalization>().flagIcons = new[] { Ui.Sprite("English"), Ui.Sprite("French") };
        new GameObject("EscapeHandler").AddComponent<EscapeHandler>();
    }

    /// <summary>
    /// A SoundPalette with placeholder clips: one per SOUND_EFFECT (also its sounds by name and the
    /// category "Effects") and one music track.
    /// </summary>
    public static SoundPalette Palette()
    {
        var palette = new GameObject("SoundPalette").AddComponent<SoundPalette>();
        // An empty channel array.
        palette.channels = new AudioSource[0];
        // One silent clip per SOUND_EFFECT name, in the order Enum.GetNames returns them.
        palette.soundEffect = System.Array.ConvertAll(System.Enum.GetNames(typeof(SoundPalette.SOUND_EFFECT)), Ui.Clip);
        // sounds and the Effects category each get their own list over the same clip objects.
        palette.sounds = new List<AudioClip>(palette.soundEffect);
        palette.categories = new[] { new SoundPalette.SoundCategory { name = "Effects", sounds = new List<AudioClip>(palette.soundEffect) } };
        palette.bgm = new[] { Ui.Clip("bgm") };
        return palette;
    }

    /// <summary>A scene prefab's root, named as the scene, with its controller.</summary>
    static T Scene<T>(string name) where T : Component
    {
        // Each scene root is a 640 by 1136 RectTransform at the scene root, carrying the scene's
        // controller.
        return Ui.Rect(name, null, 640, 1136).gameObject.AddComponent<T>();
    }

    static GameObject InitializeScene()
    {
        var init = Scene<InitializeSceneCtrl>("InitializeScene");
        Ui.Views(init, "progressBar", "progressBarValuePercent", "progressBarMessage");
        init.progressBarValue = Ui.Image("progressBarValue", init.progressBar);
        // Unlike the gameplay loading bar's retry, this one starts visible.
        init.btnRetry = Ui.Button("btnRetry", init.transform, init, "OnRetryClicked");
        return Ui.Asset(init.gameObject);
    }

    static GameObject SelectSongScene()
    {
        var select = Scene<SelectSongSceneCtrl>("SelectSongScene");
        // A 600 by 800 vertical-only scroll view whose content starts at zero height.
        var view = Ui.Rect("songScrollView", select.transform, 600, 800);
        var scroll = view.gameObject.AddComponent<ScrollRect>();
        scroll.horizontal = false;
        scroll.viewport = Ui.Rect("viewport", view, 600, 800);
        scroll.content = Ui.Rect("content", scroll.viewport, 600, 0);
        var list = select.songScrollView = view.gameObject.AddComponent<InfinityScrollView>();
        list.scrollRect = scroll;
        list.content = scroll.content;
        // itemSize 100 matches the 100-high song row, and 10 rows are generated.
        list.itemSize = 100;
        list.itemGenerate = 10;
        list.type = InfinityType.VerticleScroll;
        // The row prefab's root click calls OnClick on the row itself, so each clone calls its own
        // row's OnClick.
        var row = Ui.Rect("songItem", null, 600, 100).gameObject.AddComponent<SongItemCtrl>();
        row.lbSongName = Ui.Text("lbSongName", row.transform);
        Ui.Click(row.gameObject, row, "OnClick");
        row.btnLeaderBoard = Ui.Button("leaderboard", row.transform, row, "OnLeaderBoardClicked").gameObject;
        list.prefab = Ui.Asset(row.gameObject);
        // Each button is named after the method it calls on the scene controller.
        foreach (var method in new[] { "OnShowCharacterLayer", "ShowAds", "ShowAds2" })
        {
            Ui.Button(method, select.transform, select);
        }
        return Ui.Asset(select.gameObject);
    }

    static GameObject SettingScene()
    {
        var setting = Scene<SettingSceneCtrl>("SettingScene");
        var item = Ui.Rect("languageItem", null, 600, 80).gameObject.AddComponent<LanguageItemCtrl>();
        Ui.Views(item, "flagIcon", "languageName");
        // pressIcon is a Text labelled "selected", kept as a GameObject.
        item.pressIcon = Ui.Text("pressIcon", item.transform, "selected").gameObject;
        Ui.Click(item.gameObject, item, "OnClick");
        setting.languageItemPrefab = Ui.Asset(item.gameObject);
        setting.languageContent = Ui.Rect("languageContent", setting.transform, 600, 400);
        setting.soundToggle = Toggle("soundToggle", setting.transform);
        setting.musicToggle = Toggle("musicToggle", setting.transform);
        Ui.Button("OnBackClicked", setting.transform, setting);
        // The statistic layer starts hidden; statisticBtn targets the layer's Show, not the
        // setting controller.
        var statistic = Ui.Add<StatisticLayerCtrl>("statisticLayer", setting.transform, false);
        Ui.Views(statistic, "lbGamePlay", "lbBestScore", "lbAverageScore", "lbTotalScore", "lbTotalDiamond", "lbTotalBall", "lbTotalRoad", "lbTotalSwitches");
        Ui.Button("OnCloseClicked", statistic.transform, statistic);
        Ui.Button("statisticBtn", setting.transform, statistic, "Show");
        return Ui.Asset(setting.gameObject);
    }

    static ToggleCustom Toggle(string name, Transform parent)
    {
        var toggle = Ui.Add<ToggleCustom>(name, parent);
        Ui.Views(toggle, "lbToggle", "btnSprite", "OnSprite", "OffSprite");
        // A click anywhere on the toggle's root calls OnChangeStatus.
        Ui.Click(toggle.gameObject, toggle, "OnChangeStatus");
        return toggle;
    }

    static GameObject ShopScene(MainGameManager manager)
    {
        var premium = Scene<PremiumLayerCtrl>("ShopScene");
        premium.btnRestore = Ui.Button("btnRestore", premium.transform, premium, "OnRestoreClicked").gameObject;
        Ui.Button("OnBuyPremiumClicked", premium.transform, premium);
        Ui.Text("lbTitle", premium.transform, "Premium: no ads");
        // Back points at the scene's MainGameManager, which lies outside this prefab, so clones
        // keep that same reference; "SelectSongScene" is passed as OpeneScene's first argument.
        Ui.Button("btnBack", premium.transform, manager, "OpeneScene", "SelectSongScene");
        return Ui.Asset(premium.gameObject);
    }

    static HUDSceneCtrl Hud(GameObject premiumLayer)
    {
        // The HUD starts inactive at the scene root.
        var hud = Ui.Add<HUDSceneCtrl>("HUD", null, false);
        var t = hud.transform;
        Ui.Views(hud, "profileHUD", "lbLife", "lifeCountDownObj", "CGMessage", "lbMessage", "infinityHeartObj", "normalHeartObj");
        hud.lifeCountDownFill = Ui.Image("lifeCountDownFill", hud.lifeCountDownObj.transform);
        hud.lifeCountDownObj.SetActive(false);
        // lbHeartDuration goes under the infinityHeartObj that Views just created, read back by
        // field name.
        Ui.Set(hud, "lbHeartDuration", Ui.Text("lbHeartDuration", Ui.Field<GameObject>(hud, "infinityHeartObj").transform));
        hud.CGMessage.alpha = 0;
        hud.settingBtn = Ui.Button("settingBtn", t, hud, "OnSettingClicked").gameObject;
        foreach (var method in new[] { "OnBuyDiamondClicked", "ShowBuyDiamondLayer", "PlayPreviousSong" })
        {
            Ui.Button(method, t, hud);
        }
        hud.premiumLayerPrefab = premiumLayer;
        // The diamond layer is its own prefab, kept by the HUD and not placed under it.
        var diamond = Ui.Rect("buyDiamondLayer", null).gameObject.AddComponent<BuyDiamondLayerCtrl>();
        Ui.Views(diamond, "content");
        // A y scale of 0 leaves the content collapsed vertically.
        diamond.content.localScale = new Vector3(1, 0, 1);
        foreach (var method in new[] { "OnWatchVideoReward", "OnGetMore", "Hide" })
        {
            Ui.Button(method, diamond.content, diamond);
        }
        hud.buyDiamondLayerPrefab = Ui.Asset(diamond.gameObject);

        var board = Layer<LeaderBoardUICtrl>(hud, "leaderBoardUICtrl", "OnCloseClicked");
        Ui.Views(board, "lbSongName", "lbBestStar", "lbBestScore");
        var characters = Layer<CharacterLayerCtrl>(hud, "characterLayerCtrl", "OnHide");
        characters.content = Ui.Rect("content", characters.transform, 600, 600);
        // The row root carries both a Text and a Button, the two components CharacterLayerCtrl
        // reads from each clone.
        var row = Ui.Rect("characterItem", null, 600, 80).gameObject;
        row.AddComponent<Text>();
        row.AddComponent<Button>();
        characters.rowPrefab = Ui.Asset(row);
        var giftSong = Layer<GiftSongCtrl>(hud, "giftSongCtrl", "PlaySong", "OnBack");
        Ui.Views(giftSong, "titleTMP", "songNameTMP", "itemBg");
        // Three sprites, named songBg0 to songBg2.
        Ui.Set(giftSong, "backgrounds", Sprites("songBg", 3));
        var giftCharacter = Layer<GiftCharacterCtrl>(hud, "giftCharacterCtrl", "Equip", "OnBack");
        Ui.Views(giftCharacter, "titleTMP", "avatarCharacter", "nameCharacterTMP", "starUnclockTMP");
        Ui.Set(giftCharacter, "iconCharacter", Sprites("character", 3));
        Ui.Views(Layer<NoticeUnlockCtrl>(hud, "noticeUnlockCtrl", "OnHide"), "nameSongTMP", "bgItemSong", "panelStar", "panelLock");
        // The Android permission layer gets allow and deny buttons and a fixed question text.
        var permission = Layer<PermissionAndroidLayerCtrl>(hud, "permissionAndroidLayerCtrl", "OnAllowClicked", "OnDenyClicked");
        Ui.Text("lbMessage", permission.transform, "Allow the game to read your storage?");
        return hud;
    }

    /// <summary>An inactive layer of the HUD, set into the HUD's field of that name, with buttons.</summary>
    static T Layer<T>(HUDSceneCtrl hud, string field, params string[] buttons) where T : Component
    {
        // The child's name equals the HUD field it fills; it starts inactive.
        var layer = Ui.Add<T>(field, hud.transform, false);
        Ui.Set(hud, field, layer);
        foreach (var method in buttons)
        {
            Ui.Button(method, layer.transform, layer);
        }
        return layer;
    }

    static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            // Names run from name0 to name(count - 1), so a count of 0 gives an empty array.
            sprites[i] = Ui.Sprite(name + i);
        }
        return sprites;
    }
}
