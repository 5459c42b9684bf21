/*
 * Switches the visuals of one element: an integer label, a circle that replaces that label, and
 * two object groups that callers show or hide independently. It holds only inspector-assigned
 * references and keeps no other state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class LineaNumeri_Step_Linea : MonoBehaviour
{
    [SerializeField]
    private GameObject CerchioZero;
    [SerializeField]
    private GameObject OggettiGialli;
    [SerializeField]
    private GameObject OggettiVerdi;
    [SerializeField]
    private GameObject oggTestoNumero;
    [SerializeField]
    private TMP_Text TestoNumero;

    public void ImpostaNumero(int Numero)
    {
        TestoNumero.text = Numero.ToString().Trim();
    }

    public void MostraCerchioZero()
    {
        // Nothing in this class hides the circle or shows the label again, so after this call the
        // label stays hidden.
        CerchioZero.SetActive(true);
        oggTestoNumero.SetActive(false);
    }

    public void MostraOggettiVerdi(bool Visibili)
    {
        OggettiVerdi.SetActive(Visibili);
    }

    public void MostraOggettiGialli(bool Visibili)
    {
        OggettiGialli.SetActive(Visibili);
    }
}
