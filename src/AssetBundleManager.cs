using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton handing out the window prefabs and the art by name. The art bundles are not
/// here: every picture asked for is a blank placeholder Sprite carrying the name asked, made once
/// and kept, and spritesheets are arrays of such sprites in the size their callers index.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
    private static AssetBundleManager instance;

    // Frames in a sheet: an NPC slot sheet (one sprite per variant), an employee sheet (0 = wide
    // portrait, 1 = small portrait), the holiday lights (one frame per group of bulbs lit).
    private const int NPC_SPRITESHEET_SIZE = 4;
    private const int EMPLOYEE_SPRITESHEET_SIZE = 2;
    private const int HOLIDAY_LIGHTS_SPRITESHEET_SIZE = 8;

    [SerializeField] private GameObject genericWindowPrefab;
    [SerializeField] private GameObject genericBigWindowPrefab;
    [SerializeField] private GameObject tutorialWindowPrefab;
    [SerializeField] private GameObject rateUsWindowPrefab;
    [SerializeField] private GameObject goPremiumWindowPrefab;

    // Parent of the window templates built here: kept inactive, so the templates run nothing, while
    // their copies (made at the root) are active.
    private GameObject templateRoot;

    private Texture2D blankTexture;
    private Dictionary<string, Sprite> spriteCache = new Dictionary<string, Sprite>();
    private Dictionary<string, Sprite[]> spritesheetCache = new Dictionary<string, Sprite[]>();

    public static AssetBundleManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;

        DontDestroyOnLoad(this.gameObject);
    }

    #region Windows
    public GameObject GetGenericWindow()
    {
        if (genericWindowPrefab == null)
        {
            genericWindowPrefab = BuildWindowTemplate<GenericWindow>("GenericWindowCanvas");
        }
        return genericWindowPrefab;
    }

    public GameObject GetGenericBigWindow()
    {
        if (genericBigWindowPrefab == null)
        {
            genericBigWindowPrefab = BuildWindowTemplate<GenericWindow>("GenericBigWindowCanvas");
        }
        return genericBigWindowPrefab;
    }

    public GameObject GetTutorialWindow()
    {
        if (tutorialWindowPrefab == null)
        {
            tutorialWindowPrefab = BuildWindowTemplate<TutorialWindowCanvas>("TutorialWindowCanvas");
        }
        return tutorialWindowPrefab;
    }

    public GameObject GetRateUsWindow()
    {
        if (rateUsWindowPrefab == null)
        {
            rateUsWindowPrefab = BuildWindowTemplate<RateUsWindowCanvas>("RateUsWindowCanvas");
        }
        return rateUsWindowPrefab;
    }

    public GameObject GetGoPremiumWindow()
    {
        if (goPremiumWindowPrefab == null)
        {
            goPremiumWindowPrefab = BuildWindowTemplate<GoPremiumWindowCanvas>("GoPremiumWindowCanvas");
        }
        return goPremiumWindowPrefab;
    }

    /// <summary>
    /// A window template for a prefab that was not set: the window's component and the AudioSource
    /// the windows play their sounds on, under the inactive template root.
    /// </summary>
    private GameObject BuildWindowTemplate<T>(string name) where T : Component
    {
        if (templateRoot == null)
        {
            templateRoot = new GameObject("AssetBundleTemplates");
            templateRoot.SetActive(false);
            templateRoot.transform.SetParent(this.transform, false);
        }
        GameObject template = new GameObject(name);
        template.transform.SetParent(templateRoot.transform, false);
        template.AddComponent<AudioSource>();
        template.AddComponent<T>();
        return template;
    }
    #endregion

    #region Art
    /// <summary>
    /// Null for an item without a sprite name.
    /// </summary>
    public Sprite GetItemSprite(string spriteName)
    {
        return GetSprite("item_", spriteName);
    }

    public Sprite GetShopSprite(string spriteName)
    {
        return GetSprite("shop_", spriteName);
    }

    public Sprite GetRecurrentCharacterSprite(string characterName)
    {
        return GetSprite("recurrent_", characterName);
    }

    /// <summary>
    /// The holiday picture for a place on screen: 0 item details, 1 main game table, 2 main menu.
    /// </summary>
    public Sprite GetHolidayContent(HolidayType holiday, int index)
    {
        return GetSprite("holiday_", holiday.ToString() + "_" + index);
    }

    public Sprite[] GetNPCSpritesheet(string sheetName)
    {
        return GetSpritesheet("npc_", sheetName, NPC_SPRITESHEET_SIZE);
    }

    /// <summary>
    /// The role's sheet for a level, e.g. "Clerk2": 0 the wide portrait, 1 the small one.
    /// </summary>
    public Sprite[] GetEmployeeSpritesheet(string sheetName)
    {
        return GetSpritesheet("employee_", sheetName, EMPLOYEE_SPRITESHEET_SIZE);
    }

    public Sprite[] GetHolidayLightsSpritesheet(HolidayType holiday)
    {
        return GetSpritesheet("holiday_lights_", holiday.ToString(), HOLIDAY_LIGHTS_SPRITESHEET_SIZE);
    }

    // The cache keys carry the kind, so an item and a shop of the same name stay apart; the
    // sprite's name is the name asked for.
    private Sprite GetSprite(string kind, string spriteName)
    {
        if (string.IsNullOrEmpty(spriteName))
        {
            return null;
        }
        Sprite sprite;
        if (!spriteCache.TryGetValue(kind + spriteName, out sprite))
        {
            sprite = CreateBlankSprite(spriteName);
            spriteCache.Add(kind + spriteName, sprite);
        }
        return sprite;
    }

    private Sprite[] GetSpritesheet(string kind, string sheetName, int size)
    {
        if (string.IsNullOrEmpty(sheetName))
        {
            return new Sprite[] { };
        }
        Sprite[] sheet;
        if (!spritesheetCache.TryGetValue(kind + sheetName, out sheet))
        {
            sheet = new Sprite[size];
            for (int i = 0; i < size; i++)
            {
                sheet[i] = CreateBlankSprite(sheetName + "_" + i);
            }
            spritesheetCache.Add(kind + sheetName, sheet);
        }
        return sheet;
    }

    private Sprite CreateBlankSprite(string spriteName)
    {
        if (blankTexture == null)
        {
            blankTexture = new Texture2D(1, 1);
        }
        Sprite sprite = Sprite.Create(blankTexture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = spriteName;
        return sprite;
    }
    #endregion
}
