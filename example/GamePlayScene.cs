/*
 * Builds the gameplay scene from placeholder objects in a set order. Result comes first because
 * both GameManager and the runner hold its ResultCtrl. The runner comes before the road, because
 * RoadManager keeps it. The camera comes before the road, because the road's progress bar hangs
 * under it. One layer number, RoadLayer, ties together the road line prefab, the start ground and
 * the runner's groundMask, so the runner only treats those as ground.
 */
using Spine.Unity;
using TouchScript.Gestures;
using UnityEngine;

/// <summary>
/// The engine scene "GamePlay", built in code as the scene holds it: GameManager with the loading
/// bar and the result screens, RoadManager with its prefabs, the runner, the follow camera and a
/// SoundPalette. Sizes fit the road's rules at the bundled config's BASE_PLAYER_SPEED (4): a run
/// tapped on the notes stays on the road, a missed tap runs off it.
/// </summary>
public static class GamePlayScene
{
    /// <summary>The road's layer: the runner's groundMask covers it and nothing else.</summary>
    const int RoadLayer = 8;

    public static void Build()
    {
        // The root canvas, 640 by 1136, parents both the result screens and the loading bar.
        var canvas = Ui.Rect("Canvas", null, 640, 1136);
        var result = Result(canvas);
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.resultCtrl = result;
        manager.loadingBar = Ui.Add<LoadingCtrl>("loadingBar", canvas);
        // Views creates a child per named field, typed by the field, so progressBar must exist
        // before the value image is placed under it.
        Ui.Views(manager.loadingBar, "progressBar", "progressBarValuePercent", "progressBarMessage");
        manager.loadingBar.progressBarValue = Ui.Image("progressBarValue", manager.loadingBar.progressBar);
        // Retry starts hidden; its click calls the manager's Redownload with that method's default
        // arguments.
        manager.loadingBar.btnRetry = Ui.Button("btnRetry", manager.loadingBar.transform, manager, "Redownload", active: false);

        // Player needs the ResultCtrl built above, and its PlayerInput is handed to Road as the
        // road's player.
        var player = Player(result);
        var camera = new GameObject("Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<Animator>();
        var follow = camera.AddComponent<FollowCamera>();
        follow.target = player.transform;
        follow.offset = new Vector3(0, 0, -10);
        // The camera's transform is passed so the road's progress bar is parented to the camera
        // and moves with the view.
        Road(player, camera.transform);
        // Each scene gets its own SoundPalette, built the same way as the menu's.
        MenuScene.Palette();

        // The ground under the start point, where the runner waits while the song loads.
        var start = Ui.Go("StartGround");
        // With RoadLayer at 8, the runner's mask 1 << 8 is 256, which selects this layer alone, so
        // the runner stands on this box until the road exists.
        start.layer = RoadLayer;
        start.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
    }

    /// <summary>
    /// Builds the result, pause and start screens plus the bpm, leaderboard and end animations, all
    /// owned by one ResultCtrl.
    /// </summary>
    static ResultCtrl Result(Transform canvas)
    {
        var r = Ui.Add<ResultCtrl>("resultCtrl", canvas);
        Ui.Views(r, "window", "pauseWindow", "startWindow", "ScoreText");
        // All three groups start invisible and ignore raycasts, so none shows or catches taps
        // until ResultCtrl changes them.
        foreach (var group in new[] { r.window, r.pauseWindow, r.startWindow })
        {
            group.alpha = 0;
            group.blocksRaycasts = false;
        }
        // Ui.Set reaches private fields through reflection, as a saved scene would.
        Ui.Set(r, "endLessTitle", Ui.Go("endLessTitle", r.transform, false));
        Ui.Button("PauseGame", r.transform, r);

        var w = r.window.transform;
        r.resultTitle = Ui.Text("resultTitle", w);
        r.completePercent = Ui.Text("completePercent", w);
        r.activeStars = new GameObject[3];
        // Three inactive stars, activeStar0 to activeStar2, in the array's index order.
        for (int i = 0; i < 3; i++)
        {
            r.activeStars[i] = Ui.Go("activeStar" + i, w, false);
        }
        // The end-screen buttons start hidden and are stored as GameObjects so they can be shown
        // or hidden by the controller.
        r.btnContinue = Ui.Button("btnContinue", w, r, "ContinueGame", active: false).gameObject;
        r.btnRestart = Ui.Button("btnRestart", w, r, "ResetGame", active: false).gameObject;
        r.btnEndless = Ui.Button("btnEndless", w, r, "EnterEndlessMode", active: false).gameObject;
        r.btnLeaderBoard = Ui.Button("btnLeaderBoard", w, r, "OnClickLeaderBoard", active: false).gameObject;
        r.continueCountObj = Ui.Rect("continueCountObj", w).gameObject;
        r.continueCountDownFill = Ui.Image("continueCountDownFill", r.continueCountObj.transform);
        r.continueCountDownText = Ui.Text("continueCountDownText", r.continueCountObj.transform);
        // With no method given, the button's name is the method it calls on r.
        Ui.Button("SkipContinue", w, r);
        Ui.Button("BackToMainMenu", w, r);
        Ui.Set(r, "playAnimation", Ui.Go("playAnimation", w).AddComponent<SkeletonAnimation>());

        Ui.Button("ResumeGame", r.pauseWindow.transform, r);
        r.lbSong = Ui.Text("lbSong", r.startWindow.transform);
        r.lbTapToStart = Ui.Text("lbTapToStart", r.startWindow.transform, "Tap to start");
        Ui.Button("StartGame", r.startWindow.transform, r);

        // The bpm effect gets two anchor points and two hidden skeleton graphics, paired by index.
        var bpm = Ui.Add<ShowAnimBpm>("showAnimBpm", r.transform);
        Ui.Set(bpm, "pointTransform", new Transform[] { Ui.Rect("bpmPoint0", bpm.transform), Ui.Rect("bpmPoint1", bpm.transform) });
        Ui.Set(bpm, "skeletonGraphic", new[] { Ui.Add<SkeletonGraphic>("bpmAnim0", bpm.transform, false), Ui.Add<SkeletonGraphic>("bpmAnim1", bpm.transform, false) });
        Ui.Set(r, "showAnimBpm", bpm);
        // The leaderboard starts inactive; its close button calls the board's own OnCloseClicked.
        var board = Ui.Add<LeaderBoardUICtrl>("leaderBoardUICtrl", r.transform, false);
        Ui.Views(board, "lbSongName", "lbBestStar", "lbBestScore");
        Ui.Button("OnCloseClicked", board.transform, board);
        Ui.Set(r, "leaderBoardUICtrl", board);
        return r;
    }

    static PlayerInput Player(ResultCtrl result)
    {
        var go = new GameObject("Player");
        // Gravity is off, so the body does not fall on its own between ground contacts.
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        go.AddComponent<Animator>();
        var controller = go.AddComponent<PlayerController>();
        controller.primaryCollider = go.AddComponent<CircleCollider2D>();
        controller.primaryCollider.radius = 0.3f;
        // The longest a jump lasts: straight gaps of about 2 units (half a second) are jumped.
        controller.jumpDuration = 0.5f;
        // The same 1 << 8 mask that the start ground and road line fall under.
        controller.groundMask = 1 << RoadLayer;
        controller.runAnim = "run";
        controller.jumpAnim = "jump";
        controller.deadAnim = "dead";
        controller.skeletonAnimation = Ui.Go("skeleton", go.transform).AddComponent<SkeletonAnimation>();
        var input = go.AddComponent<PlayerInput>();
        // The TapGesture on the runner is the one Program's "tap" command finds and fires.
        input.gesture = go.AddComponent<TapGesture>();
        // "default" matches the NameSkin of the menu's single starting character.
        input.skins = new[] { "default" };
        // The milestone glide moves 1 / timeToReach units a second: the run speed of 4.
        input.timeToReach = 0.25f;
        Ui.Set(input, "resultCtrl", result);
        return input;
    }

    /// <summary>
    /// Sets up RoadManager with its player, point and milestone prefabs, line prefab, materials,
    /// sprites and the camera-borne progress bar.
    /// </summary>
    static void Road(PlayerInput player, Transform camera)
    {
        var road = new GameObject("RoadManager").AddComponent<RoadManager>();
        road.player = player;
        road.pointHolder = Ui.Go("pointHolder", road.transform).transform;
        // Each prefab array holds one shared prefab three times, so every slot spawns the same
        // object.
        road.pointPrefabs = Three(Point("Point"));
        road.mileStonePrefabs = Three(Point("MileStone"));
        road.linePrefab = new GameObject("line").AddComponent<LineRenderer>();
        // The line sits on RoadLayer so the runner's groundMask counts it as ground.
        road.linePrefab.gameObject.layer = RoadLayer;
        Ui.Go("endCap", road.linePrefab.transform, false);
        Ui.Asset(road.linePrefab.gameObject);
        // Two distinct materials, each repeated in all three slots of its array.
        road.materials = Three(new Material(Shader.Find("Sprites/Default")));
        road.materialSmall = Three(new Material(Shader.Find("Sprites/Default")));
        Ui.Set(road, "endPointLine", Three(Ui.Sprite("endPointLine")));
        Ui.Set(road, "starNormalSprite", Ui.Sprite("starNormal"));
        road.starActiveSprite = Ui.Sprite("starActive");

        var bar = Ui.Go("progressBar", camera);
        road.linePercent = Ui.Go("linePercent", bar.transform).AddComponent<SpriteRenderer>();
        // Zero width with a height of 0.2, so the fill starts empty.
        road.linePercent.size = new Vector2(0, 0.2f);
        road.milestones = new SpriteRenderer[3];
        for (int i = 0; i < 3; i++)
        {
            road.milestones[i] = Ui.Go("milestone" + i, bar.transform).AddComponent<SpriteRenderer>();
        }
    }

    /// <summary>A road point prefab tagged tag: a trigger with the arrow and decoration views.</summary>
    static GameObject Point(string tag)
    {
        var go = new GameObject(tag);
        go.tag = tag;
        var trigger = go.AddComponent<CircleCollider2D>();
        // A trigger reports overlaps without blocking the runner's body.
        trigger.isTrigger = true;
        trigger.radius = 0.3f;
        var point = go.AddComponent<PointObj>();
        Ui.Views(point, "spriteLeft", "spriteRight", "spriteJump", "spriteJumpBoth", "render", "arrow", "decorationAnim", "skeletonAnimation");
        // The decoration starts hidden.
        point.decorationAnim.SetActive(false);
        return Ui.Asset(go);
    }

    /// <summary>
    /// Returns one reference three times, not three copies.
    /// </summary>
    static T[] Three<T>(T item)
    {
        return new[] { item, item, item };
    }
}
