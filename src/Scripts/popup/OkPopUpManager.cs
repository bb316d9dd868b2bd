/*
 * Single-button message popup that runs its callback when it closes. setOkPopUp stores the
 * callback and fills the labels, OKClick ends the layer, and Close invokes the callback once,
 * clears it and closes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;
using SimpleJSON;

public class OkPopUpManager : mLayer
{
	public Text messageLabel;
	public Text btnLabel;
	public Text titleLabel;

	private UnityAction okDel;

	override protected void Close()
	{
		if (okDel != null) {
			okDel();
			okDel = null;
		}

		base.Close ();
	}

	public void setOkPopUp(string mes, UnityAction del = null, string btnText = "", string title = "")
	{
		if (del != null) {
			okDel = del;
		}

		if (mes != string.Empty) {
			messageLabel.text = string.Format("{0}", mes);
		}
		if (btnLabel != null) {
			if (btnText != string.Empty) {
				btnLabel.text = btnText;
			}
			else {
				// Unlike the message, an empty btnText does not keep the old label; it resets the
				// label to the default text.
				btnLabel.text = "확인";
			}
		}
		if (titleLabel != null) {
			titleLabel.text = title;
		}
	}

	public void OKClick()
	{
		EndLayer ();
	}
}
