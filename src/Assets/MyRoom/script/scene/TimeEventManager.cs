/*
 * CheckEvent starts a coroutine that downloads the event list, parses each entry, and keeps one
 * PlayerPrefs key per event id so each event is announced only on the first check that sees it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

// 이벤트 서버의 기간 이벤트: 아직 받지 않은 이벤트마다 OnHasEvent 한 번
public class TimeEventManager : Singleton<TimeEventManager>
{
	const string eventURL = "http://event.game.example/event/list";

	public UnityAction<DataServerEvent> OnHasEvent;

	public void CheckEvent()
	{
		StartCoroutine(CheckEvent_process());
	}

	IEnumerator CheckEvent_process()
	{
		WWW www = new WWW(eventURL);
		yield return www;

		JSONObject json = WasPHP.GetJsonFromWWW(www);
		www.Dispose();
		// GetJsonFromWWW gives null on a download error, which ends the check without announcing
		// anything.
		if (json == null)
			yield break;

		for (int i = 0; i < json.Count; i++)
		{
			DataServerEvent eventData = new DataServerEvent();
			eventData.Parse(json[i]);
			string key = "TimeEvent_" + eventData.evtId;
			if (PlayerPrefs.HasKey(key))
				continue;
			// The key is saved before the callback, so an event seen while OnHasEvent is null is
			// still marked and never reported later.
			PlayerPrefs.SetInt(key, 1);
			if (OnHasEvent != null)
				OnHasEvent(eventData);
		}
	}
}
