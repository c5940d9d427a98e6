using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evvezo.Data;
using Evvezo.Utils;
using NAudio.Midi;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Gameplay through the example's scenes and the player loop: the first song ("Warm Up") chosen
/// from the song list, its run tapped on the chart's notes.
/// </summary>
[Collection("Engine")]
public class GamePlayTests
{
    ResultCtrl result;

    static RoadPoints Road
    {
        get { return RoadManager.Instance.RoadPoint; }
    }

    static int LastTap
    {
        get { return Road.Count - 2; }
    }

    /// <summary>Start-up to the song list (lives left as given), then a click on the first row.</summary>
    void ChooseSong(int lives = 10, string configUrl = null)
    {
        Start(NewFolder(), configUrl);
        Profile.live = lives;
        result = PlayFirstSong();
    }

    static List<NoteData> Chart()
    {
        List<NoteData> notes = null;
        byte[] bytes = File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "Songs", "song0.mid"));
        NoteGeneration.LoadFileContent(bytes, Difficulty.Hard, n => notes = n, Assert.Fail);
        return notes;
    }

    /// <summary>The time of the first star's milestone.</summary>
    static float FirstStar()
    {
        List<NoteData> notes = Chart();
        return notes[(int)(notes.Count * 0.3f)].timeAppear;
    }

    /// <summary>The first point past the first star's milestone: a run tapped only up to it falls there.</summary>
    static int AfterFirstStar()
    {
        float star = FirstStar();
        return Enumerable.Range(1, LastTap).First(k => float.Parse(Road.pointObj[k].name) > star);
    }

    void AssertEndless()
    {
        Assert.Equal(1.25f, RoadManager.Instance.pitchRate);
        Assert.Equal(5f, PlayerInput.Instance.Controller.runSpeed);
        Assert.Equal(1f, result.startWindow.alpha);
    }

    [Fact]
    public void ChosenSongLoadsAndShowsTheStartWindow()
    {
        ChooseSong();
        Assert.Equal("Warm Up", result.lbSong.text);
        Assert.Equal(1f, result.startWindow.alpha);
        Assert.Equal(9, Profile.live);
        Assert.False(GameManager.Instance.loadingBar.gameObject.activeSelf);
        Assert.Equal("Loading...100%", GameManager.Instance.loadingBar.progressBarValuePercent.text);
        Assert.True(FileUtilities.IsFileExist("0_song0.mid"));
        // The start point, a point per note, less the two before each of the first two stars.
        List<NoteData> notes = Chart();
        Assert.Equal(notes.Count - 3, Road.Count);
        Assert.Subset(notes.Select(n => n.timeAppear.ToString()).ToHashSet(), Road.pointObj.Skip(1).Select(p => p.name).ToHashSet());
    }

    [Fact]
    public void TappedRunWinsAndEntersEndlessMode()
    {
        ChooseSong();
        Click("StartGame");
        Tap(1, LastTap);
        Assert.Equal((LastTap * 5).ToString(), result.ScoreText.text);
        Engine.Run(2f);
        AssertEndless();
        Assert.NotNull(Shown("endLessTitle"));
    }

    [Fact]
    public void FallWithoutContinueShowsTheFinalResult()
    {
        ChooseSong();
        Click("StartGame");
        Engine.Run(3f);
        Assert.False(result.btnContinue.activeSelf);
        Assert.True(result.btnRestart.activeSelf);
        Assert.Equal("Completed: 0%", result.completePercent.text);
        Assert.Equal(1, Profile.gameData.totalGamePlay);

        // Restarted, past the first star: the continue is offered and skipped.
        Click("btnRestart");
        Click("StartGame");
        Tap(1, AfterFirstStar() - 1);
        Engine.Run(2f);
        Assert.True(result.btnContinue.activeSelf);
        Click("SkipContinue");
        Assert.True(result.btnRestart.activeSelf);
        Assert.Equal(new[] { true, false, false }, result.activeStars.Select(s => s.activeSelf));
        Assert.Matches("Completed: [1-9][0-9]%", result.completePercent.text);
        PlayerDataService.Instance.Init();
        Assert.Equal(2, Profile.gameData.totalGamePlay);
        Assert.Equal(1, PlayerDataService.Instance.GetSongResult(0).star);

        // Restarted after that result: the new run counts its score from 0.
        Click("btnRestart");
        Click("StartGame");
        Tap(1, 3);
        Assert.Equal("15", result.ScoreText.text);
    }

    [Fact]
    public void FallWithContinueRespawnsAtTheLastMilestone()
    {
        ChooseSong();
        Click("StartGame");
        int after = AfterFirstStar();
        Tap(1, after - 1);
        Engine.Run(2f);
        Assert.Equal("FAIL", result.resultTitle.text);
        Assert.True(result.btnContinue.activeSelf);
        Click("btnContinue");
        Engine.Run(2f);
        float star = FirstStar();
        PointObj stone = Object.FindObjectsOfType<PointObj>().Single(p => p.tag == "MileStone" && p.name == star.ToString());
        Assert.True(Vector3.Distance(stone.transform.position, PlayerInput.Instance.transform.position) < 0.01f);
        Assert.Equal(star, RoadManager.Instance.CurAudio.time);
        Assert.Equal(1f, result.startWindow.alpha);
        Click("StartGame");
        Tap(after, LastTap);
        Engine.Run(2f);
        AssertEndless();
    }

    [Fact]
    public void FifthStringNotesGetNoPointYetTheRoadKeepsTimeAndTheStars()
    {
        // The first song's chart with its first star's note and its eighth note on the fifth string.
        string folder = NewFolder(), songs = Path.Combine(Application.streamingAssetsPath, "Songs");
        MidiFile midi = new MidiFile(Path.Combine(songs, "song0.mid"), false);
        List<NoteOnEvent> notes = midi.Events.SelectMany(t => t).OfType<NoteOnEvent>().Where(n => n.Velocity > 0 && n.NoteNumber >= 84 && n.NoteNumber <= 88).OrderBy(n => n.AbsoluteTime).ToList();
        notes[(int)(notes.Count * 0.3f)].NoteNumber = 88;
        notes[7].NoteNumber = 88;
        MidiFile.Export(Path.Combine(folder, "chart.mid"), midi.Events);
        ChooseSong(10, NewerSongConfig(folder, "id\tsongName\tsinger\tisLocal\turlSongData\turlNoteData\tisCameraRotate\troadID\tbgID\n" +
            "0\tChart\tTester\tfalse\t" + Url(Path.Combine(songs, "song0.wav")) + "\t" + Url(Path.Combine(folder, "chart.mid")) + "\tfalse\t0\t0\n"));
        // The start point, a point per note but the eighth, less the two before each of the first two
        // stars; each as far from the one before as the run speed (4) goes between their notes.
        Assert.Equal(notes.Count - 4, Road.Count);
        for (int k = 2; k < Road.Count; k++)
        {
            float gap = float.Parse(Road.pointObj[k].name) - float.Parse(Road.pointObj[k - 1].name);
            Assert.Equal(4 * gap, Vector3.Distance(Road.points[k], Road.points[k - 1]), 0.01f);
        }
        Click("StartGame");
        Tap(1, LastTap);
        Engine.Run(2f);
        AssertEndless();
    }

    [Fact]
    public void PauseAndResume()
    {
        ChooseSong();
        Click("StartGame");
        // The first point always turns, so the runner is on the road while paused.
        Tap(1, 1);
        Click("PauseGame");
        Vector3 at = PlayerInput.Instance.transform.position;
        float time = RoadManager.Instance.CurAudio.time;
        Engine.Run(2f);
        Assert.Equal(1f, result.pauseWindow.alpha);
        Assert.False(PlayerInput.Instance.gesture.enabled);
        Assert.Equal(at, PlayerInput.Instance.transform.position);
        Assert.Equal(time, RoadManager.Instance.CurAudio.time);
        Click("ResumeGame");
        Tap(2, LastTap);
        Engine.Run(2f);
        AssertEndless();
    }

    /// <summary>A fourth song, not bundled, whose audio is missing or whose chart is not MIDI: chosen, it fails with retry.</summary>
    [Theory]
    [InlineData("missing.wav", "song0.mid")]
    [InlineData("song0.wav", "song1.wav")]
    public void FailedSongDownloadOrChartShowsRetry(string audio, string chart)
    {
        string data = NewFolder(), songs = Path.Combine(Application.streamingAssetsPath, "Songs");
        Start(data, NewerSongConfig(data, BundledSongsAnd("3\tFetched\tTester\tfalse\t" + Url(Path.Combine(songs, audio)) + "\t" + Url(Path.Combine(songs, chart)) + "\tfalse\t0\t0\n")));
        Click("item_3");
        Engine.Run(4f);
        Assert.NotNull(Shown("btnRetry"));
        Assert.Equal("Download failed.", GameManager.Instance.loadingBar.progressBarMessage.text);
    }

    [Fact]
    public void NoLifeLeftShowsMessage205AndLoadsNothing()
    {
        ChooseSong(0);
        Assert.Equal(SingletonMono<CyraraLocalization>.Instance.GetString(205), HUDSceneCtrl.Instance.lbMessage.text);
        Assert.Null(Object.FindObjectOfType<GameManager>());
        Assert.Equal(0, Profile.live);
    }
}
