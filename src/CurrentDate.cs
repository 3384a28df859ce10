/*
 * Shows the current game day as a day-of-week number and a week number. A coroutine waits every
 * frame until GameManager's Day differs from the last shown day, then refreshes both labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CurrentDate : MonoBehaviour
{
	private Text dayString;
	private Text weekString;

	/// <summary>
	/// Starting at -1 makes the first check succeed for any non-negative day, so the labels are
	/// filled as soon as the coroutine starts.
	/// </summary>
	public int oldDay = -1;

	// Use this for initialization
	private void Start ()
	{
		dayString = transform.Find("CalendarDayValue").GetComponent<Text>();
		weekString = transform.Find("CalendarWeekValue").GetComponent<Text>();
		StartCoroutine(UpdateDate());
	}

	private void OnDestroy()
	{
		StopCoroutine(UpdateDate());
	}
	
	private IEnumerator UpdateDate()
	{
		while (true)
		{
			// WaitUntil evaluates the lambda once per frame, so the labels are rewritten only when
			// the day changes.
			yield return new WaitUntil(() => GameManager.Instance.Game.Day != oldDay);

			oldDay = GameManager.Instance.Game.Day;

			dayString.text = Utils.GetDayOfWeekNumber(GameManager.Instance.Game.Day).ToString();
			weekString.text = Utils.GetWeekNumber(GameManager.Instance.Game.Day).ToString();
        }
	}
}
