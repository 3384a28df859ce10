/*
 * Language picker. Each language button stores the chosen language name in LocalizationService,
 * then VReset shows only the V object tied to the current language. Start gathers the seven
 * serialized V objects into vList before the first VReset, so VReset acts on nothing until Start
 * has run.
 */
using Localization;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationCanvas : MonoBehaviour
{
    List<GameObject> vList = new List<GameObject>();

    [SerializeField]
    GameObject enV;
    [SerializeField]
    GameObject itV;
    [SerializeField]
    GameObject esV;
    [SerializeField]
    GameObject geV;
    [SerializeField]
    GameObject frV;
    [SerializeField]
    GameObject ptV;
    [SerializeField]
    GameObject trV;
    // Start is called before the first frame update
    void Start()
    {
        vList.Add(enV);
        vList.Add(itV);
        vList.Add(esV);
        vList.Add(geV);
        vList.Add(frV);
        vList.Add(ptV);
        vList.Add(trV);
        VReset();
    }

    //methods for language buttons
    public void EnButton()
    {
        LangButton(SystemLanguage.English);
    }

    public void ItButton()
    {
        LangButton(SystemLanguage.Italian);
    }

    public void EsButton()
    {
        LangButton(SystemLanguage.Spanish);
    }

    public void GeButton()
    {
        LangButton(SystemLanguage.German);
    }

    public void FrButton()
    {
        LangButton(SystemLanguage.French);
    }

    public void PtButton()
    {
        LangButton(SystemLanguage.Portuguese);
    }
    public void TrButton()
    {
        LangButton(SystemLanguage.Turkish);
    }

    //button script
    private void LangButton(SystemLanguage language)
    {
        // Stores the enum name; for example, SystemLanguage.German becomes "German", which
        // GetVFromLang then maps back to geV.
        LocalizationService.Instance.Localization = language.ToString();
        VReset();
    }

    //selector for stub
    private GameObject GetVFromLang(string language)
    {
        if (language == SystemLanguage.English.ToString())
            return enV;
        else if(language == SystemLanguage.Italian.ToString())
            return itV;
        else if(language == SystemLanguage.Spanish.ToString())
            return esV;
        else if(language == SystemLanguage.German.ToString())
            return geV;
        else if(language == SystemLanguage.French.ToString())
            return frV;
        else if(language == SystemLanguage.Portuguese.ToString())
            return ptV;
        else if(language == SystemLanguage.Turkish.ToString())
            return trV;
        else
            return null;
    }

    //hide all active V's
    private void VReset()
    {
        // When the language is none of the seven, actual is null and every assigned V in vList is
        // deactivated.
        var actual = GetVFromLang(LocalizationService.Instance.Localization.ToString());
        // When the language matches, exactly one V stays active; for example, Italian activates
        // itV and hides the other six.
        foreach (var V in vList)
        {
            if (V != actual)
                V.SetActive(false);
            else
                V.SetActive(true);
        }
    }

    /// <summary>
    /// Leaves the picker by loading the main menu with false.
    /// </summary>
    public void XButton()
    {
        LevelManager.Instance.LoadMainMenu(false);
    }
}
