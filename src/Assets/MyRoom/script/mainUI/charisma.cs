/*
 * Displays current charisma against the shop manager's maximum as a scrollbar fill and a
 * percentage label, and follows charisma updates while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Charisma : MonoBehaviour
{
	public Scrollbar progress;
	public Text percent;

	public string leftString = string.Empty;

	public void setCharisma(int charisma)
	{
		int maxCharisma = int.Parse(ShopManager.maxCharisma);
		float per = (float)charisma / (float)maxCharisma;
		
		if( progress != null )
		{
			progress.size = per;
		}

		// The percentage is rounded and then capped at 100. For example, 130 of 200 shows 65%, and
		// 250 of 200 shows 100%.
		percent.text = leftString + Mathf.Min( 100.0f, Mathf.Round( per * 100.0f ) ).ToString() + "%";
	}
	
	void OnEnable()
	{
		Singleton<ShopManager>.Instance.OnCharismaUpdate += setCharisma;
		setCharisma(Singleton<ShopManager>.Instance.nowCharisma);
	}
	void OnDisable()
	{
		if( Singleton<ShopManager>.Instance != null )
		{
			Singleton<ShopManager>.Instance.OnCharismaUpdate -= setCharisma;
		}
	}
}
