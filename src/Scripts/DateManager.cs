/*
 * Runs the date-selection scene. On first entry it preselects the last couple-look entry that both
 * character 0 and that entry's target character have equipped, or index 0 if none match. The tip
 * stays hidden for the fade. startBIdx is static, so it carries the chosen index across visits
 * until EndScene clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DateManager : mScene
{
	public GameObject tip;
	public DateCoupleShop dateCShop;
	/// <summary>
	/// -1 means "not chosen yet". Any other value skips the equip scan in Start and is reused as
	/// is.
	/// </summary>
	public static int startBIdx = -1;

	int selectBIdx => dateCShop.BIdx;
	public mToggleGroup groupToggle;

	IEnumerator Start()
	{
		Singleton<baseObj>.Instance.playMusic("love_bgm_1");

		if(startBIdx <0)
		{
			startBIdx = 0;
			List<ShopManager.CoupleLookMetaData> coupleLookList = Singleton<ShopManager>.Instance.coupleLookMetaData;
			// Later matches overwrite earlier ones. If entries for targets 2 and 4 both match, 4
			// is used.
			for(int i=0; i<coupleLookList.Count;i++)
			{
				int bChidx = Singleton<CharacterManager>.Instance.getChIdx(coupleLookList[i].field.targetBIdx);
				if(Singleton<CharacterManager>.Instance.isCharacterEquip(0,coupleLookList[i].item.ID)&&Singleton<CharacterManager>.Instance.isCharacterEquip(bChidx,coupleLookList[i].item.ID))
				{
					startBIdx = coupleLookList[i].field.targetBIdx;
				}
			}
		}
		selectToggle(startBIdx);

		tip.SetActive(false);

		yield return new WaitForSeconds(Singleton<baseObj>.Instance.fadeDuration);

		tip.SetActive(true);
	}




	public void DateBtnClick()
	{
		// Stored so that coming back to this scene reselects the same target instead of
		// rescanning.
		startBIdx = selectBIdx;
		Singleton<FlowManager>.Instance.StartDate(selectBIdx);
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
	}

	public void SpDateBtnClick()
	{
		startBIdx = selectBIdx;
		Singleton<FlowManager>.Instance.StartSpDate(selectBIdx);
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
	}

	void selectToggle(int idx)
    {
		groupToggle.selectToggle(idx);
    }

	public override void EndScene()
	{
		// Resetting to -1 makes the next visit run the equip scan again.
		startBIdx = -1;
		base.EndScene();
	}
}
