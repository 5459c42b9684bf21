/*
 * Keeps a list of selectable background prefabs, indexes them by trimmed name ID, and replaces the
 * tagged background child of this object with a fresh instance. Awake trims the IDs and fills the
 * dictionary, then Start loads the background saved in player prefs if it is still in the
 * dictionary, otherwise the default. LoadBackground is also the public entry point for switching
 * later, and the getters expose the dictionary and the current ID.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BackgroundData
{
    public GameObject backgroundPrefab;
    public string backgroundNameID;
    public bool isDefault;
}

public class BackgroundLoader : MonoBehaviour
{
    #region variables

    [Tooltip("Vanno impostati tutti gli sfondi che l'utente deve poter usare con questo software." +
        " Righe non utilizzate vano rimosse." +
        "Il primo della lista ad avere la spunta su 'Is Default' sarà lo sfondo di default.")]
    [SerializeField] BackgroundData[] sfondiSupportati; //grandezza fissata

    /// <summary>
    /// Keyed by trimmed name ID; two entries with the same ID make Add throw during Awake.
    /// </summary>
    Dictionary<string, GameObject> dizionarioSfondi = new Dictionary<string, GameObject>();

    string nomeSfondoCorrente;

    const string NOME_TAG_BACKGROUND_PREFAB = "BackgroundPrefab";

    #endregion

    #region init

    private void Awake()
    {
        // Trimming must come first so the stored IDs, the dictionary keys and later lookups all
        // use the same trimmed form.
        TrimNameIDs();
        InitDizionarioSfondi();
    }

    private void Start()
    {
        CheckPrefAndLoad();
    }

    private void TrimNameIDs()
    {
        foreach(BackgroundData sfondo in sfondiSupportati)
        {
            sfondo.backgroundNameID = sfondo.backgroundNameID.Trim();
        }
    }

    private void InitDizionarioSfondi()
    {
        foreach (BackgroundData sfondo in sfondiSupportati)
        {
            dizionarioSfondi.Add(sfondo.backgroundNameID.Trim(), sfondo.backgroundPrefab);
        }
    }

    /// <summary>
    /// The first entry flagged isDefault wins even if several are flagged; with none flagged, index
    /// 0 is used.
    /// </summary>
    private void LoadDefaultBackground()
    { 
        // lo sfondo di default è quello marcato con la spunta
        foreach (BackgroundData sfondo in sfondiSupportati)
        {
            if (sfondo.isDefault)
            {
                LoadBackground(sfondo.backgroundNameID);
                return;
            }
        }

        //se non c'è spunta, si carica il primo sfondo della lista
        LoadBackground(sfondiSupportati[0].backgroundNameID);
    }

    #endregion

    #region playerprefs 

    private void CheckPrefAndLoad()
    {
        if(PlayerPrefsController.HasBackgroundPref())
        {
            string nomeSfondo = PlayerPrefsController.GetSfondoPref();
            
            // A saved ID that is no longer in the list falls through to the default instead of
            // loading nothing.
            if(dizionarioSfondi.ContainsKey(nomeSfondo))
            {
                LoadBackground(nomeSfondo);
                return;
            }
        }
        LoadDefaultBackground();
    }

    public void LoadBackground(string backgroundNameID)
    {
        backgroundNameID = backgroundNameID.Trim();

        if (!dizionarioSfondi.ContainsKey(backgroundNameID))
        {
            Debug.Log("Lo sfondo '" + backgroundNameID + "' non è tra i" +
                " dizionari supportati e non può essere caricato.");
            return;
        }

        //prima elimina altri sfondi
        foreach(Transform child in this.transform)
        {
            // Only children tagged with the background tag are removed, so other children of this
            // object stay.
            if(child.CompareTag(NOME_TAG_BACKGROUND_PREFAB))
            {
                Destroy(child.gameObject);
            }
        }

        nomeSfondoCorrente = backgroundNameID;
        Instantiate(dizionarioSfondi[backgroundNameID], this.transform);
    }

    #endregion

    #region getters

    /// <summary>
    /// Returns the dictionary itself, so callers' changes alter what LoadBackground accepts.
    /// </summary>
    public Dictionary<string, GameObject> GetDizionarioSfondi()
    {
        return dizionarioSfondi;
    }

    public string GetNomeSfondoCorrente()
    {
        return nomeSfondoCorrente;
    }

    #endregion
}
