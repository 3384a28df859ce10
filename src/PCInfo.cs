/*
 * On Start, fills the player panel with the nickname, a fame bar that spans the current level's
 * point range, and a reputation bar tinted by reputation level. Both Set methods are public and
 * read GameManager.Instance.Game each time, so calling them again refreshes the bars.
 */
using UnityEngine;
using UnityEngine.UI;

public class PCInfo : MonoBehaviour {

	[SerializeField] private GameObject pcName;
	[SerializeField] private GameObject currentLevelObject;
	[SerializeField] private GameObject nextLevelObject;
	[SerializeField] private GameObject reputationSliderObject;
	[SerializeField] private GameObject goPremiumButton;

	void Start () {
		SetCurrentLevelSlider();
		SetCurrentReputationSlider();
		pcName.GetComponent<Text>().text = GameManager.Instance.Game.Pc.Nickname;
	}
	
	// ====
	// PC Level
	// ====

	public void SetCurrentLevelSlider() {
		Slider sliderLevel = currentLevelObject.GetComponent<Slider>();

		PCLevel pcLevel = GameManager.Instance.Game.Level;
		int pcFamePoints = GameManager.Instance.Game.FamePoints;
		// The fame bar runs from this level's minimum to the next level's minimum. For example, if
		// the levels started at 100 and 250 points, 180 fame would fill about 53% of the bar.
		sliderLevel.minValue = PCLevelMethods.GetMinimumPointsForLevel(pcLevel);
		int nextLevelMinimumPoints = 0;
		if(pcLevel != PCLevel.GRANDMASTER) {
			// The next level is the following enum value, which relies on PCLevel values being
			// consecutive in rank order. GRANDMASTER has no next level, so its bar tops out at
			// MAXIMUM_FAME_POINTS and the next-level label is hidden.
			PCLevel nextPcLevel = (PCLevel)((int)pcLevel+1);
			nextLevelMinimumPoints = PCLevelMethods.GetMinimumPointsForLevel(nextPcLevel);
			nextLevelObject.SetActive(true);
			nextLevelObject.transform.GetComponentInChildren<Text>().text = PCLevelMethods.GetLocalizedDescription(nextPcLevel);
		} else {
			nextLevelMinimumPoints = PCLevelMethods.MAXIMUM_FAME_POINTS;
			nextLevelObject.SetActive(false);
		}

		sliderLevel.maxValue = nextLevelMinimumPoints;

		sliderLevel.transform.Find("FillMask/FillArea").transform.GetComponentInChildren<Text>().text= PCLevelMethods.GetLocalizedDescription(pcLevel) + "\n" + TextManager.ExperienceSlider(pcFamePoints, nextLevelMinimumPoints); 
		sliderLevel.value = GameManager.Instance.Game.FamePoints;

		goPremiumButton.SetActive(false);
	}

	public void SetCurrentReputationSlider() {
		Slider sliderReputation = reputationSliderObject.GetComponent<Slider>();

		PCReputation pcReputation = GameManager.Instance.Game.ReputationLevel;
		// Unlike fame, reputation always uses the same fixed range; only the colors and the label
		// change with the level, with background and fill taking the two variants of GetColor.
		sliderReputation.minValue = PCReputationMethods.MINIMUM_REPUTATION_POINTS;
		sliderReputation.maxValue = PCReputationMethods.MAXIMUM_REPUTATION_POINTS;
		sliderReputation.value = GameManager.Instance.Game.Reputation;

		sliderReputation.transform.Find("Background").GetComponent<Image>().color = PCReputationMethods.GetColor(pcReputation, true);
		sliderReputation.transform.Find("FillMask/FillArea/Fill").GetComponent<Image>().color = PCReputationMethods.GetColor(pcReputation, false);

		sliderReputation.transform.Find("FillMask/FillArea").transform.GetComponentInChildren<Text>().text = TextManager.GetReputationLevelName(pcReputation); 
	}
}
