using UnityEngine;

// The ratings battle (declared here; its behaviour comes with the main-story issue).
public class battle : MonoBehaviour
{
	public class Logic
	{
		public enum Result { win, lose }

		public void goStory(string xmlFile, Result result)
		{
		}
	}
}
