/*
 * Loads the shop catalogs from XML under "xml/data/shop/" into one master dictionary of items plus
 * per-kind lists, and drives buying, equipping and unequipping against the DataTable and
 * CharacterManager singletons. Each per-kind list holds wrappers around a parsed Field record, and
 * the wrapper's item property resolves the matching master entry by ID on every access, so the
 * master dictionary must be filled before any item property is read. Init must run before any
 * lookup: Awake calls it, and nowCharisma calls it again if its lists are still null. Item types
 * are stored as ints in the master data and cast to ITEMTYPE, then mapped to an equip slot and a
 * category that decide which equip table and column are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.adjust.sdk;

public class ShopManager : Singleton<ShopManager> {


	private const string commonPath = "xml/data/shop/";
	/// <summary>
	/// Kept as a string and parsed with int.Parse each time nowCharisma applies it as the upper cap
	/// on the summed charisma.
	/// </summary>
	public const string maxCharisma = "480";
	/// <summary>
	/// Read lazily on the first purchase in BuyItem, not in Init.
	/// </summary>
	private const string adjustPath = "xml/data/adjust_data/adjust_item";


	public UnityEngine.Events.UnityAction OnItemUpdate; // < item 구입/착용 할떄 ui 리로드 필요함
	/// <summary>
	/// BuyItem raises this with the capped total from nowCharisma after the purchase has been
	/// recorded and saved.
	/// </summary>
	public UnityEngine.Events.UnityAction<int> OnCharismaUpdate; // < 매력도가 변경되었을때. ( 장비구매시 )

	/// <summary>
	/// ItemMetaData.ItemType is an int cast straight to this enum, so values follow declaration
	/// order (gHanbok_set is 0, gHanbok_hair is 1, and so on); inserting a member anywhere but
	/// before outOfRange shifts every later value and remaps the data.
	/// </summary>
	public enum ITEMTYPE 
	{
		gHanbok_set,
		gHanbok_hair,
		gHanbok_top,
		gHanbok_bottom,
		gHanbok_acc,
		gHanbok_face,
		gDaily,
		bHanbok_set,
		bDaily_set,
		Couple_Set,
		Answer,
		PayChoice,

		//2016. 12. 16 UP 마감일 기준 추가
		gHanbokPremium_set,
		gHanbokPremium_hair,
		gHanbokPremium_top,
		gHanbokPremium_bottom,
		gHanbokPremium_acc,
		gHanbokPremium_face,

		// 2017.09.18
		premium_gold,

		/// <summary>
		/// Returned by getItemType for IDs missing from the master dictionary, and mapped to slot
		/// -1 and category none.
		/// </summary>
		outOfRange
	};

	public enum ItemCategory
	{
		none,
		hanbok,
		daily
	};

	/// <summary>
	/// Keyed by item ID and filled by Init; Dictionary.Add throws on a duplicate ID in the XML, and
	/// the indexer in getItemData throws for an unknown ID.
	/// </summary>
	private Dictionary<string, ItemMetaData> itemData;
	/// <summary>
	/// Stays null until the first BuyItem; if the XML read returns null it stays null and the load
	/// is retried on the next purchase.
	/// </summary>
	private Dictionary<string, adjustItem> adjustItemTable;


	/// <summary>
	/// Filled by XmlParser; Price is parsed on every read of getPrice, so a non-numeric value in
	/// the data throws FormatException there, not at load time.
	/// </summary>
	public class ItemMetaData {
		public int ItemType;
		public string ID = string.Empty;
		public string Name = string.Empty;
		private string Price = "0";
		public string detail = string.Empty;

		public int getPrice {
			get {
				return int.Parse(this.Price);
			}
		}
	}
	/// <summary>
	/// Unlike getItemType, this indexes directly and throws KeyNotFoundException when the ID is not
	/// in the master data.
	/// </summary>
	public ItemMetaData getItemData(string ID) {
        return this.itemData[ID];
    }
	/// <summary>
	/// Checks for the key first, so unknown IDs give outOfRange instead of an exception.
	/// </summary>
	public ITEMTYPE getItemType(string itemID) {
		if(Singleton<ShopManager>.Instance.itemData.ContainsKey(itemID)) {
			ShopManager.ItemMetaData itemMetaData = Singleton<ShopManager>.Instance.itemData[itemID];
			return (ITEMTYPE)itemMetaData.ItemType;
		}

		return ITEMTYPE.outOfRange;
	}



	//2016. 12. 16 UP 마감일 기준 추가
	public class GHanbokItemPremiumMetaData {
		public Field field;

		public ItemMetaData item {
			get {
				return Singleton<ShopManager>.Instance.getItemData(this.field.ID);
			}
		}

		public class Field {
			public string ID = string.Empty;
			public string iconImg = string.Empty;
		}
	}	
	public List<GHanbokItemPremiumMetaData> gHanbokItemPremiumMetaData { get; private set; }
	/// <summary>
	/// Linear scan returning the first entry whose ID matches, or null when none does; the same
	/// pattern is used by every getXxxMetaData lookup below.
	/// </summary>
	public GHanbokItemPremiumMetaData getGHanbokItemPremiumMetaData(string itemID) {
		for(int i=0;i<this.gHanbokItemPremiumMetaData.Count;i++) {
			if(this.gHanbokItemPremiumMetaData[i].field.ID == itemID) {
				return this.gHanbokItemPremiumMetaData[i];
			}
		}

		return null;
	}


	//2016. 12. 16 UP 마감일 기준 추가
	public class GHanbokSetPremiumMetaData {
		public Field field;

		public ItemMetaData item {
			get {
				return Singleton<ShopManager>.Instance.getItemData(this.field.ID);
			}
		}

		/// <summary>
		/// Builds the list of part IDs and drops empty strings, so a set with itemID_1 "a",
		/// itemID_2 "b" and the rest empty yields ["a", "b"].
		/// </summary>
		public string[] partItemIDs {
			get {
				string[] arr = new string[]{this.field.itemID_1, this.field.itemID_2, this.field.itemID_3, this.field.itemID_4, this.field.itemID_5};
				List<string> outList = new List<string>();

				for(int i=0;i<arr.Length;i++) {
					if(arr[i] != string.Empty) {
						outList.Add(arr[i]);
					}
				}	

				return outList.ToArray();
			}
		}

		public class Field {
			public string ID = string.Empty;
			public string iconImg = string.Empty;
			private string charisma = "0";
			public string itemID_1 = string.Empty;
			public string itemID_2 = string.Empty;
			public string itemID_3 = string.Empty;
			public string itemID_4 = string.Empty;
			public string itemID_5 = string.Empty;

			/// <summary>
			/// Parsed on every read, so a non-numeric charisma value throws only when nowCharisma
			/// sums it.
			/// </summary>
			public int getCharisma {
				get {
					return int.Parse(this.charisma);
				}
			}
		}
	}
	public List<GHanbokSetPremiumMetaData> gHanbokSetPremiumMetaData { get; private set; }
	public GHanbokSetPremiumMetaData getGHanbokSetPremiumMetaData(string itemID) {
		for(int i=0;i<this.gHanbokSetPremiumMetaData.Count;i++) {
			if(this.gHanbokSetPremiumMetaData[i].field.ID == itemID) {
				return this.gHanbokSetPremiumMetaData[i];
			}
		}

		return null;
	}



	public class GHanbokItemMetaData {
		public Field field;

		public ItemMetaData item {
			get {
				return Singleton<ShopManager>.Instance.getItemData(this.field.ID);
			}
		}

		public class Field {
			public string ID = string.Empty;
			public string iconImg = string.Empty;
			private string charisma = "0";
			
			public int getCharisma {
				get {
					return int.Parse(this.charisma);
				}
			}
		}
	}

	public List<GHanbokItemMetaData> gHanbokItemMetaData { get; private set; }
	public GHanbokItemMetaData getGHanbokItemMetaData(string itemID) {
		for(int i=0;i<this.gHanbokItemMetaData.Count;i++) {
			if(this.gHanbokItemMetaData[i].field.ID == itemID) {
				return this.gHanbokItemMetaData[i];
			}
		}

		return null;
	}

	// 2016.11.16 : return hanbok sum charisma
	public int nowCharisma {
		get {
			// Only these two lists are checked, but Init rebuilds every table, including the
			// master dictionary the item lookups below depend on.
			if(Singleton<ShopManager>.Instance.gHanbokItemMetaData == null || Singleton<ShopManager>.Instance.gHanbokSetPremiumMetaData == null ) {
				Singleton<ShopManager>.Instance.Init();
			}

			int value = 0;
			for(int i=0;i<Singleton<ShopManager>.Instance.gHanbokItemMetaData.Count;i++) {
				// item.ID goes through getItemData, so a catalog entry whose ID is missing from
				// the master data throws here.
				if(Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(Singleton<ShopManager>.Instance.gHanbokItemMetaData[i].item.ID)) {
					value += Singleton<ShopManager>.Instance.gHanbokItemMetaData[i].field.getCharisma;
				}
			}
			for(int i=0;i<Singleton<ShopManager>.Instance.gHanbokSetPremiumMetaData.Count;i++) {
				if(Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(Singleton<ShopManager>.Instance.gHanbokSetPremiumMetaData[i].item.ID)) {
					value += Singleton<ShopManager>.Instance.gHanbokSetPremiumMetaData[i].field.getCharisma;
				}
			}

			if(value > int.Parse(ShopManager.maxCharisma)) {
				value = int.Parse(ShopManager.maxCharisma);
			}

			return value;
		}
	}



	//2016. 10. 16 merge factory (3공장 + UP한복 )

	public class GHanbokSetMetaData {
		public Field field;

		public ItemMetaData item {
			get {
				return Singleton<ShopManager>.Instance.getItemData(this.field.ID);
			}
		}

		/// <summary>
		/// Always returns exactly five entries, empty slots included, unlike the premium set which
		/// filters them out.
		/// </summary>
		public string[] partItemIDs {
			get {
				return new string[]{this.field.itemID_1, this.field.itemID_2, this.field.itemID_3, this.field.itemID_4, this.field.itemID_5};
			}
		}
		
		public class Field {
			public string ID = string.Empty;
			public string iconImg = string.Empty;
			public string itemID_1 = string.Empty;
			public string itemID_2 = string.Empty;
			public string itemID_3 = string.Empty;
			public string itemID_4 = string.Empty;
			public string itemID_5 = string.Empty;
		}
	}
	public List<GHanbokSetMetaData> gHanbokSetMetaData { get; private set; }
	public GHanbokSetMetaData getGHanbokSetMetaData(string itemID) {
		for(int i=0;i<this.gHanbokSetMetaData.Count;i++) {
			if(this.gHanbokSetMetaData[i].field.ID == itemID) {
				return this.gHanbokSetMetaData[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Searches non-premium sets first, then premium sets, and returns the ID of the first set
	/// whose parts include itemID; string.Empty when no set lists it.
	/// </summary>
	public string getSetItemByPartItem(string itemID) {
		for(int i=0;i<Singleton<ShopManager>.Instance.gHanbokSetMetaData.Count;i++) {
			for(int j=0;j<Singleton<ShopManager>.Instance.gHanbokSetMetaData[i].partItemIDs.Length;j++){
				if(Singleton<ShopManager>.Instance.gHanbokSetMetaData[i].partItemIDs[j]==itemID) {
					return Singleton<ShopManager>.Instance.gHanbokSetMetaData[i].field.ID;
				}
			}
		}

		for(int i=0;i<Singleton<ShopManager>.Instance.gHanbokSetPremiumMetaData.Count;i++) {
			for(int j=0;j<Singleton<ShopManager>.Instance.gHanbokSetPremiumMetaData[i].partItemIDs.Length;j++){
				if(Singleton<ShopManager>.Instance.gHanbokSetPremiumMetaData[i].partItemIDs[j]==itemID) {
					return Singleton<ShopManager>.Instance.gHanbokSetPremiumMetaData[i].field.ID;
				}
			}
		}

		return string.Empty;
	}

	
	public class CoupleLookMetaData {
        public Field field;

        public ItemMetaData item {
            get {
                return Singleton<ShopManager>.Instance.getItemData(this.field.ID);
            }
        }

        public class Field {
			/// <summary>
			/// Compared with the bIdx argument of getLikePointbyItems to pick which entries count.
			/// </summary>
			public int targetBIdx;
            public string ID = string.Empty;
            public string iconImg = string.Empty;
            private string likePoint = "0";
			public string boyMent = string.Empty;


			public int getLikePoint {
				get {
					return int.Parse(this.likePoint);
				}
			}
		}
    }
	public List<CoupleLookMetaData> coupleLookMetaData { get; private set; }
	public CoupleLookMetaData getCoupleLookMetaData(string itemID) {
		for(int i=0;i<this.coupleLookMetaData.Count;i++) {
			if(this.coupleLookMetaData[i].field.ID == itemID) {
				return this.coupleLookMetaData[i];
			}
		}

		return null;
	}



	/// <summary>
	/// Adds likePoint for each couple-look entry whose targetBIdx equals bIdx and whose item has
	/// been bought; with two bought entries for bIdx 3 worth 10 and 25, getLikePointbyItems(3)
	/// returns 35.
	/// </summary>
	public int getLikePointbyItems(int bIdx) {
		int value = 0;

		for(int i=0;i<coupleLookMetaData.Count;i++) {
			if(coupleLookMetaData[i].field.targetBIdx == bIdx) {
				if(Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(coupleLookMetaData[i].item.ID)) {
					value += coupleLookMetaData[i].field.getLikePoint;
				}
			}
		}

		return value;

	}



	public class PayChoiceMetaData {
		public Field field;

		public ItemMetaData item {
			get {
				return Singleton<ShopManager>.Instance.getItemData(this.field.ID);
			}
		}

		public class Field {
			public string ID = string.Empty;
			public string XmlFileName = string.Empty;
		}
	}
	public List<PayChoiceMetaData> payChoiceMetaData { get; private set; }
	/// <summary>
	/// Matches on XmlFileName rather than on item ID.
	/// </summary>
	public PayChoiceMetaData getPayChoiceMetaData(string XmlFileName) {
		for(int i=0;i<this.payChoiceMetaData.Count;i++) {
			if(this.payChoiceMetaData[i].field.XmlFileName == XmlFileName) {
				return this.payChoiceMetaData[i];
			}
		}

		return null;
	}




	public class AnswerItemMetaData {
		public Field field;

		public ItemMetaData item {
			get {
				return Singleton<ShopManager>.Instance.getItemData(this.field.ID);
			}
		}

		public class Field {
			public int targetBIdx;
			public string ID = string.Empty;
        }
	}
	public List<AnswerItemMetaData> answerItemMetaData { get; private set; }
	public AnswerItemMetaData getAnswerItemMetaData(string itemID) {
		for(int i=0;i<this.answerItemMetaData.Count;i++) {
			if(this.answerItemMetaData[i].field.ID == itemID) {
				return this.answerItemMetaData[i];
			}
		}

		return null;
	}


	public class PremiumPackageMetaData {
		public Field field;

		public ItemMetaData item {
			get {
				return Singleton<ShopManager>.Instance.getItemData(this.field.ID);
			}
		}

		public class Field {
			public string ID = string.Empty;
			public string packageImg = string.Empty;
			public int origPrice;
			public string IAP_product_ID = string.Empty;
        }
	}
	public List<PremiumPackageMetaData> premiumPackageData { get; private set; }
	public PremiumPackageMetaData getPremiumPackageData(string ID) {
		for(int i=0;i<this.premiumPackageData.Count;i++) {
			if(this.premiumPackageData[i].field.ID == ID) {
				return this.premiumPackageData[i];
			}
		}

		return null;
	}

    /// <summary>
    /// Replaces every table with a fresh one each call, so entries from an earlier call are
    /// discarded; adjustItemTable is not touched. The per-kind lists store only Field records, and
    /// their ItemMetaData is looked up later through itemData.
    /// </summary>
    public void Init() {

        // item 마스터
		Singleton<ShopManager>.Instance.itemData = new Dictionary<string, ItemMetaData>();
		List<ItemMetaData> getItemData = XmlParser.Read<ItemMetaData>(commonPath + "item_data", false, false);
		for(int i=0;i<getItemData.Count;i++) {
			// Dictionary.Add throws ArgumentException if two master rows share an ID.
			Singleton<ShopManager>.Instance.itemData.Add(getItemData[i].ID, getItemData[i]);
        }

		// pay_choice 마스터
		List<PayChoiceMetaData.Field> getPCList = XmlParser.Read<PayChoiceMetaData.Field>(commonPath + "pay_choice_data", false, false);
		Singleton<ShopManager>.Instance.payChoiceMetaData = new List<PayChoiceMetaData>();
		for(int i=0;i<getPCList.Count;i++) {
			PayChoiceMetaData meta = new PayChoiceMetaData();
			meta.field = getPCList[i];

			Singleton<ShopManager>.Instance.payChoiceMetaData.Add(meta);
		}

        	//기간 한복 마스터
		List<GHanbokItemMetaData.Field> getghanbokItemData = XmlParser.Read<GHanbokItemMetaData.Field>(commonPath + "ghanbok_data", false, false);
		Singleton<ShopManager>.Instance.gHanbokItemMetaData = new List<GHanbokItemMetaData>();
		for(int i=0;i<getghanbokItemData.Count;i++) {
			GHanbokItemMetaData meta = new GHanbokItemMetaData();
			meta.field = getghanbokItemData[i];

			Singleton<ShopManager>.Instance.gHanbokItemMetaData.Add(meta);
		}

		// 기간 한복 셋트 마스터
		List<GHanbokSetMetaData.Field> mghanbok_setData = XmlParser.Read<GHanbokSetMetaData.Field>(commonPath + "ghanbok_set_data", false, false);
		Singleton<ShopManager>.Instance.gHanbokSetMetaData = new List<GHanbokSetMetaData>();
		for(int i=0;i<mghanbok_setData.Count;i++) {
			GHanbokSetMetaData meta = new GHanbokSetMetaData();
			meta.field = mghanbok_setData[i];

			Singleton<ShopManager>.Instance.gHanbokSetMetaData.Add(meta);
		}

		//2단 마스터
		List<CoupleLookMetaData.Field> mcouplelookData = XmlParser.Read<CoupleLookMetaData.Field>(commonPath + "couplelook_data", false, false);
		Singleton<ShopManager>.Instance.coupleLookMetaData = new List<CoupleLookMetaData>();
		for(int i=0;i<mcouplelookData.Count;i++) {
			CoupleLookMetaData meta = new CoupleLookMetaData();
			meta.field = mcouplelookData[i];
	
			Singleton<ShopManager>.Instance.coupleLookMetaData.Add(meta);
		}

		// 정답 배우기 버튼
		List<AnswerItemMetaData.Field> mAnswerData = XmlParser.Read<AnswerItemMetaData.Field>(commonPath + "answer_data", false, false);
		Singleton<ShopManager>.Instance.answerItemMetaData = new List<AnswerItemMetaData>();
		for(int i=0;i<mAnswerData.Count;i++) {
			AnswerItemMetaData meta = new AnswerItemMetaData();
			meta.field = mAnswerData[i];
	
			Singleton<ShopManager>.Instance.answerItemMetaData.Add(meta);
		}

		// premium filter
		List<GHanbokItemPremiumMetaData.Field> premium_ghanbok_itemData = XmlParser.Read<GHanbokItemPremiumMetaData.Field>(commonPath + "ghanbok_premium_data", false, false);
		Singleton<ShopManager>.Instance.gHanbokItemPremiumMetaData = new List<GHanbokItemPremiumMetaData>();
		for(int i=0;i<premium_ghanbok_itemData.Count;i++) {
			GHanbokItemPremiumMetaData meta = new GHanbokItemPremiumMetaData();
			meta.field = premium_ghanbok_itemData[i];

			Singleton<ShopManager>.Instance.gHanbokItemPremiumMetaData.Add(meta);
		}

		// Premium 한복 셋트 마스터
		List<GHanbokSetPremiumMetaData.Field> premium_ghanbok_setData = XmlParser.Read<GHanbokSetPremiumMetaData.Field>(commonPath + "ghanbok_set_premium_data", false, false);
		Singleton<ShopManager>.Instance.gHanbokSetPremiumMetaData = new List<GHanbokSetPremiumMetaData>();
		for(int i=0;i<premium_ghanbok_setData.Count;i++) {
			GHanbokSetPremiumMetaData meta = new GHanbokSetPremiumMetaData();
			meta.field = premium_ghanbok_setData[i];

			Singleton<ShopManager>.Instance.gHanbokSetPremiumMetaData.Add(meta);
		}

		// premium package
		List<PremiumPackageMetaData.Field> premium_package_data = XmlParser.Read<PremiumPackageMetaData.Field>(commonPath + "premium_package", false, false);
		Singleton<ShopManager>.Instance.premiumPackageData = new List<PremiumPackageMetaData>();
		for(int i=0;i<premium_package_data.Count;i++) {
			PremiumPackageMetaData meta = new PremiumPackageMetaData();
			meta.field = premium_package_data[i];

			Singleton<ShopManager>.Instance.premiumPackageData.Add(meta);
		}

    }

	/// <summary>
	/// One row of the lazily loaded table that maps an item ID to the event code sent through the
	/// Adjust SDK when that item is bought.
	/// </summary>
	public class adjustItem {
		public string ItemID = string.Empty;
		public string code = string.Empty;
	}

	void Awake()
    {
        Singleton<ShopManager>.Instance.Init();
    }

	//2016. 10. 16 merge factory end

	public int getSlotIdx(ITEMTYPE itemType) {
		// Slot 0 is the whole-look set column, 1 to 5 are hair, top, bottom, accessory and face
		// parts (normal and premium share columns); every other type, such as gDaily, Answer,
		// PayChoice or premium_gold, gives -1 and is not equipped.
		int idx = -1;
		switch(itemType) {
			case ITEMTYPE.gHanbok_set:
			case ITEMTYPE.bHanbok_set:
			case ITEMTYPE.bDaily_set:
			case ITEMTYPE.Couple_Set:
			case ITEMTYPE.gHanbokPremium_set:
				idx = 0;
				break;
			case ITEMTYPE.gHanbok_hair:
			case ITEMTYPE.gHanbokPremium_hair:
				idx = 1;
				break;
			case ITEMTYPE.gHanbok_top:
			case ITEMTYPE.gHanbokPremium_top:
				idx = 2;
				break;
			case ITEMTYPE.gHanbok_bottom:
			case ITEMTYPE.gHanbokPremium_bottom:
				idx = 3;
				break;
			case ITEMTYPE.gHanbok_acc:
			case ITEMTYPE.gHanbokPremium_acc:
				idx = 4;
				break;
			case ITEMTYPE.gHanbok_face:
			case ITEMTYPE.gHanbokPremium_face:
				idx = 5;
				break;
			default:
				idx = -1;
				break;
		}
		return idx;
	}


	public ItemCategory getCategory(ITEMTYPE itemType) {
		// gDaily is not listed, so it falls to none even though bDaily_set maps to daily; a none
		// category makes EquipItem and UnEquipItem log an error.
		ItemCategory category = ItemCategory.none;

		switch(itemType) {
			case ITEMTYPE.gHanbok_set:
			case ITEMTYPE.gHanbok_hair:
			case ITEMTYPE.gHanbok_top:
			case ITEMTYPE.gHanbok_bottom:
			case ITEMTYPE.gHanbok_acc:
			case ITEMTYPE.gHanbok_face:
			case ITEMTYPE.bHanbok_set:
			case ITEMTYPE.Couple_Set:
			case ITEMTYPE.gHanbokPremium_set:
			case ITEMTYPE.gHanbokPremium_hair:
			case ITEMTYPE.gHanbokPremium_top:
			case ITEMTYPE.gHanbokPremium_bottom:
			case ITEMTYPE.gHanbokPremium_acc:
			case ITEMTYPE.gHanbokPremium_face:
				category = ItemCategory.hanbok;
				break;
			case ITEMTYPE.bDaily_set:
				category = ItemCategory.daily;
				break;
			default:
				category = ItemCategory.none;
				break;
		}

		return category;
	}

	// 아이템 구입 처리
	public void BuyItem(string itemID, UnityEngine.Events.UnityAction OnItemBuy = null) {

		//아이템 셋트의 경우, 해당 아이템을 갖음.
		ShopManager.ItemMetaData itemMetaData = Singleton<ShopManager>.Instance.getItemData(itemID);
		
		// Sets expand into their parts, each added to both ItemBuyList and SharedItemList; a part
		// bought alone instead adds its owning set's ID to SharedItemList. getItemData throws
		// first if itemID is not in the master data.
		if(itemMetaData.ItemType == (int)ITEMTYPE.gHanbok_set) {
			// getGHanbokSetMetaData returns null when the set is not in the set catalog, which
			// makes this line throw.
			string[] setItems = Singleton<ShopManager>.Instance.getGHanbokSetMetaData(itemID).partItemIDs;
			for(int i=0;i<setItems.Length;i++) {

					Singleton<DataTable>.Instance.ItemBuyList.addItem(setItems[i]);
					Singleton<DataTable>.Instance.SharedItemList.addItem(setItems[i]);
				
			}
		} else if(itemMetaData.ItemType == (int)ITEMTYPE.gHanbokPremium_set) {
			string[] setItems = Singleton<ShopManager>.Instance.getGHanbokSetPremiumMetaData(itemID).partItemIDs;
	         for(int i=0;i<setItems.Length;i++) {

	            Singleton<DataTable>.Instance.ItemBuyList.addItem(setItems[i]);
	            Singleton<DataTable>.Instance.SharedItemList.addItem(setItems[i]);
	         }
		}	else {
			int idx = Singleton<ShopManager>.Instance.getSlotIdx((ITEMTYPE)itemMetaData.ItemType);
			// Only part slots (1 to 5) reach the set lookup; slot 0 types that are not handled
			// above, and types with slot -1, add nothing extra. For example, a gHanbok_top gives
			// idx 2 and adds the ID of the set containing that top.
			if(idx>0) {
				string setItemID = Singleton<ShopManager>.Instance.getSetItemByPartItem(itemMetaData.ID);
				Singleton<DataTable>.Instance.SharedItemList.addItem(setItemID);
			}

		}


		// The bought item itself is recorded after its parts or parent set, for every item type.
		Singleton<DataTable>.Instance.ItemBuyList.addItem(itemID);

		if(OnItemBuy != null) {
			OnItemBuy();
		}
		// Saving runs after the caller's callback and before the charisma event, so the callback's
		// own changes are included in the save.
		commonMethod.CloudSaveAllData();
		
		if(OnCharismaUpdate != null) {
			OnCharismaUpdate(Singleton<ShopManager>.Instance.nowCharisma);
		}

		// Retention Data 전송
		BecomeOfferwallAds.Instance.SendRetention(itemMetaData.Name);

		//Adjust Item
		if(Singleton<ShopManager>.Instance.adjustItemTable == null) {
			// Built on first use; after that, purchases reuse the cached table.
			List<adjustItem> list = XmlParser.Read<adjustItem>(adjustPath, false, false);
			if(list != null) {
				Singleton<ShopManager>.Instance.adjustItemTable = new Dictionary<string, adjustItem>();
				for(int i=0;i<list.Count;i++) {
					Singleton<ShopManager>.Instance.adjustItemTable.Add(list[i].ItemID, list[i]);
				}
			}
		}
		// Only items listed in the Adjust table send an event; other purchases are not tracked
		// there.
		if(Singleton<ShopManager>.Instance.adjustItemTable != null && Singleton<ShopManager>.Instance.adjustItemTable.ContainsKey(itemID)) {
			AdjustEvent adjust = new AdjustEvent(Singleton<ShopManager>.Instance.adjustItemTable[itemID].code);
			Adjust.trackEvent(adjust);
		}
	}




	// 장착 처리
	public void EquipItem(string itemID) {

		// Collects the distinct character indices that have look data for this item, then writes
		// the item into the matching equip table for each of them and refreshes each character's
		// look; IDs without look data only log an error.
		if(Singleton<CharacterManager>.Instance.LookItemData.ContainsKey(itemID)) {
			List<CharacterManager.LookItemMetaData> targetLookItems = Singleton<CharacterManager>.Instance.LookItemData[itemID];
			List<int> chIdxs = new List<int>();
			int i;
			for(i=0;i<targetLookItems.Count;i++) {
				if(!chIdxs.Contains(targetLookItems[i].ChIdx)) {
					chIdxs.Add(targetLookItems[i].ChIdx);
				}
			}

			ITEMTYPE itemType = Singleton<ShopManager>.Instance.getItemType(itemID);

			// Equipping a couple set empties slot 0 for every row of the hanbok table, not just
			// the characters it targets.
			if(itemType == ITEMTYPE.Couple_Set){
				int slotIdx = Singleton<ShopManager>.Instance.getSlotIdx(ShopManager.ITEMTYPE.Couple_Set);
				for(int j=0;j<Singleton<DataTable>.Instance.EquipTableHanbok.Length();j++) {
					Singleton<DataTable>.Instance.EquipTableHanbok.reset(j, slotIdx);
				}
			} else {
				for(i=0;i<chIdxs.Count;i++) {
					// Slot 0 holds the worn set, so a couple-look item sitting there on any
					// affected character is taken off before the new item goes on.
					string wearedItemID = Singleton<DataTable>.Instance.EquipTableHanbok[chIdxs[i],0];
					if(Singleton<ShopManager>.Instance.getCoupleLookMetaData(wearedItemID) != null) {
						this.UnEquipItem(wearedItemID);
					}
				}
			}
			
			int slot = Singleton<ShopManager>.Instance.getSlotIdx(itemType);
			ItemCategory category = Singleton<ShopManager>.Instance.getCategory(itemType);
			
			if(slot > -1) {
				for(i=0;i<chIdxs.Count;i++) {
					switch(category) {
						case ItemCategory.hanbok:
							
							// A set (slot 0) clears the whole row; a part resets the row first
							// only when a set is worn, so the part is not placed alongside it.
							if(slot == 0) {
								Singleton<DataTable>.Instance.EquipTableHanbok.clear(chIdxs[i]);
							} else if(Singleton<DataTable>.Instance.EquipTableHanbok[chIdxs[i],0] != string.Empty) {
									Singleton<DataTable>.Instance.EquipTableHanbok.reset(chIdxs[i]);
							}

							Singleton<DataTable>.Instance.EquipTableHanbok[chIdxs[i], slot] = itemID;

							break;
						case ItemCategory.daily:
							if(slot == 0) {
								Singleton<DataTable>.Instance.EquipTableDaily.clear(chIdxs[i]);
							} else if(Singleton<DataTable>.Instance.EquipTableDaily[chIdxs[i],0] != string.Empty) {
								Singleton<DataTable>.Instance.EquipTableDaily.reset(chIdxs[i]);
							}

							// The daily table is written through a row indexer and then a column
							// index, unlike the two-index form used for the hanbok table.
							Singleton<DataTable>.Instance.EquipTableDaily[chIdxs[i]][slot] = itemID;

							break;
						default:
							Debug.LogError("CharacterManager EquipItem error. wrong lookCategory");
							break;
					}
					// Each affected character is redrawn once its row has been updated.
					Singleton<CharacterManager>.Instance.LookUpdate(chIdxs[i]);
				}
			}

			// Raised even when the slot is -1 and no table changed.
			if(OnItemUpdate != null) {
				OnItemUpdate();
			}
		} else {
			Debug.LogError("CharacterManager EquipItem error. key : " + itemID);
		}

	}

	// 탈의 처리
	public void UnEquipItem(string itemID) {

		// Mirrors EquipItem: a hanbok set resets the whole row, a part resets only its own slot,
		// and daily items always reset only their slot, after which each character's look is
		// refreshed.
		if(Singleton<CharacterManager>.Instance.LookItemData.ContainsKey(itemID)) {
			List<CharacterManager.LookItemMetaData> targetLookItems = Singleton<CharacterManager>.Instance.LookItemData[itemID];

			List<int> chIdxs = new List<int>();
			int i;
			for(i=0;i<targetLookItems.Count;i++) {
				if(!chIdxs.Contains(targetLookItems[i].ChIdx))
					chIdxs.Add(targetLookItems[i].ChIdx);
			}

			ITEMTYPE itemType = Singleton<ShopManager>.Instance.getItemType(itemID);
			int slot = Singleton<ShopManager>.Instance.getSlotIdx(itemType);
			ItemCategory category = Singleton<ShopManager>.Instance.getCategory(itemType);

			if(slot > -1) {
				for(i=0;i<chIdxs.Count;i++) {
					switch(category) {
						case ItemCategory.hanbok:
						if(slot == 0) { 
							Singleton<DataTable>.Instance.EquipTableHanbok.reset(chIdxs[i]);	
						} 
						else {
							Singleton<DataTable>.Instance.EquipTableHanbok.reset(chIdxs[i], slot);
						}

						break;
						case ItemCategory.daily:
							Singleton<DataTable>.Instance.EquipTableDaily.reset(chIdxs[i], slot);
							break;
						default:
							Debug.LogError("CharacterManager EquipItem error. wrong lookCategory");
							break;
					}
					Singleton<CharacterManager>.Instance.LookUpdate(chIdxs[i]);
				}
			}

			// Fires whenever the item has look data, even if slot -1 left the tables untouched.
			if(OnItemUpdate != null) {
				OnItemUpdate();
			}
		} else {
			Debug.LogError("CharacterManager EquipItem error. key : " + itemID);
		}
	}



}
