/*
 * Makes a digit button append its own label to a shared input field, up to two characters. Awake
 * reads the label from a child named "Text" before Start adds the click handler.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PulsantiNumerici : MonoBehaviour
{
    #region variabili

    [Header("Oggetti del gioco")]
    [Header("Oggetti del gioco - già impostati")]
    [SerializeField] TMP_InputField inputFieldCifre;

    Button questoPulsante;

    string testoPulsante;

    #endregion

    #region initialisation

    private void Awake()
    {
        questoPulsante = gameObject.GetComponent<Button>();
        testoPulsante = transform.Find("Text").GetComponent<TextMeshProUGUI>().text.Trim();

    }


    private void Start()
    {
        AggiungiListener();
    }

    private void AggiungiListener()
    {
        questoPulsante.onClick.AddListener(Cliccato);
    }

    #endregion

    #region behaviour

    private void Cliccato()
    {
        // With "4" in the field, pressing "7" gives "47"; a third press adds nothing.
        if (inputFieldCifre.text.Length < 2 && !inputFieldCifre.readOnly)
        {
            inputFieldCifre.text += testoPulsante;
        }

        try 
        { 
            // Returns focus to the field after the click; any exception is ignored.
            inputFieldCifre.Select();
        }
        catch { }
    }

    #endregion
}
