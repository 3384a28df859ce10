/*
 * Shows a modal alert inside the auction canvas and reports the player's choice back to the parent
 * AuctionCanvasManager. Initialize finds that manager, tints the frame and buttons, fills in the
 * texts, and shows either a lone OK button or the do-it and cancel pair. Both button handlers pass
 * a method name to the manager's RemoveAlertWindow, so Initialize must run before any button is
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AuctionAlertWindowManager : MonoBehaviour
{
    /// <summary>
    /// Name sent to RemoveAlertWindow by OkButton; Initialize sets it, and it is null until then.
    /// </summary>
    private string okButtonMethod = null;

    [SerializeField]
    private Text title = null;
    [SerializeField]
    private Text description = null;
    [SerializeField]
    private GameObject doItButton = null;
    [SerializeField]
    private GameObject okButton = null;
    [SerializeField]
    private GameObject cancelButton = null;
    private AuctionCanvasManager auctionManager = null;

    public void Initialize(string title, string description, bool okButtonOnly = true, string methodNameforOkButton = "")
    {
        auctionManager = GetComponentInParent<AuctionCanvasManager>();
        // SetColors uses auctionManager, so it has to run after the lookup above.
        SetColors();

        this.title.text = title;
        this.description.text = description;

        doItButton.SetActive(!okButtonOnly);
        okButton.SetActive(okButtonOnly);
        cancelButton.SetActive(!okButtonOnly);

        // An empty name falls back to the name CancelButton sends, so Initialize("T", "D") makes
        // OK behave like cancel.
        okButtonMethod = methodNameforOkButton != "" ? methodNameforOkButton : "AlertWindowCancelButton";
    }

    public void OkButton()
    {
        auctionManager.RemoveAlertWindow(okButtonMethod);
    }

    public void CancelButton()
    {
        auctionManager.RemoveAlertWindow("AlertWindowCancelButton");
    }

    private void SetColors()
    {
        // The frame child "Bordo" must exist under this object; it gets false, while the buttons
        // get true.
        auctionManager.SetColorByAuctionType(transform.Find("Bordo").gameObject, false);
        auctionManager.SetColorByAuctionType(doItButton, true);
        auctionManager.SetColorByAuctionType(okButton, true);
        auctionManager.SetColorByAuctionType(cancelButton, true);
    }

}
