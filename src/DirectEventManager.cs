using UnityEngine;


/*A series of events that occur during the day that affect the gameplay and/or the narrative.
 * */
public class DirectEventManager : MonoBehaviour {

    /*Computer audio to be played after the alert in the case of a positive event*/
    public AudioClip positiveEventAudio;
    /*Computer audio to be played after the alert in the case of a negative event*/
    public AudioClip negativeEventAudio;

    /*Event which is associated with the alert created when opening the CME*/
    private DirectEvent windowEvent;
    /*Event which is associated with opening the CME*/
    private DirectEvent journalEvent;
    /*Singleton static*/
    private static DirectEventManager instance;

    /// <summary>
    /// The latest instance always replaces the stored one, with no check for an existing copy.
    /// </summary>
    private void Awake() {
        instance = this;
    }

    /*Used to initialize the two events when opening the CME
     returns the window to be populated with the event data*/
    public StartDayWindowData Initialize() {
        // The journal event is recorded in the game's event list, while the window event is only
        // counted in the stats and shown.
        journalEvent = DirectEventService.GenerateJournalDirectEvent();
        if (journalEvent != null) {
            GameManager.Instance.Game.DirectEventList.Add(journalEvent);
            GameManager.Instance.Game.GameStats.IncrementEvents(false, journalEvent.Positive);
        }

        windowEvent = DirectEventService.GenerateWindowDirectEvent();
        if (windowEvent != null) {
            GameManager.Instance.Game.GameStats.IncrementEvents(true, windowEvent.Positive);
            string resolvedEffect = DirectEventService.ResolveEventEffect(windowEvent.Effect, windowEvent.ValueMax);
            return new StartDayWindowData(TextManager.DirectEventTitle(windowEvent),
                                          TextManager.GenerateEventAdDescription(windowEvent, resolvedEffect),
                                          windowEvent.Positive ? WindowAudioType.POSITIVE_EVENT : WindowAudioType.NEGATIVE_EVENT);
        }
        // No window event means there is no start-of-day window to show.
        return null;
    }

    public static DirectEventManager Instance {
        get {
            return instance;
        }
    }

    public DirectEvent JournalEvent {
        get {
            return journalEvent;
        }
    }
}
