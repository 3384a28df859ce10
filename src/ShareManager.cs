/*
 * Shares the game from a menu action. On mobile it captures the screen cropped to 16:9, saves it
 * as a PNG through SaveService and hands it to NativeShare with localized texts; on other
 * platforms it triggers a Steam screenshot. IsShareEnabled gates every Share call.
 */
using System.Collections;
using Steamworks;
using UnityEngine;

public class ShareManager : MonoBehaviour {
    public enum ShareType {
        GAME, ITEM, CUSTOMER, DEAL, END_GAME
    };

    /// <summary>
    /// Stops a capture coroutine that is still waiting for the end of the frame.
    /// </summary>
    private void OnDestroy() {
        StopAllCoroutines();
    }

    /// <summary>
    /// GAME and ITEM both end in a screenshot share; the other ShareType values are only logged as
    /// errors.
    /// </summary>
    public void Share(ShareType shareType) {
        if (!IsShareEnabled())
            return;

        switch (shareType) {
            case ShareType.GAME:
                ShareGameLink(shareType);
                break;
            case ShareType.ITEM:
                ShareScreenshot(shareType);
                break;
            default:
                Debug.LogError("ShareType: " + shareType + " non gestito.");
                break;
        }
    }

    private void ShareGameLink(ShareType shareType) {
        ShareScreenshot(shareType);
    }

    // The phones share through their share sheet (NativeShare), the PC through the Steam overlay.
    private void ShareScreenshot(ShareType shareType) {
        if (Utils.IsMobilePlatformOrTarget()) {
            StartCoroutine(IEShareScreenshot(shareType));
            return;
        }
        SteamScreenshots.TriggerScreenshot();
    }

    private IEnumerator IEShareScreenshot(ShareType shareType) {
        NativeShare objectToShare = new NativeShare();

        objectToShare.SetSubject(TextManager.ShareThisGame());
        objectToShare.SetTitle(TextManager.ShareThisGame());
        objectToShare.SetText(TextManager.ShareText(shareType));

        // Fix sharing screenshots with wrong aspect ratio
        // Create a Texture2D from the Screen (and adapt it to an aspect ratio of 16:9)
        float ratio = (float) Screen.width / (float) Screen.height;
        int x = 0, y = 0;
        int newWidth = Screen.width, newHeight = Screen.height;
        Texture2D screenShot;
        // Example: on a 1080x2340 screen the ratio is 0.46, so newHeight = 608 and y =
        // (2340-608)/2 = 866, and a centred 1080x608 band is captured. The integer division
        // happens before rounding.
        if (ratio < 16f / 9f) { // Taller
            newHeight = Mathf.RoundToInt(Screen.width * .5625f);
            screenShot = new Texture2D(Screen.width, newHeight);
            y = Mathf.RoundToInt((Screen.height - newHeight) / 2);
        } else if (ratio > 16f / 9f) { // Wider
            newWidth = Mathf.RoundToInt(Screen.height * 1.7777778f);
            screenShot = new Texture2D(newWidth, Screen.height);
            x = Mathf.RoundToInt((Screen.width - newWidth) / 2);
        } else {
            screenShot = new Texture2D(newWidth, newHeight);
        }

        // ReadPixels has to run after rendering finishes, or the frame buffer may not hold the
        // current frame.
        yield return new WaitForEndOfFrame();

        screenShot.ReadPixels(new Rect(x, y, newWidth, newHeight), 0, 0, false);
        screenShot.Apply();

        string timestamp = Utils.GetTimestamp();

        SaveService.SaveScreenshot(screenShot, timestamp);
        objectToShare.AddFile(SaveService.GetScreenshotPath(timestamp), "image/png");
        objectToShare.Share();
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, sharing is always enabled on mobile, and on 64-bit
    /// Windows only when GameServicesManager reports authentication.
    /// </summary>
    public static bool IsShareEnabled() {
        return Utils.IsMobilePlatformOrTarget()
               || Utils.IsWindows64PlatformOrTarget() && GameServicesManager.Instance.Authenticated;
    }
}
