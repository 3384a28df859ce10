/*
 * Two disclaimer buttons. Each logs a social-icon click for analytics, then opens an external page
 * in the browser.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisclaimerWindowCanvas : MonoBehaviour
{
    public void RoadmapButton()
    {
        AnalyticsService.SocialIconClicked(AnalyticsService.SocialType.ROADMAP);
        Application.OpenURL("https://roadmap.studio.example/board");
    }
    public void PrivacyButton()
    {
        AnalyticsService.SocialIconClicked(AnalyticsService.SocialType.PRIVACY);
        Application.OpenURL("https://studio.example/privacy-policy");
    }
}
