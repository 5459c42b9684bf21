/*
 * Holds one exercise's report as seven public string fields on a component, each starting empty.
 */
using UnityEngine;

public class ReportEsercizio : MonoBehaviour
{
    public string Consegna = "";
    public string Durata = "";
    public string NumeroErrori = "";
    public string DescrErrori = "";
    public string Parametro1 = "";
    public string Parametro2 = "";
    public string Parametro3 = "";
}
