using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// The "+N" heart over a boy in the story; it hides again after a moment.
public class likeUp : MonoBehaviour
{
	public Text label;

	public void setLikeUp(int chIdx, int point)
	{
		label.text = string.Format("{0} ♥+{1}", Singleton<DataTable>.Instance.BoyNames[Singleton<CharacterManager>.Instance.getBIdx(chIdx)], point);
		gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(hide());
	}

	IEnumerator hide()
	{
		yield return new WaitForSeconds(1.5f);
		gameObject.SetActive(false);
	}
}
