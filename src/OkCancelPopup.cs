/*
 * Sets up a two-button confirmation popup and holds back the chosen callback until the layer
 * closes. setOkCancelPopUp fills the labels, stores the callbacks and wires both buttons. Ok or
 * Cancel copies its callback into OnClose and calls EndLayer. The overridden Close runs OnClose
 * once, clears it, and then calls the base Close.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;
using SimpleJSON;

public class OkCancelPopUp : mLayer
{
	public Text message;
	public Button okBtn;
	public Button cancelBtn;
	public Text okBtnLabel;
	public Text cancelBtnLabel;
	
	private UnityAction OnCancel;
	private UnityAction OnOk;
	private UnityAction OnClose;

	public void setOkCancelPopUp(UnityAction okDel, string mes = "", string okText = "확인", string cancelText = "취소", UnityAction cancelDel = null)
	{
		// An empty argument leaves the text already on the label unchanged.
		if (message != null && mes != string.Empty) {
			message.text = string.Format("{0}", mes);
		}
		if (okBtnLabel != null && okText != string.Empty) {
			okBtnLabel.text = okText;
		}
		if (cancelBtnLabel != null && cancelText != string.Empty) {
			cancelBtnLabel.text = cancelText;
		}

		// A null okDel keeps whatever OnOk was stored before, so one instance can be set up
		// several times.
		if (okDel != null) {
			OnOk = okDel;
		}

		// Listeners are cleared before adding so that repeated setup never stacks several Ok calls
		// on one click.
		okBtn.onClick.RemoveAllListeners();
		okBtn.onClick.AddListener(Ok);

		if (cancelDel != null) {
			OnCancel = cancelDel;
		}

		cancelBtn.onClick.RemoveAllListeners();
		cancelBtn.onClick.AddListener(Cancel);
	}

	override protected void Close()
	{
		if (OnClose != null) {
			OnClose();
			OnClose = null;
		}

		base.Close ();
	}

	public void Ok()
	{
		if (OnOk != null) {
			OnClose = OnOk;
		}

		EndLayer ();
	}

	public void Cancel()
	{
		if (OnCancel != null) {
			OnClose = OnCancel;
		}

		EndLayer ();
	}
}
