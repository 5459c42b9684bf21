/*
 * Shows the translation of a key in the TextMeshPro text on this object and switches it between
 * small caps and normal style, both taken from the shared LocalisationManager instance. The key
 * comes from the inspector or, optionally, from the text already shown.
 * LocalisationManager.instance must exist with its language loaded before Start runs.
 */
using UnityEngine;
using TMPro;

public class LocalisedText : MonoBehaviour
{
    #region variables

    [SerializeField] public string key;

    [Tooltip("An option to use in automatically generated text, for example for dropdowns," +
        "where there is no way to manually add a key to the component.")]
    [SerializeField] bool getKeyFromTextField = false;

    [Tooltip("An option to use in components whose text is changed via code. It will call at each update.")]
    [SerializeField] bool textCanChangeAutomatically = false;

    TextMeshProUGUI tmp;

    bool maiuscoletto;
    #endregion

    #region init

    // Start is called before the first frame update
    void Start()
    {
        tmp = GetComponent<TextMeshProUGUI>();

        FillKeyFromText();
        // Lookup is an exact match, so a key with stray spaces would miss and be shown as is.
        key = key.Trim();
        maiuscoletto = LocalisationManager.instance.GetMaiuscoletto();
        RefreshText();
    }

    // Update is called once per frame
    void Update()
    {
        // Once refreshed, the text equals the translation, so this only fires again after code
        // writes a different text.
        if (textCanChangeAutomatically && tmp.text != LocalisationManager.instance.GetLocalisedValue(key))
        {
            FillKeyFromText();
            RefreshText();
        }
    }

    #endregion

    #region behaviour

    private void FillKeyFromText()
    {
        if (getKeyFromTextField && tmp)
        {
            key = tmp.text.Trim();
        }
    }

    public void RefreshText()
    {
        if(!tmp)
        {
            tmp = GetComponent<TextMeshProUGUI>();
        }
        FillKeyFromText();
        maiuscoletto = LocalisationManager.instance.GetMaiuscoletto();
        // An unknown key comes back unchanged, so a missing entry shows the key itself.
        tmp.text = LocalisationManager.instance.GetLocalisedValue(key);

        if(maiuscoletto)
        {
            tmp.fontStyle = (FontStyles.SmallCaps);
        }
        else
        {
            tmp.fontStyle = (FontStyles.Normal);
        }
    }

    public void SetMaiuscoletto(bool newMaiuscoletto)
    {
        maiuscoletto = newMaiuscoletto;
    }

    #endregion
}
