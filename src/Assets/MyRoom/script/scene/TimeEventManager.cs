using UnityEngine.Events;

// The time events of the event server (declared here; its behaviour comes with the my-room daily issue).
public class TimeEventManager : Singleton<TimeEventManager>
{
	public UnityAction<DataServerEvent> OnHasEvent;

	public void CheckEvent()
	{
	}
}
