/*
 * Wraps Unity PlayerPrefs for the game settings: volume, language, a maiuscoletto flag and a
 * background name, each under its own key. The setters never call Save; SavePrefsToDisk, or
 * DeleteAllPrefs which also saves, writes them out. Getters fall back when a key is missing: 0.5
 * volume, false flag, an empty background, and for language the OS language if it is supported,
 * otherwise English.
 */
using UnityEngine;

public class PlayerPrefsController : MonoBehaviour
{
    private const string VOLUME_KEY = "GameVolume";
    private const string LANGUAGE_KEY = "Language";
    private const string MAIUSCOLETTO_KEY = "Maiuscoletto";
    private const string BACKGROUND_KEY = "Sfondo";

    public static void DeleteAllPrefs()
    {
        PlayerPrefs.DeleteAll();
        // Saving right after DeleteAll writes the wipe out at once instead of leaving it pending.
        PlayerPrefs.Save();
    }

    public static bool HasBackgroundPref()
    {
        // Lets callers tell an unset background from one stored empty, since GetSfondoPref returns
        // an empty string in both cases.
        return PlayerPrefs.HasKey(BACKGROUND_KEY);
    }

    public static void SavePrefsToDisk()
    {
        PlayerPrefs.Save();
    }

    // Read/Write volume
    //-----------------------------------------------------
    public static float GetVolumePref()
    {
        return PlayerPrefs.GetFloat(VOLUME_KEY, 0.5f);
    }

    public static void SetVolumePref(float volume)
    {
        // Clamped to the 0 to 1 range, e.g. 1.3 is stored as 1 and -0.2 as 0.
        volume = Mathf.Clamp(volume, 0f, 1f);
        PlayerPrefs.SetFloat(VOLUME_KEY, volume);
    }

    // Read/Write language
    //-------------------------------------------------------
    public static string GetLanguagePref()
    {
        // A saved language is returned as stored, without checking it against the supported list.
        if (PlayerPrefs.HasKey(LANGUAGE_KEY))
        {
            // Get saved language
            //-------------------
            return PlayerPrefs.GetString(LANGUAGE_KEY);
        }
        else
        {
            // Get OS language ID (ie: "en", "tr", ...)
            //---------------------------------------------
            LocaleIDs localeID = new LocaleIDs();
            // Only a system language present in the dictionary from LocaleIDs is used; any other
            // language falls through to the English default below.
            if (localeID.GetLanguageIdDict().ContainsKey(Application.systemLanguage))
            {
                // Device language is a supported language
                //-----------------------------------------
                return localeID.GetLanguageIdDict()[Application.systemLanguage];
            }
        }

        return "en"; // Could not get Device language, set default language (English)
    }

    public static void SetLanguagePref(string languageID)
    {
        PlayerPrefs.SetString(LANGUAGE_KEY, languageID);
    }

    // Read/Write Maiuscoletto
    //-------------------------------------------------------
    public static bool GetMaiuscolettoPref()
    {
        //non c'è modo di salvare i booleani nel player prefs, in alternativa usare gli interi, quindi 0 == false e 1 == true
        if (PlayerPrefs.GetInt(MAIUSCOLETTO_KEY, 0) == 0)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Stored as 1 for true and 0 for false; the getter treats any nonzero value as true.
    /// </summary>
    public static void SetMaiuscolettoPref(bool maiuscoletto)
    {
        if (maiuscoletto)
            PlayerPrefs.SetInt(MAIUSCOLETTO_KEY, 1);
        else
            PlayerPrefs.SetInt(MAIUSCOLETTO_KEY, 0);
    }

    // Read/Write Sfondo
    //-------------------------------------------------------
    public static string GetSfondoPref()
    {
        // Trimmed on both read and write, so surrounding whitespace never reaches callers.
        return PlayerPrefs.GetString(BACKGROUND_KEY).Trim();
    }

    public static void SetSfondoPref(string sfondoID)
    {
        PlayerPrefs.SetString(BACKGROUND_KEY, sfondoID.Trim());
    }
}
