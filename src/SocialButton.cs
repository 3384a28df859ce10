/*
 * Each handler logs a social-icon click to analytics under its social type, then opens the
 * matching external page with Application.OpenURL.
 */
using UnityEngine;

public class SocialButton : MonoBehaviour
{
    public void OpenFacebookPage()
    {
        AnalyticsService.SocialIconClicked(AnalyticsService.SocialType.FB);
        Application.OpenURL("https://www.facebook.com/ExampleGame/");
    }

    public void OpenTwitterProfile()
    {
        AnalyticsService.SocialIconClicked(AnalyticsService.SocialType.TWITTER);
        Application.OpenURL("https://twitter.com/ExampleGame");
    }

    public void OpenSteamDevPage()
    {
        AnalyticsService.SocialIconClicked(AnalyticsService.SocialType.STEAM_DEV);
        Application.OpenURL("https://store.steampowered.com/developer/ExampleStudio");
    }

    public void OpenDrabelorWebsite()
    {
        // Uses the SITE social type; the other three handlers use FB, TWITTER and STEAM_DEV.
        AnalyticsService.SocialIconClicked(AnalyticsService.SocialType.SITE);
        Application.OpenURL("https://studio.example");
    }
}
