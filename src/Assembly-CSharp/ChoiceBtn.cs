/*
 * One choice button that shows a ChoiceMetaData with a background and text colour for its type. On
 * click it sends OnChoice with itself to target, which Choice sets to its own object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoiceBtn : MonoBehaviour {

	public GameObject target;
	public Button btn;
	public Image bg;
	public Text label;
	public GameObject CostObj;
	public Text CostLabel;

	public Sprite[] bgRes;

	public Choice.ChoiceMetaData _data;

	public void SetChoiceBtn(Choice.ChoiceMetaData data) {
		_data = data;
		//버튼 타잎에 따라 뷰 재 조정
		label.text = data.text;

		//데이터 타입에 따른 뷰설정.
		Sprite sp = bgRes[(int)data.choiceType];

		// bgRes is indexed by the enum value (NORMAL 0, PAY 1, FEVER 2), so it needs at least
		// three sprites.
		bg.overrideSprite = sp;
		CostObj.SetActive(false);

		switch(data.choiceType){
			case Choice.ChoiceType.NORMAL:
				label.color = new Color(0.2652f,0.1833f,0.1053f);
			break;
			case Choice.ChoiceType.PAY:
				label.color = new Color(0.6396f,0.1638f,0.1443f);
				// The cost shows only for unbought pay items.
				if(data.cost > 0 ){
					CostLabel.text = data.cost.ToString();
					CostObj.SetActive(true);
				}
				break;
			case Choice.ChoiceType.FEVER:
				label.color = new Color(0.8619f,0.0195f,0.3783f);
				break;
		}
	}

	public void OnClick() {
		target.SendMessage("OnChoice", this);
	}
}
