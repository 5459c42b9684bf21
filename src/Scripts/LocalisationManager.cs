using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class LocalisationData
{
    public LocalisationItem[] items;
}

[System.Serializable]
public class LocalisationItem
{
    public string key;
    public string value;
}

[System.Serializable]
public class LanguageFlag
{
    public string languageID;
    public Sprite flagImage;
}


public class LocaleIDs
{
    // Il codice imposta automaticamente la lingua a seconda del sistema dell'utente.
    // I pulsanti score mostrano solo le lingue per cui è impostato il file di localisation in /StreamingAssets/Localisation/<codice_lingua>.json
    // Questo dizionario serve a comunicare al programma i codici degli idiomi supportati.
    // Controllare il codice iso dell'idioma su: https://support.moonpig.com/hc/en-us/articles/360009143212-Language-and-Script-Code-List-ISO-codes


    Dictionary<SystemLanguage, string> LocalesIDs;

    void InitLanguageIdDict()
    {
        LocalesIDs = new Dictionary<SystemLanguage, string>();

        LocalesIDs.Add(SystemLanguage.English, "en");
        LocalesIDs.Add(SystemLanguage.French, "fr");
        LocalesIDs.Add(SystemLanguage.Italian, "it");
        LocalesIDs.Add(SystemLanguage.German, "de");
        LocalesIDs.Add(SystemLanguage.Spanish, "es");
    }


    public Dictionary<SystemLanguage, string> GetLanguageIdDict()
    {
        if(LocalesIDs == null)
        {
            InitLanguageIdDict();
        }

        return LocalesIDs;
    }

}

public class LocalisationLoader : MonoBehaviour
{
    //serve a caricare la scena MainMenu solo una volta che la lingua è stata caricata
    //se il localisation_text viene inserito sullo stesso gameobject, può causare problemi perché i manager vengono richiamati prima che siano caricati.

    LocalisationManager localisationManager;
    SceneLoader sceneLoader;

    private void Awake()
    {
        localisationManager = FindObjectOfType<LocalisationManager>();
        sceneLoader = FindObjectOfType<SceneLoader>();
    }

    // Update is called once per frame
    void Update()
    {
       if(localisationManager.GetIsReady())
        {
            sceneLoader.LoadNextScene();
        } 
    }
}

public class LocalisationManager : MonoBehaviour
{
    #region variables

    [Tooltip("Elenco delle lingue disponibili e delle immagini delle relative bandiere." +
        "Il codice lingua (es: 'it' deve essere lo stesso usato per il nome del file .json di quella lingua")]
    [SerializeField] LanguageFlag[] lingueSupportate;


    [Tooltip("Lingua caricata di default, se non sovrascritta dal system locale. " +
        "Deve essere il nome esatto del file nella cartella StreamingAssets/Localisation, " +
        "SENZA estensione .json.")]
    [SerializeField] string defaultLanguageFile = "it";

    public static LocalisationManager instance;
    
    const string FOLDER_LOCALISATION = "Localisation";

    Dictionary<string, string> localisedText;

    bool isReady; // true quando il file di localisation è caricato e il programma può procedere nel suo caricamento

    string linguaCorrente;

    bool maiuscoletto;

    #endregion

    #region avvio

    private void Awake()
    {
        SingletonEnforcer();
    }

     private void Start()
    {
        LoadStartingLanguage();

        maiuscoletto = PlayerPrefsController.GetMaiuscolettoPref();
    }

    private void SingletonEnforcer()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this) //if another instance already exists, destroy this one
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }

    private List<string> FindSupportedLanguageIDs()
    {
        List<string> tempList = new List<string>();

        foreach(LanguageFlag lingua in lingueSupportate)
        {
            tempList.Add(lingua.languageID);
        }
        return tempList;
    }

    //legge dai player prefs qual è la lingua impostata
    private void LoadStartingLanguage()
    {
        linguaCorrente = PlayerPrefsController.GetLanguagePref();
        if (!FindSupportedLanguageIDs().Contains(linguaCorrente))
        {
            linguaCorrente = defaultLanguageFile;
        }
        LoadLanguageFile(linguaCorrente);

    }

    #endregion

    #region carica file localisation

    public void LoadLanguageFile(string languageID)
    {
        isReady = false;
        localisedText = new Dictionary<string, string>();

        string filePath = Path.Combine(Application.streamingAssetsPath, FOLDER_LOCALISATION, languageID + ".json");
  
        if(File.Exists(filePath))
        {
            string dataString = File.ReadAllText(filePath);
            
            LocalisationData loadData = JsonUtility.FromJson<LocalisationData>(dataString);
            for(int i=0; i<loadData.items.Length; i++)
            {
                localisedText.Add(loadData.items[i].key, loadData.items[i].value);
            }
        }
        else
        {
            Debug.LogError("Cannot find file " + filePath);
        }

        linguaCorrente = languageID;

        isReady = true;
    }


    public bool GetIsReady() { return isReady; }

    #endregion

    #region localisedv

    public string GetLocalisedValue(string key)
    {
        if(localisedText.ContainsKey(key))
        {
            return localisedText[key];
        }
        else
        {
            return key;
        }
    }

    #endregion

    #region getters

    public LanguageFlag[] GetLingueSupportate()
    {
        return lingueSupportate;
    }

    public string GetLinguaCorrente()
    {
        return linguaCorrente;
    }

    public bool GetMaiuscoletto()
    {
        return maiuscoletto;
    }

    public void SetMaiuscoletto(bool newValue)
    {
        maiuscoletto = newValue;
    }

    #endregion
}
