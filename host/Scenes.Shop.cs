using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

// My Room as its scene holds it: the heroine, gold and charisma bars, the shop panel with its tabs (closet, couple
// shop), the premium and like-check buttons and the like-check popup.
public static partial class Scenes
{
	static readonly string[] slots = { "hair", "top", "bottom", "acc", "face" };

	static void MyRoom()
	{
		MyroomManager room = Scene<MyroomManager>("myroom");
		Transform t = room.transform;
		Dress(Characters.Make(0, t));
		global::Build.Comp<GoldBar>("gold", t);
		global::Build.Comp<Charisma>("charisma", t).leftString = "매력도 ";
		room.goBtnText.name = "goBtn";
		global::Build.Button(room.goBtnText.gameObject, room.goStoryBtnClick);
		global::Build.Button("dateBtn", t, room.goDateBtnClick);
		global::Build.Button("albumBtn", t, room.albumBtnClick);
		global::Build.Button(room.premiumBtn, room.packageBtnClick);
		global::Build.Button(room.likeCheckBtn, room.likeCheckBtnClick).gameObject.SetActive(false);

		MyroomShop shop = room.shop;
		shop.gameObject.AddComponent<Animator>();
		MyCloset closet = global::Build.Comp<MyCloset>("closet", shop.transform, "SetItems=2", "PrmSetItems=1");
		for (int i = 0; i < closet.SetItems.Length; i++) Row(closet.SetItems[i], "set" + (i + 1), closet.SetItems[i].set, closet.SetItems[i].partItems);
		Row(closet.PrmSetItems[0], "premium", closet.PrmSetItems[0].set, closet.PrmSetItems[0].partItems);

		GameObject couplePage = global::Build.Obj("coupleShop", shop.transform);
		MyroomCoupleShop couple = global::Build.Obj("couple", couplePage.transform).AddComponent<MyroomCoupleShop>();
		couple.pool = Pool(couplePage.transform);
		global::Build.Fill(couple, "particle=1");
		Card(couple, "couple");
		Tabs(global::Build.Comp<mToggleGroup>("boys", couplePage.transform), couple.setCoupleItem, null, "boy1", "boy2", "boy3", "boy4", "boy5");
		Tabs(shop.categoryGroup, shop.setShop, new[] { closet.gameObject, couplePage }, "closetTab", "coupleTab");

		LikeCheckPopup like = room.likeCheckPop;
		like.gameObject.SetActive(false);
		Object.DestroyImmediate(like.shopToggle.gameObject);
		like.shopToggle = shop.categoryGroup;
		for (int i = 0; i < 5; i++) global::Build.Comp<likeCheckItem>("like" + (i + 1), like.transform).bIdx = i;
		Open(room);
	}

	static void Date() { DateScene(); }

	// A character as the shops show it: wearing the hanbok table.
	public static BlueCharacter Dress(Character c)
	{
		BlueCharacter ch = (BlueCharacter)c;
		ch.isHanbok = true;
		return ch;
	}

	public static CharacterPool Pool(Transform parent)
	{
		CharacterPool pool = Characters.Pool(parent);
		foreach (Character ch in pool.characters) Dress(ch);
		return pool;
	}

	// A closet row: the set card and one card per part slot.
	static void Row<T>(MonoBehaviour row, string name, EquipItemManager set, List<T> parts) where T : EquipItemManager
	{
		row.name = name;
		Card(set, name);
		foreach (string s in slots) parts.Add(Card(global::Build.Comp<T>(name + "_" + s, row.transform), name + "_" + s));
	}

	// An item card's state buttons, in ItemState order: buy, not for sale (no button), equip, unequip.
	public static T Card<T>(T card, string name) where T : EquipItemManager
	{
		card.name = card.ItemNameLabel.name = name;
		if (card.PriceLabel != null) card.PriceLabel.name = name + "_price";
		UnityAction[] clicks = { card.BuyClick, null, card.EquipClick, card.UnEquipClick };
		string[] kinds = { "buy", "notsale", "equip", "unequip" };
		card.btns.stateBtns = kinds.Select((k, i) => global::Build.Obj(name + "_" + k, card.btns.transform, false)).ToArray();
		for (int i = 0; i < 4; i++) if (clicks[i] != null) global::Build.Button(card.btns.stateBtns[i], clicks[i]);
		return card;
	}

	// Tabs: a toggle (with its button) per name, its page shown while it is on; selecting one calls select.
	public static void Tabs(mToggleGroup group, UnityAction<int> select, GameObject[] pages, params string[] names)
	{
		for (int i = 0; i < names.Length; i++)
		{
			mToggle toggle = global::Build.Obj(names[i], group.transform).AddComponent<mToggle>();
			toggle.onObj = pages != null ? pages[i] : global::Build.Obj("on", toggle.transform, false);
			toggle.onObj.SetActive(false);
			global::Build.Button(toggle.gameObject, toggle.OnClick);
			group.toggles.Add(toggle);
		}
		group.onChange.AddListener(select);
	}
}
