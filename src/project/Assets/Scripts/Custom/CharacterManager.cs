using System.Collections.Generic;
using UnityEngine;

public class CharacterManager : Singleton<CharacterManager>
{
    /// <summary>
    /// One row of look_item_data. A single ItemID can have several rows, one for each character and
    /// part.
    /// </summary>
    public class LookItemMetaData
    {
        public int ChIdx;
        public string ItemID = string.Empty;
        public string PartsName = string.Empty;
        public string resImage = string.Empty;
    }


    private const string commonXmlPath = "xml/data/character/";
    public Dictionary<string /*ItemID*/, List<LookItemMetaData>> LookItemData = null;
    private Dictionary<int /*ChIdx*/, List<BlueCharacter>> ManagedCharacters = null;

    void Awake() { Init(); }

    /// <summary>
    /// 애니매이션 파츠 이미지 변경 관련 Meta 데이터 초기화
    /// </summary>
    private void Init()
    {
        // 파츠 아이템 이미지 교체 초기화
        if (LookItemData == null)
        {
            // Rows are grouped by ItemID, and rows that share an ID are kept in read order.
            LookItemData = new Dictionary<string, List<LookItemMetaData>>();
            List<LookItemMetaData> lookItemList = XmlParser.Read<LookItemMetaData>(commonXmlPath + "look_item_data", false, false);
            for (int idx = 0; idx < lookItemList.Count; idx++)
            {
                string key = lookItemList[idx].ItemID;
                if (LookItemData.ContainsKey(key) == false) LookItemData.Add(key, new List<LookItemMetaData>());
                LookItemData[key].Add(lookItemList[idx]);
            }
        }
        // 관리 대상 캐릭터 리스트 초기화
        if (ManagedCharacters == null)
        {
            ManagedCharacters = new Dictionary<int, List<BlueCharacter>>();
        }
    }

    /// <summary>
    /// BlueCharacter.chIdx를 입력하면 데이터 테이블 Index와 보정된 Index를 반환한다.
    /// </summary>
    public int getBIdx(int ChIdx) { return ChIdx - 1; }
    /// <summary>
    /// ChIdx is one-based and the table index is zero-based. ChIdx 3 maps to index 2, and index 2
    /// maps back to 3.
    /// </summary>
    public int getChIdx(int bIdx) { return bIdx + 1; }

    /// <summary>
    /// ChIdx가 6 미만인 즉, 사제지간 (사사, 사백, 사계, 스승, 스님) 캐릭터에만 해당
    /// </summary>
    public bool isHasLookChar(int chIdx) {
        // Characters with chIdx 6 or above have no swappable parts, so lookChange ignores them.
        return chIdx < 6;
    }

    /// <summary>
    /// 애니매이션 파츠 이미지 변경
    /// </summary>
    public void lookChange(Character target, string itemID)
    {
        // Init only loads what is still null, so calling it here makes lookChange work even if
        // Awake has not run yet.
        Init();
        // An empty itemID means nothing is equipped in that slot and is skipped.
        if (isHasLookChar(target.chIdx) == true && itemID != string.Empty)
        {
            if (Singleton<ShopManager>.Instance.getItemData(itemID).ItemType == (int)ShopManager.ITEMTYPE.gHanbok_set)    // 사복 한벌 인 경우
            {
                ShopManager.GHanbokSetMetaData metaData = Singleton<ShopManager>.Instance.getGHanbokSetMetaData(itemID);
                string[] partItemIDs = metaData.partItemIDs;
                // A set item is expanded into its part IDs, and each part is applied through the
                // same method.
                for (int idx = 0; idx < partItemIDs.Length; idx++) lookChange(target, partItemIDs[idx]);
            }
            else if (Singleton<ShopManager>.Instance.getItemData(itemID).ItemType == (int)ShopManager.ITEMTYPE.gHanbokPremium_set)    // 사복 프리미엄 한벌 인 경우
            {
                ShopManager.GHanbokSetPremiumMetaData metaData = Singleton<ShopManager>.Instance.getGHanbokSetPremiumMetaData(itemID);
                string[] partItemIDs = metaData.partItemIDs;
                for (int idx = 0; idx < partItemIDs.Length; idx++) lookChange(target, partItemIDs[idx]);
            }
            else
            {
                // 현재 ItemID 상품의 그래픽 정보 리스트 체크
                string key = itemID;
                if (LookItemData.ContainsKey(key))
                {
                    List<LookItemMetaData> itemList = LookItemData[key];
                    List<LookItemMetaData> updateList = new List<LookItemMetaData>();
                    // 그래픽 정보 리스트 중에서 현재 캐릭터 ChIdx 에 해당되는 정보만 추출
                    for (int idx = 0; idx < itemList.Count; idx++)
                    {
                        // Only rows for this character are kept. If none match, setPartImage still
                        // gets an empty list.
                        if (itemList[idx].ChIdx == target.chIdx) updateList.Add(itemList[idx]);
                    }
                    // 업데이트할 파츠 객체 리스트를 이미지 변경 메소드에 로드
                    target.setPartImage(updateList);
                }
                else { Debug.LogError("CharacterManager lookChange error. key : " + key); }
            }
        }
    }

    /// <summary>
    /// 캐릭터가 현재 착용중인 아이템인지 체크
    /// </summary>
    public bool isCharacterEquip(int chIdx, string itemID) { return Singleton<DataTable>.Instance.EquipTableDaily.containInRow(chIdx, itemID) || Singleton<DataTable>.Instance.EquipTableHanbok.containInRow(chIdx, itemID); }

    /// <summary>
    /// ChIdx 에 해당하는 캐릭터 리스트의 LOOK 정보 업데이트
    /// </summary>
    public void LookUpdate(int ChIdx)
    {
        // Relies on Init having created ManagedCharacters. An index with nothing registered does
        // nothing.
        if (ManagedCharacters.ContainsKey(ChIdx))
        {
            for (int idx = 0; idx < ManagedCharacters[ChIdx].Count; idx++)
            {
                LookUpdate(ManagedCharacters[ChIdx][idx]);
            }
        }
    }

    /// <summary>
    /// 특정 캐릭터가 현재 착용중인 LOOK 정보 업데이트
    /// </summary>
    public void LookUpdate(BlueCharacter target)
    {
        string[] LookItemIDs;
        if (target.isHanbok == true)
        {
            LookItemIDs = Singleton<DataTable>.Instance.EquipTableHanbok[target.chIdx];
            if (LookItemIDs.Length < 1) LookItemIDs = Singleton<DataTable>.Instance.EquipTableDaily[target.chIdx];
        }
        else
        {
            LookItemIDs = Singleton<DataTable>.Instance.EquipTableDaily[target.chIdx];
            if (LookItemIDs.Length < 1) LookItemIDs = Singleton<DataTable>.Instance.EquipTableHanbok[target.chIdx];
        }
        for (int idx = 0; idx < LookItemIDs.Length; idx++) lookChange(target, LookItemIDs[idx]);
    }

    /// <summary>
    /// 등록되지 않은 인스턴스를
    /// 관리리스트에 등록 하고 룩정보를 업데이트한다.
    /// </summary>
    public void AddCharacter(BlueCharacter register)
    {
        Init();
        if (ManagedCharacters.ContainsKey(register.chIdx) == false)
        {
            ManagedCharacters.Add(register.chIdx, new List<BlueCharacter>());
        }
        // The look is applied right after registration, so a new instance shows the current
        // outfit.
        ManagedCharacters[register.chIdx].Add( register );
        LookUpdate(register);
    }

    /// <summary>
    /// 등록된(하이어라키에 소환된) 캐릭터는 파괴될때 여기에서 RemoveCharacter() 메서드로 관리 리스트에서 제거해줘야한다.
    /// </summary>
    public void RemoveCharacter(BlueCharacter register)
    {
        if (ManagedCharacters != null && ManagedCharacters.ContainsKey(register.chIdx) && ManagedCharacters[register.chIdx].Contains(register))
        {
            // The list for that chIdx stays in the dictionary even when it becomes empty.
            ManagedCharacters[register.chIdx].Remove(register);
        }
    }
}
