/*
 * Displays a running elapsed-time count as HH:MM:SS in a UI text, adding one step after each wait
 * and flipping an optional marker object on every tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Tapjoy;




public class Timer : MonoBehaviour
{

	public GameObject mark;
	public Text label;

    float sec;

	System.Collections.IEnumerator startTimer(float startTime, float distance = 1f)
	{
		while(true)
		{
			var time= System.TimeSpan.FromSeconds(sec);
				// TimeSpan.Hours wraps after 23 because days are not shown, so 90000 seconds reads
				// 01:00:00.
				label.text=string.Format("{0:D2}:{1:D2}:{2:D2}",time.Hours, time.Minutes, time.Seconds);
					yield return new WaitForSeconds(distance);
						// The sec field is never reset, so re-enabling continues from the earlier
						// total.
						sec += distance;
						if(mark!=null)
						{
						mark.SetActive(!mark.activeSelf);
						}
		}
	}
	
	void OnEnable()
	{
		StartCoroutine(startTimer(sec,1));
	}

}
