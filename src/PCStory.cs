/*
 * Fills the story panel for one notebook page and face with up to three visible encounter
 * outcomes, or shows a no-story message when there are none.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class PCStory : MonoBehaviour {

    public static int STORIES_PER_PAGE = 3;

    public void Initialize(int page, int face)
    {
        List<EncounterOutcome> storyList = GameManager.Instance.Game.GetVisibleEncounterOutcomeList();
        transform.Find("HelpButton").gameObject.SetActive(page == 2 && face == 1);
        if (storyList.Count == 0)
        {
            transform.Find("Story" + 0 + "/Description").GetComponent<Text>().text = TextManager.PCStoryNoStory();
        }
        else
        {
            // There are two faces per page, and stories start on page 2: page 2 face 1 gives 0,
            // face 2 gives 3, and page 3 face 1 gives 6.
            int firstIndex = 2 * STORIES_PER_PAGE * (page - 2) + STORIES_PER_PAGE * (face - 1);
            int remaining = 0;
            // The last slot may be partial: with 7 stories, index 6 shows only 1; past the end,
            // remaining goes negative and nothing is written.
            if(firstIndex + STORIES_PER_PAGE > storyList.Count)
            {
                remaining = storyList.Count - firstIndex;
            }
            else
            {
                remaining = STORIES_PER_PAGE;
            }
            
            for (int i=0; i<remaining; i++)
            {
                GameObject story = transform.Find("Story" + i).gameObject;
                EncounterOutcome currStory = storyList.ElementAt(firstIndex + i);
                story.transform.Find("Title").GetComponent<Text>().text = TextManager.OutcomeTitle(currStory);
                story.transform.Find("Description").GetComponent<Text>().text = TextManager.OutcomeDescription(currStory);
            }
        }
    }
}
