using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton living in the first scene: it loads the game's scenes, directly or behind
/// the fader (FaderCanvass), and tells the MusicPlayer which scene is playing.
/// </summary>
public class LevelManager : MonoBehaviour
{
    private static LevelManager instance;

    /// <summary>
    /// Every scene the game loads; the names are the scenes' names.
    /// </summary>
    public enum SceneNames
    {
        A0_PreliminaryScene,
        AA_MainMenu,
        AB_Localization,
        BA_CharacterCustomization,
        CB_MainGame,
        DA_EndGameWin,
        DB_EndGameLose,
        EA_Credits
    }

    /// <summary>
    /// The fader: its animation covers the screen (ending in FaderCanvass.FadeDone), then it asks
    /// for LoadWhileFading, and fades back in on arrival.
    /// </summary>
    [SerializeField]
    private GameObject faderCanvasPrefab;

    // The scene LoadWhileFading loads once the fader has covered the screen.
    private SceneNames sceneToLoad = SceneNames.AA_MainMenu;
    private bool loadPending = false;

    public static LevelManager Instance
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

    /// <summary>
    /// Loads the scene at once, without the fader.
    /// </summary>
    public void BasicLoadScene(SceneNames sceneName)
    {
        loadPending = false;
        SceneManager.LoadScene(sceneName.ToString());
        SetMusicScene(sceneName);
    }

    /// <summary>
    /// Loads the scene behind the fader: the fader covers the screen, then calls LoadWhileFading.
    /// A request made while another is waiting replaces its scene.
    /// </summary>
    public void LoadLevel(SceneNames sceneName)
    {
        sceneToLoad = sceneName;
        if (loadPending)
        {
            return;
        }
        loadPending = true;

        GameObject fader;
        if (faderCanvasPrefab != null)
        {
            fader = Instantiate(faderCanvasPrefab);
        }
        else
        {
            fader = new GameObject("FaderCanvass");
            fader.AddComponent<Animator>();
        }
        if (fader.GetComponent<FaderCanvass>() == null)
        {
            fader.AddComponent<FaderCanvass>();
        }
    }

    /// <summary>
    /// Called by the fader once the screen is covered.
    /// </summary>
    public void LoadWhileFading()
    {
        BasicLoadScene(sceneToLoad);
    }

    /// <summary>
    /// withFade: through the fader (from a running game, the credits, the end screens); false loads
    /// at once (from the language choice).
    /// </summary>
    public void LoadMainMenu(bool withFade)
    {
        if (withFade)
        {
            LoadLevel(SceneNames.AA_MainMenu);
        }
        else
        {
            BasicLoadScene(SceneNames.AA_MainMenu);
        }
    }

    public void LoadChooseLanguage()
    {
        LoadLevel(SceneNames.AB_Localization);
    }

    /// <summary>
    /// A new game (already made by GameManager.StartNewGame) begins with the character customization.
    /// </summary>
    public void StartGame()
    {
        LoadLevel(SceneNames.BA_CharacterCustomization);
    }

    /// <summary>
    /// Hands the saved game to the GameManager and opens the main game.
    /// </summary>
    public void LoadGame(Game game)
    {
        GameManager.Instance.LoadGame(game);
        LoadLevel(SceneNames.CB_MainGame);
    }

    public void LoadGameCredits()
    {
        LoadLevel(SceneNames.EA_Credits);
    }

    public void LoadEndGameWin()
    {
        LoadLevel(SceneNames.DA_EndGameWin);
    }

    public void LoadEndGameLose()
    {
        LoadLevel(SceneNames.DB_EndGameLose);
    }

    public void QuitRequest()
    {
        Debug.Log("Quit requested");
        Application.Quit();
    }

    private void SetMusicScene(SceneNames sceneName)
    {
        if (MusicPlayer.Instance != null)
        {
            MusicPlayer.Instance.SetCurrentScene(sceneName);
        }
    }
}
