/*
 * Checks the config tables that parse tab-separated text whose first row names the columns, and
 * then the string, time and list helpers. Each table test feeds a literal block to
 * AppendConfigFromData and queries the parsed rows; every block but the last IAP one must be
 * accepted.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class ConfigTableTests
{
    [Fact]
    public void SongDataFindsSongsByIdAndFallsBackToSongZero()
    {
        ConfigSongData songs = new ConfigSongData();
        Assert.True(songs.AppendConfigFromData("id\tsongName\tsinger\tisLocal\turlSongData\turlNoteData\tisCameraRotate\troadID\tbgID\n"
            + "0\tIntro\tAn\ttrue\ta.mp3\ta.mid\tfalse\t1\t0\n1\tSecond\tBo\tfalse\tb.mp3\tb.mid\ttrue\t2\t0\n"));
        Assert.Equal(2, songs.GetSongData().Count);
        Assert.Equal("Second", songs.GetSongDataById(1).songName);
        Assert.True(songs.GetSongDataById(1).isCameraRotate);
        // Ids 3 and -1 have no row, so the lookup falls back to song 0, "Intro", rather than
        // returning null.
        Assert.Equal("Intro", songs.GetSongDataById(3).songName);
        Assert.Equal("Intro", songs.GetSongDataById(-1).songName);
    }

    [Fact]
    public void UserLevelAnswersLevelsAndLevelUps()
    {
        ConfigUserLevel levels = new ConfigUserLevel();
        Assert.True(levels.AppendConfigFromData("level\texpTotal\n1\t0\n2\t100\n3\t300\n4\t600\n"));
        // Level 9 is above the highest row, so the lookup gives the top row, level 4.
        Assert.Equal(4, levels.GetConfigUserByLevel(9).level);
        Assert.Equal(300, levels.GetConfigUserByLevel(3).expTotal);
        ConfigUserLevelItem first = levels.GetConfigUserByLevel(1);
        Assert.Equal(1, first.level);
        Assert.Equal(0, first.expTotal);
        Assert.Equal(2, levels.GetTotalLevelUpAfterAddExp(150, 1));
        Assert.Equal(2, levels.GetTotalLevelUpAfterAddExp(350, 2));
    }

    [Fact]
    public void RoadDataCountsAndListsRoadsByLevel()
    {
        ConfigRoadData roads = new ConfigRoadData();
        // The "// comment" line and the blank line are not rows, so only the four roads are
        // counted.
        Assert.True(roads.AppendConfigFromData("id\tname\tlevelUnlock\troadModelId\n// comment\n1\tGrass\t1\t0\n\n2\tSand\t3\t1\n3\tIce\t3\t2\n4\tLava\t5\t3\n"));
        Assert.Equal(4, roads.count);
        // Roads whose levelUnlock is at most 3 are Grass, Sand and Ice, which makes 3.
        Assert.Equal(3, roads.GetNumberRoadUserHaveByLevel(3));
        // This list holds only the roads unlocked at exactly level 3, which are ids 2 and 3, so
        // level 2, which unlocks nothing, gives an empty list.
        Assert.Equal(new[] { 2, 3 }, roads.GetRoadListByLevel(3));
        Assert.Empty(roads.GetRoadListByLevel(2));
    }

    [Fact]
    public void IapDataSortsProductsByType()
    {
        ConfigIAPData iap = new ConfigIAPData();
        // GIFT is counted as a row but goes into none of the three product lists.
        Assert.True(iap.AppendConfigFromData("productID\ttype\nlives\tCONSUMABLE\nads\tNON_CONSUMABLE\nvip\tSUBSCRIPTIONS\ngift\tGIFT\n"));
        Assert.Equal(4, iap.count);
        Assert.Equal(new[] { "lives" }, iap.consumableProductIDs);
        Assert.Equal(new[] { "ads" }, iap.nonConsumableProductIDs);
        Assert.Equal(new[] { "vip" }, iap.subscriptionProductIDs);
        // A row without a type column makes the whole append report failure.
        Assert.False(new ConfigIAPData().AppendConfigFromData("productID\ttype\nno-type-column\n"));
    }

    [Fact]
    public void SanitizeStripsVietnameseAccents()
    {
        Assert.Equal("Tieng Viet Dep", "Tiếng Việt Đẹp".Sanitize());
    }

    [Fact]
    public void TimeHelperFormatsSecondsAndConvertsMilliseconds()
    {
        // 3725 seconds is 1 h 2 min 5 s, so an hours field appears; 125 s is under an hour and
        // shows only minutes and seconds.
        Assert.Equal("01 : 02 : 05", TimeHelper.ConverSecondToText(3725));
        Assert.Equal("02 : 05", TimeHelper.ConverSecondToText(125));
        // 90000 ms is 90 seconds by default, or 1.5 when "minute" is the unit asked for.
        Assert.Equal(90, TimeHelper.ConvertTime(90000));
        Assert.Equal(1.5, TimeHelper.ConvertTime(90000, "minute"));
    }

    [Fact]
    public void ShuffleKeepsTheSameItems()
    {
        List<int> items = Enumerable.Range(1, 20).ToList();
        items.Shuffle();
        // Sorting the shuffled list checks that it is a permutation, whatever order the shuffle
        // produced.
        Assert.Equal(Enumerable.Range(1, 20), items.OrderBy(i => i));
    }
}
