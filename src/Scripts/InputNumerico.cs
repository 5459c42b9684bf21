/*
 * Controls an on-screen numeric entry box: shows or hides its panel and keypad, limits how many
 * digits it accepts, gives it focus, and colours its background to mark a blank, correct, wrong or
 * waiting state. LampeggiaCasella starts a coroutine that alternates two colours until
 * ContinuaLampeggiare is cleared, which CasellaTestoBianca, and through it SvuotaCasellaTesto,
 * does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class InputNumerico : MonoBehaviour
{

    #region variabili

    [Header("Oggetti del gioco - già impostati")]
    [SerializeField] GameObject PannelloCompleto;
    [SerializeField] GameObject PannelloTastiera;
    [SerializeField] TMP_InputField inputFieldCifre;
    [Header("Da impostare")]
    [Tooltip("da 1 a 3")][SerializeField] int numeroCifreDaUtilizzare = 1;
    public bool ContinuaLampeggiare;

    #endregion

    #region initialisation

    private void Start()
    {
        // Applied once at Start, so changing numeroCifreDaUtilizzare later has no effect on the
        // field.
        inputFieldCifre.characterLimit = numeroCifreDaUtilizzare;
    }

    #endregion

    #region panel visibility

    public void RendiVisibilePannello(bool Visibile)
    {
        PannelloCompleto.SetActive(Visibile);
    }

    public void RendiVisibileTastiera(bool Visibile)
    {
        PannelloTastiera.SetActive(Visibile);
    }

    #endregion

    #region textfield colors

    public void FocusSuInputField()
    {
        //try... non funziona in modalità pausa
        try 
        {    
            inputFieldCifre.Select();
            inputFieldCifre.ActivateInputField();
        }
        catch { }
    }

    public void CasellaTestoAttiva(bool Attiva)
    {
        // A read-only field still shows its text but rejects typing; focus is requested only when
        // enabling.
        inputFieldCifre.readOnly = !Attiva;
        if(Attiva)
        {
            FocusSuInputField();
        }
    }

    public void SvuotaCasellaTesto()
    {
        CasellaTestoBianca();
        inputFieldCifre.text = "";
    }

    public void CasellaTestoBianca()
    {
        ContinuaLampeggiare = false;
        if (inputFieldCifre.image.color != Color.white)
        {
            inputFieldCifre.image.color = Color.white;
        }
    }

    public void CasellaTestoTrasparente()
    {
        if (inputFieldCifre.image.color != Colori.Trasparente)
        {
            inputFieldCifre.image.color = Colori.Trasparente;
        }
    }

    public void CasellaTestoColoraEsatto()
    {
        inputFieldCifre.image.color = Colori.coloreEsatto; 
    }

    public void CasellaTestoColoraErrato()
    {
        inputFieldCifre.image.color = Colori.coloreErrato;
    }

    public void LampeggiaCasella()
    {
        ContinuaLampeggiare = true;
        // Stopping earlier coroutines keeps repeated calls from running two blink loops at once.
        StopAllCoroutines();
        StartCoroutine(ieLampeggia());
    }

    IEnumerator ieLampeggia()
    {
        // The flag is read only before each 0.8 s cycle, so after it is cleared the current cycle
        // may still run its remaining steps.
        while(ContinuaLampeggiare)
        {
            inputFieldCifre.image.color = Colori.GialloTrasparente;
            yield return new WaitForSeconds(0.4f);
            inputFieldCifre.image.color = Colori.Bianco;
            yield return new WaitForSeconds(0.4f);
        }
    }

    #endregion
}
