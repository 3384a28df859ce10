/*
 * Fills up to three event slots on one face of a notebook page from GameManager's DirectEventList.
 * When the list is empty, the first slot shows the no-events message instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class EventsWorldDetails : MonoBehaviour 
{
	public static int EVENTS_PER_PAGE = 3;

	public void Initialize(int page, int face)
	{
		if (GameManager.Instance.Game.DirectEventList.Count == 0)
		{
			transform.Find("Event0/Description").GetComponent<Text>().text = TextManager.NoOngoingEvents();
		}
		else
		{
			// Page 1 starts at index 0 on both faces. On later pages, face 0 starts at 6 × (page −
			// 1) and face 1 starts three earlier. For example, page 2 gives 6 for face 0 and 3 for
			// face 1.
			int indexMin = (2 * EVENTS_PER_PAGE) * (page - 1) - ((face == 1 && page > 1) ? EVENTS_PER_PAGE : 0);
			int bound;

			// Limits the slots to the events that remain. For example, 8 events with indexMin 6
			// gives a bound of 2, and slot Event2 is left untouched.
			if (indexMin + EVENTS_PER_PAGE > GameManager.Instance.Game.DirectEventList.Count)
			{
				bound = GameManager.Instance.Game.DirectEventList.Count - indexMin;
			}
			else
			{
				bound = EVENTS_PER_PAGE;
			}

			for (int i = 0; i < bound; i++)
			{
				var eventTextWidget = transform.Find("Event" + i).gameObject;

				var directEvent = GameManager.Instance.Game.DirectEventList.ElementAt(indexMin + i);

				eventTextWidget.transform.Find("Title").GetComponent<Text>().text = TextManager.OngoingEventTitle(directEvent);
				eventTextWidget.transform.Find("Description").GetComponent<Text>().text = TextManager.OngoingEventDescription(directEvent);
			}
		}
	}
}
