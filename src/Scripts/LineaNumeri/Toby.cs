/*
 * Places a character and a pointer on a number line whose step markers are children of a panel.
 * CaricaArray must run first to fill the marker array that the positioning methods index by step
 * count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Toby : MonoBehaviour
{
    [SerializeField]
    private GameObject panelLineeVerticali;
    [SerializeField]
    private GameObject TobyFelice;
    [SerializeField]
    private GameObject TobyTriste;
    [SerializeField]
    private GameObject Dito;
    [SerializeField]
    private GameObject LineaOrizzontale;
    [SerializeField]
    private int NumeroMassimo = 10;

    private GameObject[] Posizioni = new GameObject[21];
    /// <summary>
    /// Shared scratch vector; only x and y are ever written, so z stays 0 for every object moved
    /// with it.
    /// </summary>
    private Vector3 Spostamento;

    public void CaricaArray()
    {
        // Sized NumeroMassimo + 1 to hold steps 0 through NumeroMassimo inclusive, e.g. 10 gives
        // 11 slots.
        Array.Resize<GameObject>(ref Posizioni, NumeroMassimo + 1);

        for (int i = 0; i <= NumeroMassimo; i++)
        {
            string nomeCanvas = "StepLinea" + i.ToString().Trim();

            // A missing child makes Find return null, so reading gameObject throws.
            Posizioni[i] = panelLineeVerticali.transform.Find(nomeCanvas).gameObject;
        }
    }

    public void RendiTobyFelice()
    {
        TobyFelice.SetActive(true);
        TobyTriste.SetActive(false);
    }

    public void RendiTobyTriste()
    {
        TobyFelice.SetActive(false);
        TobyTriste.SetActive(true);
    }

    public void PosizionaToby(int NumeroSalti)
    {
        // NumeroSalti must lie in 0..NumeroMassimo, or the index is out of range.
        Spostamento.y = Posizioni[NumeroSalti].transform.position.y;
        Spostamento.x = Posizioni[NumeroSalti].transform.position.x;
        transform.position = Spostamento;
    }

    public void PosizionaDito(int NumeroSalti)
    {
        // The pointer takes the marker's x but the horizontal line's y, so it stays on that line.
        Spostamento.y = LineaOrizzontale.transform.position.y;
        Spostamento.x = Posizioni[NumeroSalti].transform.position.x;
        Dito.transform.position = Spostamento;

        Dito.SetActive(true);
    }

    public void NascondiDito()
    {
        Dito.SetActive(false);
    }
}
