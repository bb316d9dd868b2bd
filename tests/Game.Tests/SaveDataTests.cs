/*
 * Sets save values through DataTable and its SaveDataType fields, then reloads them with
 * Engine.Reset and PlayerPrefs.Reload, the way a new launch would, and checks what comes back.
 * SetAll and AssertAll form one pair, used by both the restart test and the cloud string test, so
 * a field added to one needs the same in the other. Fresh wipes PlayerPrefs first so each test
 * starts from default values.
 */
using UnityEngine;
using Xunit;

// The save data through DataTable as the game uses it.
public class SaveDataTests
{
    static DataTable Restart()
    {
        // Tests treat the DataTable returned here as a new launch: every value they check
        // afterwards must have come from PlayerPrefs.
        Engine.Reset();
        PlayerPrefs.Reload();
        return DataTable.Instance;
    }

    static DataTable Fresh()
    {
        PlayerPrefs.DeleteAll();
        return Restart();
    }

    /// <summary>
    /// Every value differs from its default. IsSound false and EventFlow choice stand against the
    /// defaults true and none checked in the first test, so a value that is not saved fails
    /// AssertAll.
    /// </summary>
    static void SetAll(DataTable dt)
    {
        dt.IsSound.data = false;
        dt.IsCompletePrologue.data = true;
        dt.IsCompleteReview.data = true;
        dt.Gold.data = 1234;
        dt.VideoCount.data = 3;
        dt.VideoTime.data = "2024-01-02 03:04:05";
        dt.DailyGoldTime.data = "2024-01-03 00:00:00";
        dt.UserName.data = "길동";
        dt.LastName.data = "홍";
        dt.MainChapterKey.data = "chapter_2";
        dt.MainCheckPointKey.data = "cp_3";
        dt.EventFlow.State = DataTable.mEventFlow.FlowState.choice;
        dt.EventFlow.ChoiceIdx = 4;
        dt.BoyLikeScores.addPoint(1, 15);
        dt.GetLikeScorePoints.savePoints("nm_date_1", 7);
        dt.ItemBuyList.addItem("100001");
        dt.SharedItemList.addItem("100002");
        dt.UnlockIllustList.addItem("illust_1");
        dt.SharedIllustList.addItem("illust_2");
        dt.DailyCheckBoxs.addItem("premium_2");
        dt.IsOpenSecretInterview[0] = true;
        dt.IsCompleteEnding[5] = true;
        dt.IsCompleteNmDate[2] = true;
        dt.IsCompleteSpDate[3] = true;
        dt.IsCompleteSNSEvent[4] = true;
        dt.EquipTableHanbok[0, 2] = "100003";
        dt.EquipTableDaily[3][0] = "200001";   // the row write ShopManager.EquipItem makes
    }

    static void AssertAll(DataTable dt)
    {
        Assert.False(dt.IsSound.data);
        Assert.True(dt.IsCompletePrologue.data);
        Assert.True(dt.IsCompleteReview.data);
        Assert.Equal(1234, dt.Gold.data);
        Assert.Equal(3, dt.VideoCount.data);
        Assert.Equal("2024-01-02 03:04:05", dt.VideoTime.data);
        Assert.Equal("2024-01-03 00:00:00", dt.DailyGoldTime.data);
        Assert.Equal("길동", dt.UserName.data);
        Assert.Equal("홍", dt.LastName.data);
        Assert.Equal("chapter_2", dt.MainChapterKey.data);
        Assert.Equal("cp_3", dt.MainCheckPointKey.data);
        Assert.Equal(DataTable.mEventFlow.FlowState.choice, dt.EventFlow.State);
        Assert.Equal(4, dt.EventFlow.ChoiceIdx);
        Assert.Equal(15, dt.BoyLikeScores[1]);
        Assert.True(dt.GetLikeScorePoints.containPoints("nm_date_1", 7));
        // The false check for 8 makes sure the points are matched by their value and not just by
        // the key.
        Assert.False(dt.GetLikeScorePoints.containPoints("nm_date_1", 8));
        Assert.True(dt.ItemBuyList.ContainsItem("100001"));
        Assert.True(dt.SharedItemList.ContainsItem("100002"));
        Assert.True(dt.UnlockIllustList.ContainsItem("illust_1"));
        Assert.True(dt.SharedIllustList.ContainsItem("illust_2"));
        Assert.True(dt.DailyCheckBoxs.ContainsItem("premium_2"));
        Assert.True(dt.IsOpenSecretInterview[0]);
        Assert.True(dt.IsCompleteEnding[5]);
        Assert.True(dt.IsCompleteNmDate[2]);
        Assert.True(dt.IsCompleteSpDate[3]);
        Assert.True(dt.IsCompleteSNSEvent[4]);
        Assert.Equal("100003", dt.EquipTableHanbok[0, 2]);
        Assert.True(dt.EquipTableDaily.containInRow(3, "200001"));
    }

    [Fact]
    public void EveryValueSurvivesARestart()
    {
        DataTable dt = Fresh();
        Assert.True(dt.IsSound.data);
        Assert.Equal(DataTable.mEventFlow.FlowState.none, dt.EventFlow.State);
        SetAll(dt);

        AssertAll(Restart());
    }

    public class Note { public string text; public int count; }

    [Fact]
    public void AnUnsetStringOfAClassOrATableRowIsSavedAndReadBackUnset()
    {
        Fresh();
        // text is left null. The checks below show that a null string is read back as null and not
        // as an empty string.
        new SaveDataType.mClass<Note>("note").setClass(new Note { count = 2 });
        new SaveDataType.mClassTable<Note>("notes", "noteKeys").addItem("a", new Note { count = 3 });

        // A new object with the same keys and an explicit load reads what the first one stored,
        // without any restart.
        var note = new SaveDataType.mClass<Note>("note");
        note.load();
        Assert.Equal((null, 2), (note.getClass().text, note.getClass().count));
        var notes = new SaveDataType.mClassTable<Note>("notes", "noteKeys");
        notes.load();
        Assert.Equal((null, 3), (notes["a"].text, notes["a"].count));
    }

    [Fact]
    public void TamperedValueReadsAsAbsent()
    {
        DataTable dt = Fresh();
        int startGold = dt.Gold.data;
        dt.Gold.data = 500;
        dt.UserName.data = "길동";
        PlayerPrefs.SetString("Gold", PlayerPrefs.GetString("Gold") + "0");   // 5000 gold, its MD5 left as it was
        PlayerPrefs.SetString("UserName", PlayerPrefs.GetString("UserName") + "x");

        dt = Restart();
        // A value whose stored text no longer matches reads as its default: startGold, taken
        // before any write, and an empty user name.
        Assert.Equal(startGold, dt.Gold.data);
        Assert.Equal(string.Empty, dt.UserName.data);
    }

    [Fact]
    public void CloudStringRoundTrips()
    {
        DataTable dt = Fresh();
        SetAll(dt);
        string cloud = dt.getAllData();

        dt = Fresh();
        bool loaded = false;
        // OnDataLoaded must fire when setAllData finishes.
        dt.OnDataLoaded += () => loaded = true;
        dt.setAllData(cloud);

        Assert.True(loaded);
        AssertAll(dt);
        // Writing the string back and reading it again gives the same string. The values also
        // survive a restart, so setAllData stores them in PlayerPrefs as well.
        Assert.Equal(cloud, dt.getAllData());
        AssertAll(Restart());
    }
}
