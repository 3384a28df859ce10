/*
 * Builds the full credits text once at start, then scrolls it by lowering a Scrollbar value every
 * frame until it reaches zero, when it asks LevelManager to load the main menu once. Start caches
 * the Scrollbar on this object and then TextInitialize joins section strings into the Text found
 * at "ScrollRect/Text". Each section helper returns rich-text markup, either through
 * TextManager.SizedText with one of the three size constants or with size tags written by hand
 * around a block of lines. Runs of blank lines pad the content before the first section and after
 * each of the closing lines.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsScrollingText : MonoBehaviour
{
    /// <summary>
    /// Amount taken from the Scrollbar value per second, because it is multiplied by
    /// Time.deltaTime. Going from a value of 1 down to 0 takes about 100 seconds at any frame rate.
    /// </summary>
    private const float SCROLL_VELOCITY = 0.01f;
    /// <summary>
    /// Font size for names, roles and lists.
    /// </summary>
    private const int SUBLINE_SIZE = 35;
    /// <summary>
    /// Font size for section headings and separators between sections.
    /// </summary>
    private const int TITLE_SIZE = 50;
    /// <summary>
    /// Font size used only for the game title.
    /// </summary>
    private const int BIG_TITLE_SIZE = 70;

    /// <summary>
    /// Update keeps running after the value reaches 0 until the scene changes, so this flag limits
    /// the scene load to one request.
    /// </summary>
    private bool nextSceneLoaded = false;

    private Scrollbar scrollbar;

    private void Start()
    {
        scrollbar = GetComponent<Scrollbar>();

        TextInitialize();
    }

    private void Update()
    {
        // The Scrollbar clamps its value to the 0–1 range. An overshoot lands exactly on 0, and
        // the else branch runs on the next frame. For example, 0.004 minus 0.01 × 0.5 gives
        // -0.001, which is stored as 0.
        if (scrollbar.value > 0)
        {
            scrollbar.value -= SCROLL_VELOCITY * Time.deltaTime;
        }
        else if (!nextSceneLoaded)
        {
            // Set before the call so that a later frame during loading cannot request the menu
            // again.
            nextSceneLoaded = true;
            LevelManager.Instance.LoadMainMenu(true);
        }
    }

    private void TextInitialize()
    {
        // GameObject.Find searches the whole scene by path and only finds active objects.
        Text creditsText = GameObject.Find("ScrollRect/Text").GetComponent<Text>();

        // The first assignment replaces any text the component had, and later lines append to it.
        // The call order is the top-to-bottom order on screen.
        creditsText.text = TextHeader();
        creditsText.text += TextMainTitle();
        creditsText.text += TextATeam();
        creditsText.text += TextGraphics();
        creditsText.text += TextMusic();
        creditsText.text += TextSound();
        creditsText.text += TextSoftware();
        creditsText.text += TextLocalization();
        creditsText.text += TextTesters();
        creditsText.text += TextSpecialThanks();
        creditsText.text += TextDisclaimer();
        creditsText.text += TextFooter();
        // Each of the three closing lines is followed by its own footer, so they scroll past one
        // at a time with empty space between them.
        creditsText.text += FinalThanks();
        creditsText.text += TextFooter();
        creditsText.text += FinalStatement();
        creditsText.text += TextFooter();
        creditsText.text += OkMobbasta();
        creditsText.text += TextFooter();
    }

    private string TextHeader()
    {
        // Sixteen blank lines at title size, which makes the leading gap taller than unsized
        // newlines would.
        return TextManager.SizedText(TITLE_SIZE, "\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n");
    }

    /// <summary>
    /// Gap between sections, at title size.
    /// </summary>
    private string SeparatorTitle()
    {
        return TextManager.SizedText(TITLE_SIZE, "\n\n");
    }

    /// <summary>
    /// Smaller gap between entries inside one section, at subline size.
    /// </summary>
    private string SeparatorLine()
    {
        return TextManager.SizedText(SUBLINE_SIZE, "\n\n");
    }

    private string TextMainTitle()
    {
        // Game title at the largest size, followed by the localized "project by" heading.
        return TextManager.SizedText(BIG_TITLE_SIZE, "DEALER'S LIFE")
            + SeparatorTitle()
            + TextManager.SizedText(TITLE_SIZE, TextManager.CreditsProjectBy())
            + SeparatorTitle();
    }

    private string TextATeam()
    {
        // Each entry is a name at title size and then a role at subline size. The name literal
        // carries its own newline so that the role starts on the next line.
        return TextManager.SizedText(TITLE_SIZE, "Paolo 'Kestrel' Ferri\n")
            + TextManager.SizedText(SUBLINE_SIZE, TextManager.CreditsSelvitra())
            + SeparatorLine()
            + TextManager.SizedText(TITLE_SIZE, "Stefano 'Bolt' Galli\n")
            + TextManager.SizedText(SUBLINE_SIZE, TextManager.CreditsWelnovio())
            + SeparatorTitle();
    }

    private string TextGraphics()
    {
        // The heading goes through SizedText, while the list is wrapped in one hand-written size
        // tag. For example, "<size=35>" plus the lines plus "</size>", so several lines share a
        // single tag.
        return
            TextManager.SizedText(TITLE_SIZE, TextManager.CreditsGraphicsBy() + "\n")
            + "<size=" + SUBLINE_SIZE + ">"
            + "Anna Petrova\n"
            + "Olena Koval\n"
            + "Sergio Pinna\n"
            + "</size>"
            + SeparatorTitle();
    }

    private string TextMusic()
    {
        // The list ends with the localized license line and the license link, in the same layout
        // as TextSound.
        return
            TextManager.SizedText(TITLE_SIZE, TextManager.CreditsMusicBy() + "\n")
            + "<size=" + SUBLINE_SIZE + ">"
            + "Aces High - Kevin MacLeod (incompetech.com)\n"
            + "Funkorama - Kevin MacLeod (incompetech.com)\n"
            + "Funky Chunk - Kevin MacLeod (incompetech.com)\n"
            + "Shaving Mirror - Kevin MacLeod (incompetech.com)\n"
            + "Your Call - Kevin MacLeod (incompetech.com)\n"
            + "Home Base Groove - Kevin MacLeod (incompetech.com)\n"
            + "Winner Winner - Kevin MacLeod (incompetech.com)\n"
            + "Pixel Peeker Polka - Kevin MacLeod (incompetech.com)\n"
            + TextManager.CreditsLicense() + "\nhttp://creativecommons.org/licenses/by/3.0/\n"
            + "</size>"
            + SeparatorTitle();
    }

    private string TextSound()
    {
        // Each sound credit spans two lines: title and author, then the source link in brackets.
        return
            TextManager.SizedText(TITLE_SIZE, TextManager.CreditsSoundBy() + "\n")
            + "<size=" + SUBLINE_SIZE + ">"
            + "Newspaper - SoundAuthorOne\n(http://freesound.org/people/SoundAuthorOne/sounds/212542/)\n"
            + "Game sound correct - SoundAuthorTwo\n(http://freesound.org/people/soundauthorfive/sounds/72197/)\n"
            + "Error - SoundAuthorThree\n(http://freesound.org/people/SoundAuthorThree/sounds/142608/)\n"
            + "Jump2 - SoundAuthorFour\n(http://freesound.org/people/SoundAuthorFour/sounds/187024/)\n"
            + "sh_shop_door_bell_openclose - SoundAuthorFive\n(http://freesound.org/people/soundauthorfive/sounds/72197/)\n"
            + "Cash Register - SoundAuthorSix\n(http://freesound.org/people/SoundAuthorSix/sounds/201159/)\n"
            + "Cue-scratch - SoundAuthorSeven\n(http://freesound.org/people/SoundAuthorSeven/sounds/160907/)\n"
            + "Scream_02 - SoundAuthorEight\n(http://freesound.org/people/SoundAuthorEight/sounds/21324/)\n"
            + TextManager.CreditsLicense() + "\nhttp://creativecommons.org/licenses/by/3.0/\n"
            + "</size>"
            + SeparatorTitle();
    }

    private string TextSoftware()
    {
        // Same heading-plus-subline layout as TextATeam.
        return TextManager.SizedText(TITLE_SIZE, "Steamworks .NET\n")
            + TextManager.SizedText(SUBLINE_SIZE, "Library Author - http://library-author.example\n")
            + SeparatorLine()
            + TextManager.SizedText(TITLE_SIZE, "Country Flags Icon Pack\n")
            + TextManager.SizedText(SUBLINE_SIZE, "Iconscout Freebies - https://iconscout.com\n")
            + SeparatorTitle();
    }

    private string TextLocalization()
    {
        // Languages are separated by SeparatorLine. The last block closes with "</size>\n", which
        // adds one extra newline before SeparatorTitle.
        return
            TextManager.SizedText(TITLE_SIZE, TextManager.CreditsSpanishLoc() + "\n")
            + "<size=" + SUBLINE_SIZE + ">"
            + "Javier Morales\n"
            + "</size>"
            + SeparatorLine()

            + TextManager.SizedText(TITLE_SIZE, TextManager.CreditsGermanLoc() + "\n")
            + "<size=" + SUBLINE_SIZE + ">"
            + "Katrin Becker\n"
            + "Peter Hall\n"
            + "Jonas Weber\n"
            + "Monika 'Mona' K.\n"
            + "</size>"
            + SeparatorLine()

            + TextManager.SizedText(TITLE_SIZE, TextManager.CreditsFrenchLoc() + "\n")
            + "<size=" + SUBLINE_SIZE + ">"
            + "Julien Dubois\n"
            + "Sofia Benali\n"
            + "</size>"
            + SeparatorLine()

            + TextManager.SizedText(TITLE_SIZE, TextManager.CreditsPortugueseLoc() + "\n")
            + "<size=" + SUBLINE_SIZE + ">"
            + "Rafael Costa\n"
            + "</size>"
            + SeparatorLine()

            + TextManager.SizedText(TITLE_SIZE, TextManager.CreditsTurkishLoc() + "\n")
            + "<size=" + SUBLINE_SIZE + ">"
            + "Emre Yilmaz\n"
            + "</size>\n"
            + SeparatorTitle();
    }

    private string TextTesters()
    {
        return
            TextManager.SizedText(TITLE_SIZE, TextManager.CreditsAlphaTesters() + "\n")
            + "<size=" + SUBLINE_SIZE + ">"
            + "Elena Rossi\n"
            + "Sara Conti\n"
            + "Pietro 'Pix' Villa\n"
            + "Carlo 'Cax' Fontana\n"
            + "Matteo 'Matt' Greco\n"
            + "Simone Bruno\n"
            + "Davide 'Shadow' Rinaldi\n"
            + "Fabrizio 'Falco' Leone\n"
            + "Roberto 'Bridge' Gatti\n"
            + "Enrico 'Bongo' Moretti\n"
            + "Franco 'Rocky' Barbato\n"
            + "Nico 'Ember' Sala\n"
            + "Gino 'Wow' Lombardi\n"
            + "Lorenzo 'Jade' Ricci\n"
            + "Ivan Sokolov\n"
            + "</size>"
            + SeparatorTitle();
    }

    private string TextSpecialThanks()
    {
        // The first entry comes from TextManager, and the rest are literals.
        return
            TextManager.SizedText(TITLE_SIZE, TextManager.CreditsSpecialThanks() + "\n")
            + "<size=" + SUBLINE_SIZE + ">"
            + TextManager.CreditsJohnOliver() + "\n"
            + "Bruno 'Finch' Testa\n"
            + "Aldo 'Zephyr' Caruso\n"
            + "Mirko Zanetti\n"
            + "Oscar Marini\n"
            + "Ugo 'Hugo' Serra\n"
            + "Dario 'Nomad' Pace\n"
            + "Renato 'Vex' Orlandi\n"
            + "Giorgio 'Galen' Fabbri\n"
            + "Silvio 'Sly' Mancini\n"
            + "Tessera\n"
            + "Tamás Nagy\n"
            + "Ryan Dupont\n"
            + "Quillon\n"
            + "Sir Alfonso\n"
            + "Monika 'Mona' K.\n"
            + "</size>"
            + SeparatorTitle();
    }

    private string TextDisclaimer()
    {
        // Has no heading and no trailing separator. The footer that follows it in TextInitialize
        // supplies the spacing.
        return "<size=" + SUBLINE_SIZE + ">"
            + TextManager.CreditsDisclaimer() + "\n"
            + "</size>";
    }

    private string FinalThanks()
    {
        // Left unsized, so it uses the Text component's own font size, as FinalStatement and
        // OkMobbasta do.
        return TextManager.CreditsBiggestThanks() + "\n";
    }

    private string FinalStatement()
    {
        return TextManager.CreditsDrabelorMotto() + "\n";
    }

    private string OkMobbasta()
    {
        // Four extra newlines before the final footer.
        return TextManager.CreditsEnough() + "\n\n\n\n";
    }

    private string TextFooter()
    {
        // Sixteen newlines with no size tag, so each uses the component's default line height.
        return "\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n";
    }
}
