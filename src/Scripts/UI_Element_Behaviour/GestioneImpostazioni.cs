/*
 * Drives a settings screen. Start fills the volume slider, language dropdown, maiuscoletto toggle
 * and background dropdown from PlayerPrefsController, LocalisationManager and BackgroundLoader. UI
 * callbacks apply changes live: volume every frame, language and letter case on every
 * LocalisedText, and backgrounds through BackgroundLoader. Only SaveOptions writes the settings to
 * PlayerPrefs and flushes them to disk. Other callbacks wipe all preferences and reload the first
 * scene, or hand the feedback and report folder paths to the OS.
 */
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GestioneImpostazioni : MonoBehaviour
{
    [Header("Volume Audio")]
    [Tooltip("L'oggetto slider con cui si setta il volume")]
    [SerializeField] private Slider volumeSlider;

    [Header("Lingue")]
    [Tooltip("L'oggetto TMP_Dropdown con cui si cambia la lingua.")]
    [SerializeField] private TMP_Dropdown dropdownLingua;

    [Header("Sfondi")]
    [Tooltip("L'oggetto TMP_Dropdown con cui si cambia lo sfondo.")]
    [SerializeField] private TMP_Dropdown dropdownSfondo;

    [Header("Maiuscoletto")]
    [Tooltip("L'oggetto toggle che setta il maiuscoletto")]
    [SerializeField] private Toggle maiuscolettoToggle;

    /// <summary>
    /// Cached toggle state that changes only in RefreshAllText, so SaveOptions stores the value
    /// from the last refresh, not necessarily the toggle's current state.
    /// </summary>
    private bool maiuscoletto;
    /// <summary>
    /// Language ID matched against the dropdown option texts; changed by
    /// ChangeLanguageToDropdownSelection and written by SaveOptions.
    /// </summary>
    private string linguaCorrente;
    private LanguageFlag[] lingueSupportate;

    VolumeAudio volumeAudio;
    BackgroundLoader backgroundLoader;

    private void Awake()
    {
        // Found in Awake so that Start and Update can use them; Start dereferences both, so both
        // must be in the scene.
        volumeAudio = FindObjectOfType<VolumeAudio>();
        backgroundLoader = FindObjectOfType<BackgroundLoader>();
    }

    private void Start()
    {
        volumeSlider.value = PlayerPrefsController.GetVolumePref();

        // The options must be built from lingueSupportate before SetDropDownToCurrentLanguage can
        // match linguaCorrente against their text.
        lingueSupportate = LocalisationManager.instance.GetLingueSupportate();
        linguaCorrente = LocalisationManager.instance.GetLinguaCorrente();
        SetLanguageDropdownOptions();
        SetDropDownToCurrentLanguage();

        maiuscoletto = PlayerPrefsController.GetMaiuscolettoPref();
        maiuscolettoToggle.isOn = maiuscoletto;

        // nomiSfondi is filled from the dictionary keys only here; later rebuilds of the
        // background dropdown reuse this list.
        foreach (var key in backgroundLoader.GetDizionarioSfondi().Keys)
        {
            nomiSfondi.Add(key);
        }

        SetBackGroundDropdownOptions();
        StartCoroutine(SetDropDownToCurrentBackground());
    }

    private void Update()
    {
        // Applies the slider to the listener every frame, so a change is heard at once; the stored
        // pref changes only in SaveOptions.
        volumeAudio.SetListenerVolume(volumeSlider.value);
    }

    public void SaveOptions()
    {
        PlayerPrefsController.SetVolumePref(volumeSlider.value);
        PlayerPrefsController.SetMaiuscolettoPref(maiuscoletto);
        PlayerPrefsController.SetLanguagePref(linguaCorrente);
        PlayerPrefsController.SetSfondoPref(backgroundLoader.GetNomeSfondoCorrente());
        PlayerPrefsController.SavePrefsToDisk();
    }

    public void RefreshAllText()
    {
        maiuscoletto = maiuscolettoToggle.isOn;
        LocalisationManager.instance.SetMaiuscoletto(maiuscoletto);

        // The true argument includes inactive objects, so texts in hidden panels are refreshed
        // too.
        LocalisedText[] localisedTexts = FindObjectsOfType<LocalisedText>(true);
        foreach (LocalisedText lt in localisedTexts)
        {
            lt.RefreshText();
        }
    }

    public void ChangeLanguageToDropdownSelection()
    {
        int index = dropdownLingua.value;
        // The option text is the language ID itself, as set in SetLanguageDropdownOptions, so it
        // goes straight to LoadLanguageFile.
        linguaCorrente = dropdownLingua.options[index].text;
        ChangeLanguageOnAllText();

        //retranslare i nomi degli sfondi
        SetBackGroundDropdownOptions();
        // The background options are rebuilt after the new language loads because their order
        // depends on localised names; the coroutine then reselects the loaded background.
        StartCoroutine(SetDropDownToCurrentBackground());
    }

    public void LoadSelectedBackground()
    {
        int index = dropdownSfondo.value;
        // Options hold the raw background keys, since the sort only compares translations, so
        // LoadBackground receives a key.
        string nomeSfondoSelezionato = dropdownSfondo.options[index].text;
        backgroundLoader.LoadBackground(nomeSfondoSelezionato);
    }

    public void ResettaPreferenzeRiavviaGioco()
    {
        PlayerPrefsController.DeleteAllPrefs();
        Destroy(LocalisationManager.instance);

        //in questo modo va avanti alla prima scena che è proprio lo script di loading che riavvierà il gioco
        SceneLoader sceneLoader = FindObjectOfType<SceneLoader>();
        // Reloads build index 0 after the prefs are wiped; a SceneLoader must exist in this scene
        // for the call to be made.
        sceneLoader.RestartGame();
    }

    public void ApriCartellaFeedback()
    {
        System.Diagnostics.Process.Start(GestoreCartelle.GetPathCartellaFeedback());
    }

    public void ApriCartellaReport()
    {
        System.Diagnostics.Process.Start(GestoreCartelle.GetPathCartellaReport());
    }

    private void ChangeLanguageOnAllText()
    {
        LocalisationManager.instance.LoadLanguageFile(linguaCorrente);

        LocalisedText[] localisedTexts = FindObjectsOfType<LocalisedText>(true);
        foreach (LocalisedText lt in localisedTexts)
        {
            lt.RefreshText();
        }
    }

    private void SetLanguageDropdownOptions()
    {
        dropdownLingua.ClearOptions();

        // Option_Data ha 2 costruttori, solo testo o testo + icona
        List<TMP_Dropdown.OptionData> optionsList = new List<TMP_Dropdown.OptionData>();
        foreach (LanguageFlag item in lingueSupportate)
        {
            // Text is the language ID and image the flag sprite; that text is what the
            // current-language match and the selection handler read.
            optionsList.Add(new TMP_Dropdown.OptionData(item.languageID, item.flagImage));
        }
        dropdownLingua.AddOptions(optionsList);
    }

    private void SetDropDownToCurrentLanguage()
    {
        // If no option text equals linguaCorrente, the dropdown value is left unchanged.
        for (int i = 0; i < dropdownLingua.options.Count; i++)
        {
            if (dropdownLingua.options[i].text == linguaCorrente)
            {
                dropdownLingua.value = i;
                break;
            }
        }
    }

    /// <summary>
    /// Background keys from BackgroundLoader; as a field initialiser it is created before Start
    /// runs, wherever it sits in the class.
    /// </summary>
    List<string> nomiSfondi = new List<string>();   
    private void SetBackGroundDropdownOptions()
    {
        dropdownSfondo.ClearOptions();

        List<TMP_Dropdown.OptionData> optionsList = new List<TMP_Dropdown.OptionData>();
        foreach (string item in nomiSfondi)
        {
            optionsList.Add(new TMP_Dropdown.OptionData(item));
        }

        //ordine alfanumerico
        optionsList.Sort((x, y) =>
        {
            // Options are ordered by their localised value, not their key: if key k1 translates to
            // "Zeta" and k2 to "Alfa", k2 comes first.
            string xText = LocalisationManager.instance.GetLocalisedValue(x.text);
            string yText = LocalisationManager.instance.GetLocalisedValue(y.text);

            // gestione del null
            if (xText == null && yText == null) return 0;
            // A key with no translation sorts before any translated one, and two untranslated keys
            // compare equal.
            if (xText == null) return -1;
            if (yText == null) return 1;

            // string.CompareTo compares using the current culture.
            return xText.CompareTo(yText);
        });

        
        dropdownSfondo.AddOptions(optionsList);
    }

    private IEnumerator SetDropDownToCurrentBackground()
    {
        //quello nel player prefs non è necessariamente lo stesso dello sfondo caricato
        string nomeSfondoCorrente = backgroundLoader.GetNomeSfondoCorrente();

        // The loaded name is read first, and the dropdown value is set only at the end of the
        // frame, after the options rebuilt this frame.
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < dropdownSfondo.options.Count; i++)
        {
            // Selects an option only when the loaded background's name equals one of the keys;
            // otherwise the value is left unchanged.
            if (dropdownSfondo.options[i].text == nomeSfondoCorrente)
            {
                dropdownSfondo.value = i;
                yield break;
            }
        }
    }
}
