using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enables holiday artwork for one screen position and removes itself when no holiday is on, so the
/// scene needs no separate cleanup when holidays are off.
/// </summary>
public class HolidayContentManager : MonoBehaviour
{
    /// <summary>
    /// Position of content on the scene, various content are for specific position and will call some method to change colors/sprites
    /// </summary>
    [SerializeField]
    private HolidayContentPosition position;

    /// <summary>
    /// Holiday currently set on this content
    /// </summary>
    private HolidayType holiday;

    /// <summary>
    /// Contains all decoration lights for every holiday type, will pick the right sprite sheet with correct color and sprites
    /// </summary>
    private Sprite[] holidayLights;

    /// <summary>
    /// Index into holidayLights of the frame currently shown; it starts at 0, so the first tick
    /// shows frame 1.
    /// </summary>
    private int activeLightsSprite;

    // Start is called before the first frame update
    void Start()
    {
        // Checks run in a fixed order and the first enabled holiday wins; with Christmas and
        // Easter both on, only Christmas is shown.
        if (RemoteConfigManager.Instance.IsHolidayXmas)
        {
            SetHolidaySprite(HolidayType.XMAS, position);
            return;
        }
        if (RemoteConfigManager.Instance.IsHolidayEaster)
        {
            SetHolidaySprite(HolidayType.EASTER, position);
            return;
        }
        if (RemoteConfigManager.Instance.IsHolidaySummer)
        {
            SetHolidaySprite(HolidayType.SUMMER, position);
            return;
        }
        if (RemoteConfigManager.Instance.IsHolidayHalloween)
        {
            SetHolidaySprite(HolidayType.HALLOWEEN, position);
            return;
        }
        // Destroy gameobject is no holiday is active
        Destroy(gameObject);
    }

    /// <summary>
    /// Search gameobject child based on type, get component and sets holiday sprite on it based on holiday and 
    /// position on screen.
    /// </summary>
    /// <param name="holidayType"></param>
    /// <param name="position"></param>
    private void SetHolidaySprite(HolidayType holidayType, HolidayContentPosition position) {
        holiday = holidayType;
        switch (position) {
            case HolidayContentPosition.MAIN_MENU:
                // The child object must be named exactly like the HolidayType value, otherwise
                // Find returns null and this line throws.
                transform.Find(holiday.ToString()).GetComponent<Image>().sprite = AssetBundleManager.Instance.GetHolidayContent(holiday, 2);
                // Forces full opacity, so the image can stay transparent in the scene until a
                // holiday sprite is assigned.
                transform.Find(holiday.ToString()).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                break;
            case HolidayContentPosition.MAIN_GAME_TABLE:
                transform.Find(holiday.ToString()).GetComponent<Image>().sprite = AssetBundleManager.Instance.GetHolidayContent(holiday, 1);
                transform.Find(holiday.ToString()).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                break;
            case HolidayContentPosition.MAIN_GAME_BACKGROUND:
                // The background uses animated lights instead of one static sprite, so it takes no
                // index into the holiday content.
                ActivateHolidayLights();
                break;
            case HolidayContentPosition.MAIN_GAME_ITEM_DETAILS:
                transform.Find(holiday.ToString()).GetComponent<Image>().sprite = AssetBundleManager.Instance.GetHolidayContent(holiday, 0);
                transform.Find(holiday.ToString()).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                break;
            default:
                Debug.LogError("HolidaySpritePosition not handled " + position);
                break;
        }
    }

    /// <summary>
    /// Only used for the content that requires animations so it's splitted to be called only when needed
    /// </summary>
    private void ActivateHolidayLights() {

        holidayLights = AssetBundleManager.Instance.GetHolidayLightsSpritesheet(holiday);
        // The first change runs at once, then every 0.7 seconds until this object is destroyed or
        // disabled.
        InvokeRepeating("ChangeHolidayLights", 0, .7f);
    }

    /// <summary>
    /// Used in a loop to change lights color for different sprite, each sprite handles a different group of light bulbs, this allows
    /// to simulate an animation of connection and disconnection
    /// </summary>
    private void ChangeHolidayLights() {

        // 7 (if we have 8 lights) -> 0
        activeLightsSprite = (activeLightsSprite < (holidayLights.Length - 1)) ? (activeLightsSprite + 1) : 0;

        // Renderers are looked up on every tick, so light bulbs added under the holiday child
        // later are still picked up.
        SpriteRenderer[] lightsRenderer = transform.Find(holiday.ToString()).gameObject.transform.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer s in lightsRenderer)
        {
            // Every bulb shows the same frame; each frame lights a different group of bulbs, which
            // makes them look like they blink in turn.
            s.sprite = holidayLights[activeLightsSprite];
        }
    }
}
