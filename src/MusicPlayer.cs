using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persists across scene loads as a singleton; the first instance to run Start wins and later
/// copies destroy themselves.
/// </summary>
public class MusicPlayer : MonoBehaviour
{
    // Singleton
    private static MusicPlayer instance = null;
    public static MusicPlayer Instance
    {
        get { return instance; }
    }

    // Audio
    public AudioClip mainThemeClip;
    public AudioClip suburbsClip;
    public AudioClip commercialClip;
    public AudioClip downtownClip;
    public AudioClip mainStreetClip;
    public AudioClip loseGameClip;
    public AudioClip winGameClip;
    public AudioClip creditsClip;

    private static float MUSIC_DELAY = 1f;

    private AudioSource music;

    private LevelManager.SceneNames currentScene = LevelManager.SceneNames.AA_MainMenu;

    public bool MusicIsPlaying()
    {
        return music.isPlaying;
    }

    public bool MusicHasLoop() {
        return music.loop;
    }

    public bool IsCurrentClip(AudioClip audioClip)
    {
        return music.clip == audioClip;
    }

    public void ChangeVolume(float volume) {
        music.volume = volume;
    }

    // Use this for initialization
    void Start()
    {
        // A duplicate is destroyed before touching instance, so the surviving player keeps its
        // clip and coroutine across scene reloads.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        // Every other member dereferences music, so calling them before Start has run on the
        // surviving instance throws.
        music = GetComponent<AudioSource>();
        SetPlayingMusic(mainThemeClip, true);
        StartCoroutine(WaitForTrackToEnd());
    }

    private void OnDestroy() {
        StopCoroutine(WaitForTrackToEnd());
        Debug.Log("MusicPlayer Coroutines stopped");
    }

    // this method "wait" for the current audio track to end, and sets the new selected clip or the main theme
    // must be called ONLY ONCE
    IEnumerator WaitForTrackToEnd()
    {
        // Polls rather than reacting to clip end; each branch yields, so the loop never spins
        // within one frame.
        while (true)
        {
            // Looping tracks never end on their own, so the player only rechecks every 5 seconds
            // and leaves the track alone.
            if (MusicHasLoop()) { // a track with a loop is currently playing
                yield return new WaitForSeconds(5f);
            }
            else if (currentScene == LevelManager.SceneNames.CB_MainGame) // we are in the main game
            {
                if (MusicIsPlaying()) // a track is currently playing, trying to figure out which one
                {
                    if (IsCurrentClip(mainThemeClip))
                    {
                        yield return new WaitForSeconds(2f); //still playing main theme continue with the current track
                    }
                    else // we are playing one of the shop's theme
                    {
                        // Falls back to the main theme when the shop's position matches none of
                        // the four districts.
                        AudioClip clip = GetShopMusicToBePlayed();
                        if (!IsCurrentClip(clip)) // not playing the right track, changing it.
                        {
                            // After switching, waits 5 seconds so the delayed start (1 second) has
                            // begun before the next check.
                            SetPlayingMusicWithDelay(clip, MUSIC_DELAY);
                            yield return new WaitForSeconds(5f);

                        }
                        else {
                            yield return new WaitForSeconds(2f);
                        }
                    }
                }
                else { //no music playing, starting a new one
                    // When playback stops in the main game, the main theme and the district theme
                    // alternate: any finished track other than the main theme is followed by the
                    // main theme, and the main theme is followed by the shop's theme.
                    if (!IsCurrentClip(mainThemeClip)) // main theme must be played now
                    {
                        SetPlayingMusic(mainThemeClip);
                    }
                    else // corresponding shop music must be played
                    {
                        SetPlayingMusic(GetShopMusicToBePlayed());
                    }
                    yield return new WaitForSeconds(5f);

                }
            }
            else { // this should not happen
                // Reached whenever a non-looping track is set outside the main game, for example
                // before SetCurrentScene has been called.
                Debug.LogError("no loop set outside main menu in current scene" + currentScene.ToString());
                yield return new WaitForSeconds(5f);
            }
        }
    }

    public void SetCurrentScene(LevelManager.SceneNames sceneName)
    {
        currentScene = sceneName;
        // Menu scenes loop the main theme; the main game plays it once so the coroutine can hand
        // over to the district track afterwards.
        switch (currentScene)
        {
            case (LevelManager.SceneNames.AA_MainMenu):
            case (LevelManager.SceneNames.AB_Localization):
            case (LevelManager.SceneNames.BA_CharacterCustomization):
                if (!IsCurrentClip(mainThemeClip))
                {
                    SetPlayingMusicWithDelay(mainThemeClip, MUSIC_DELAY, true); // playing main theme with loop
                }
                else
                {
                    // Toggling loop on the clip already playing avoids an audible restart when
                    // moving between menu scenes.
                    music.loop = true; //setting loop without restarting the clip        
                }
                break;
            case (LevelManager.SceneNames.CB_MainGame):
                if (!IsCurrentClip(mainThemeClip))
                {
                    SetPlayingMusicWithDelay(mainThemeClip, MUSIC_DELAY); // playing main theme without loop
                }
                else
                {
                    music.loop = false; //setting loop off without restarting the clip        
                }
                break;
            // End and credits tracks always restart, even if the same clip is already playing.
            case (LevelManager.SceneNames.DA_EndGameWin):
                SetPlayingMusicWithDelay(winGameClip, MUSIC_DELAY, true); 
                break;
            case (LevelManager.SceneNames.DB_EndGameLose):
                SetPlayingMusicWithDelay(loseGameClip, MUSIC_DELAY, true);
                break;
            case (LevelManager.SceneNames.EA_Credits):
                SetPlayingMusicWithDelay(creditsClip, MUSIC_DELAY, true);
                break;
        }
    }

    /// <summary>
    /// Stops first so PlayDelayed starts the new clip cleanly; the volume is re-read from options
    /// on every change.
    /// </summary>
    private void SetPlayingMusicWithDelay(AudioClip audioClip, float delay, bool loop = false)
    {
        music.Stop();
        music.clip = audioClip;
        music.volume = OptionsService.MusicVolume;
        music.loop = loop;
        music.PlayDelayed(delay);
        Debug.Log("Setting music " + audioClip.name + " and delay " + delay);
    }

    public void UpdateMusicVolume()
    {
        music.volume = OptionsService.MusicVolume;
    }


    private void SetPlayingMusic(AudioClip audioClip,  bool loop = false) {
        SetPlayingMusicWithDelay(audioClip, 0, loop);
    }

    private AudioClip GetShopMusicToBePlayed() {
        // Requires a loaded game with a shop; only called while the current scene is the main
        // game.
        Position pos = GameManager.Instance.Game.Shop.BaseShop.Position;
        AudioClip clip = mainThemeClip;
        if (pos.Equals(Position.SUBURB)) {
            clip = suburbsClip;
        } else if (pos.Equals(Position.COMMERCIAL_DISTRICT)) {
            clip = commercialClip;
        } else if (pos.Equals(Position.DOWNTOWN)) {
            clip = downtownClip;
        } else if (pos.Equals(Position.MAIN_STREET)) {
            clip = mainStreetClip;
        }
        return clip;
    }
}
