/*
 * Reuses the OK/Cancel popup so that OK puts the event flow into play state with choice index 0
 * and restarts the main flow, while Cancel gets no callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class NormalEndingPopup : OkCancelPopUp {
	public void setNormalEndingPopup(string message = "")
	{
		setOkCancelPopUp(goStory, message);
	}

    void goStory()
    {
        Singleton<DataTable>.Instance.EventFlow.State = DataTable.mEventFlow.FlowState.play;
        Singleton<DataTable>.Instance.EventFlow.ChoiceIdx = 0;
        Singleton<FlowManager>.Instance.StartMainFlow();
    }
}
