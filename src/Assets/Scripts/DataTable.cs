/*
 * Loads every save value at Awake: start_data and character_data give the defaults, then each
 * wrapper field reads its stored value from MD5Prefs or falls back to them. BoyNames and
 * EndingScore come from the character rows only, not from storage. getAllData packs every key in
 * keys into one string; setAllData writes or deletes each of those keys from such a string,
 * reloads all fields and raises OnDataLoaded.
 */
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using SaveDataType;

// The save data: every value is kept in MD5Prefs under the key named after its member.
public class DataTable : Singleton<DataTable>
{
    private const string dataPath = "xml/data/savedata/";
    /// <summary>
    /// Sizes the per-boy arrays and the BoyNames and EndingScore copies.
    /// </summary>
    private const int boyCount = 5;
    private const int slotCount = 6;  // set, hair, top, bottom, acc, face (ShopManager.getSlotIdx)

    /// <summary>
    /// Stored under the fixed keys EventFlowState and EventFlowChoiceIdx, which the keys list names
    /// by hand, so the two must change together.
    /// </summary>
    public class mEventFlow
    {
        public enum FlowState { none, play, choice }

        private mHideInt _state = new mHideInt("EventFlowState");
        private mHideInt _choiceIdx = new mHideInt("EventFlowChoiceIdx");

        public FlowState State
        {
            // The stored int is cast straight to the enum: 0 none, 1 play, 2 choice; any other
            // number gives an unnamed value.
            get { return (FlowState)_state.data; }
            set { _state.data = (int)value; }
        }

        public int ChoiceIdx
        {
            get { return _choiceIdx.data; }
            set { _choiceIdx.data = value; }
        }

        public void delete()
        {
            _state.delete();
            _choiceIdx.delete();
        }
    }

    // start_data: one row; character_data: one row per character in chIdx order (0 = heroine, 1..5 = boys).
    private class StartData
    {
        public int Gold;
        /// <summary>
        /// Default for IsSound when nothing is stored; Gold's default also comes from this row.
        /// </summary>
        public bool IsSound = true;
    }

    private class CharacterData
    {
        public string Name = string.Empty;
        public string EndingScore = "0";
        /// <summary>
        /// Comma-separated item IDs by slot, turned into a table row by slots().
        /// </summary>
        public string Daily = string.Empty;
        public string Hanbok = string.Empty;
    }

    /// <summary>
    /// Because the key is nameof the field, renaming a field changes its storage key; the keys list
    /// uses the same nameof, so export follows it, but saves already made stay under the old key.
    /// </summary>
    public mBool IsSound = new mBool(nameof(IsSound));
    public mBool IsCompletePrologue = new mBool(nameof(IsCompletePrologue));
    public mBool IsCompleteReview = new mBool(nameof(IsCompleteReview));
    public mHideInt Gold = new mHideInt(nameof(Gold));
    public mHideInt VideoCount = new mHideInt(nameof(VideoCount));
    public mString VideoTime = new mString(nameof(VideoTime));
    public mString DailyGoldTime = new mString(nameof(DailyGoldTime));
    public mString UserName = new mString(nameof(UserName));
    public mString LastName = new mString(nameof(LastName));
    public mString MainChapterKey = new mString(nameof(MainChapterKey));
    public mString MainCheckPointKey = new mString(nameof(MainCheckPointKey));
    public mEventFlow EventFlow = new mEventFlow();
    public mIntArray BoyLikeScores = new mIntArray(nameof(BoyLikeScores), boyCount);
    public mPointList GetLikeScorePoints = new mPointList(nameof(GetLikeScorePoints));
    public mStringList ItemBuyList = new mStringList(nameof(ItemBuyList));
    public mStringList SharedItemList = new mStringList(nameof(SharedItemList));
    public mStringList UnlockIllustList = new mStringList(nameof(UnlockIllustList));
    public mStringList SharedIllustList = new mStringList(nameof(SharedIllustList));
    public mStringList DailyCheckBoxs = new mStringList(nameof(DailyCheckBoxs));
    public mBoolArray IsOpenSecretInterview = new mBoolArray(nameof(IsOpenSecretInterview), boyCount);
    public mBoolArray IsCompleteEnding = new mBoolArray(nameof(IsCompleteEnding), boyCount + 1);  // 0 = normal ending
    public mBoolArray IsCompleteNmDate = new mBoolArray(nameof(IsCompleteNmDate), boyCount);
    public mBoolArray IsCompleteSpDate = new mBoolArray(nameof(IsCompleteSpDate), boyCount);
    /// <summary>
    /// One flag per share event, sized by SNSEvent.shareEventCount.
    /// </summary>
    public mBoolArray IsCompleteSNSEvent = new mBoolArray(nameof(IsCompleteSNSEvent), SNSEvent.shareEventCount);
    public mStringTable EquipTableHanbok = new mStringTable(nameof(EquipTableHanbok));
    public mStringTable EquipTableDaily = new mStringTable(nameof(EquipTableDaily));

    public string[] BoyNames { get; private set; }
    public string[] EndingScore { get; private set; }

    public UnityAction OnDataLoaded;

    /// <summary>
    /// The keys getAllData exports and setAllData overwrites or deletes; a stored value whose key
    /// is not listed here is neither exported nor reset by an import.
    /// </summary>
    private static readonly string[] keys =
    {
        nameof(IsSound), nameof(IsCompletePrologue), nameof(IsCompleteReview), nameof(Gold), nameof(VideoCount),
        nameof(VideoTime), nameof(DailyGoldTime), nameof(UserName), nameof(LastName), nameof(MainChapterKey), nameof(MainCheckPointKey),
        "EventFlowState", "EventFlowChoiceIdx",
        nameof(BoyLikeScores), nameof(GetLikeScorePoints), nameof(ItemBuyList), nameof(SharedItemList), nameof(UnlockIllustList),
        nameof(SharedIllustList), nameof(DailyCheckBoxs), nameof(IsOpenSecretInterview), nameof(IsCompleteEnding),
        nameof(IsCompleteNmDate), nameof(IsCompleteSpDate), nameof(IsCompleteSNSEvent), nameof(EquipTableHanbok), nameof(EquipTableDaily)
    };

    void Awake()
    {
        load();
    }

    private void load()
    {
        // Takes the first row only; start_data must hold at least one row.
        StartData start = XmlParser.Read<StartData>(dataPath + "start_data")[0];
        List<CharacterData> characters = XmlParser.Read<CharacterData>(dataPath + "character_data");

        // IsSound's default applies only when no valid stored value exists.
        IsSound.load(start.IsSound);
        IsCompletePrologue.load();
        IsCompleteReview.load();
        Gold.load(start.Gold);
        VideoCount.load();
        VideoTime.load();
        DailyGoldTime.load();
        UserName.load();
        LastName.load();
        MainChapterKey.load();
        MainCheckPointKey.load();
        BoyLikeScores.load();
        GetLikeScorePoints.load();
        ItemBuyList.load();
        SharedItemList.load();
        UnlockIllustList.load();
        SharedIllustList.load();
        DailyCheckBoxs.load();
        IsOpenSecretInterview.load();
        IsCompleteEnding.load();
        IsCompleteNmDate.load();
        IsCompleteSpDate.load();
        IsCompleteSNSEvent.load();
        // One default row per character row, so table row i belongs to chIdx i.
        EquipTableHanbok.load(characters.ConvertAll(c => slots(c.Hanbok)).ToArray());
        EquipTableDaily.load(characters.ConvertAll(c => slots(c.Daily)).ToArray());

        BoyNames = new string[boyCount];
        EndingScore = new string[boyCount];
        for (int i = 0; i < boyCount; i++)
        {
            // Boy i reads character row i + 1: BoyNames[0] is row 1's Name.
            BoyNames[i] = characters[i + 1].Name;
            EndingScore[i] = characters[i + 1].EndingScore;
        }
    }

    // Item IDs by slot, comma separated; missing slots are empty.
    private static string[] slots(string itemIDs)
    {
        string[] row = new string[slotCount];
        // Fills first so slots past the given IDs stay empty: "a,b" gives ["a","b","","","",""];
        // IDs past the sixth are dropped, and an empty string gives six empty cells.
        Array.Fill(row, string.Empty);
        string[] ids = itemIDs.Split(',');
        Array.Copy(ids, row, Math.Min(ids.Length, slotCount));
        return row;
    }

    // Every stored value as key#s4#value, joined by #s3#; a value never stored is left out and reads as its default.
    public string getAllData()
    {
        var entries = new List<string>();
        foreach (string key in keys)
        {
            // Values come back without their hash, and a value failing its MD5 check is skipped
            // like a missing one.
            if (MD5Prefs.mHasKey(key)) entries.Add(key + standard.splitStr4 + MD5Prefs.mGetString(key));
        }
        return string.Join(standard.splitStr3, entries);
    }

    public void setAllData(string allData)
    {
        var values = new Dictionary<string, string>();
        foreach (string entry in allData.Split(standard.splitStr3))
        {
            int i = entry.IndexOf(standard.splitStr4);
            // i > 0 skips entries without the separator or with an empty key; a key given twice
            // keeps its last value.
            if (i > 0) values[entry.Substring(0, i)] = entry.Substring(i + standard.splitStr4.Length);
        }
        foreach (string key in keys)
        {
            string value;
            // Keys absent from the string are deleted, so an import replaces the whole save;
            // mSetString hashes each value again.
            if (values.TryGetValue(key, out value)) MD5Prefs.mSetString(key, value);
            else MD5Prefs.mDeleteKey(key);
        }
        // Reloads so the fields match what was just written, then lets listeners refresh.
        load();
        if (OnDataLoaded != null) OnDataLoaded();
    }
}
