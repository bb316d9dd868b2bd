// Stand-in for Stan's Assets (SA_Singleton, Android Native's AndroidTwitterManager and TWResult, iOS Native's ISN_Result): sign-in always succeeds, posting succeeds once signed in.
using System;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance => PluginObject.Get<T>();
}

public class TWResult
{
	public bool IsSucceeded { get; }
	public string Data { get; }
	public TWResult(bool isSucceeded, string data) { IsSucceeded = isSucceeded; Data = data; }
}

public class ISN_Result
{
	public bool IsSucceeded { get; }
}

public class AndroidTwitterManager : SA_Singleton<AndroidTwitterManager>
{
	public event Action<TWResult> OnPostingCompleteAction;
	public event Action<TWResult> OnAuthCompleteAction;
	public bool IsAuthed { get; private set; }

	public void Init(string consumerKey, string consumerSecret) => Debug.Log("[Twitter] init");

	/// <summary>
	/// This stub signs in at once, while Android Native opens Twitter's authorisation.
	/// </summary>
	public void AuthenticateUser()
	{
		IsAuthed = true;
		Debug.Log("[Twitter] authorised");
		OnAuthCompleteAction?.Invoke(new TWResult(true, ""));
	}

	public void Post(string status, Texture2D image)
	{
		Debug.Log("[Twitter] post: " + status);
		OnPostingCompleteAction?.Invoke(new TWResult(IsAuthed, IsAuthed ? "" : "not authorised"));
	}

	public void LogOut() => IsAuthed = false;
}
