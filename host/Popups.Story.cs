using System.Collections.Generic;
using UnityEngine;

// The story popups' prefab parts: character pools, buttons, the name fields' length limits.
public static partial class Popups
{
	static partial void StoryPopups(Dictionary<string, mLayer> pool)
	{
		reviewPopup review = (reviewPopup)pool["reviewpopup"];
		review.ChPool = NewPool(review.ChPool);
		global::Build.Button("goReviewBtn", review.transform, review.goReviewBtnClick);

		datePopup date = (datePopup)pool["datepopup"];
		date.ChPool = NewPool(date.ChPool);
		global::Build.Button("goBtn", date.transform, date.goBtnClick);

		insertNamePopup name = (insertNamePopup)pool["insertnamepopup"];
		name.lastNameInput.onValueChanged.AddListener(name.OnLastNameChange);
		name.NameInput.onValueChanged.AddListener(name.OnNameChange);
		global::Build.Button("okBtn", name.transform, name.okBtnClick);

		illustSharePopup illust = (illustSharePopup)pool["illustsharepopup"];
		Transform btns = illust.Btns.transform;
		global::Build.Button(illust.illust.gameObject, illust.illust.OnTouch);
		global::Build.Button(illust.twitBtn, illust.twitBtnClick).transform.SetParent(btns, false);
		illust.twitGoldLabel.transform.SetParent(illust.twitBtn.transform, false);
		global::Build.Button(illust.replayBtn, illust.replayBtnClick).transform.SetParent(btns, false);
		global::Build.Button("closeBtn", btns, illust.EndLayer);
	}

	// The prefab's CharacterPool holding the heroine and the boys (dressed by the popup, not by the saved outfit), in place of the blank one.
	static CharacterPool NewPool(CharacterPool blank)
	{
		Transform parent = blank.transform.parent;
		Object.DestroyImmediate(blank.gameObject);
		CharacterPool pool = Characters.Pool(parent);
		foreach (CharacterAutoLook auto in pool.GetComponentsInChildren<CharacterAutoLook>(true)) Object.DestroyImmediate(auto);
		return pool;
	}
}
