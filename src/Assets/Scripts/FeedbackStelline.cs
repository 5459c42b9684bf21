/*
 * Builds a row of stars as children of this object and counts how many are lit. Awake creates the
 * stars, putting a spacer before each new group of five. AccendiUna lights the first unlit star
 * from the left, and SpegniUna switches off the last lit star from the right. So while only these
 * methods change the stars, the lit ones stay a block on the left. Resetta switches every star off
 * and sets the count to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class FeedbackStelline : MonoBehaviour
{
    [Tooltip("Prefab da usare per la stellina - o il cerchietto etc... Deve essere di quelli pronti, con lo script 'Stellina' sopra etc.")]
    [SerializeField]
    private GameObject prefabStellina;

    [Tooltip("Prefab da usare per lo spazio. Non deve essere settato nulla sul prefab stesso.")]
    [SerializeField]
    private GameObject prefabSpazio;

    [Tooltip("Numero di stelline, da 1 a 15.")]
    [SerializeField]
    [Range(1,15)]
    private int numeroStelline = 15;

    [Tooltip("Lo spazio che ci deve essere tra i vari gruppi di 5 stelline.")]
    [SerializeField]
    private float spazioTraGruppi = 10f;

    /// <summary>
    /// Holds the stars in creation order, which is left to right, and leaves out the spacers; both
    /// scans depend on this order.
    /// </summary>
    private List<Stellina> stelline = new List<Stellina>();
    private int stellineAccese;

    private const string TAG_STELLINA = "StellinaPrefab";

    private void Awake()
    {        
        CreaStelline();
    }   

    private void CreaStellina()
    {        
        GameObject tmp = Instantiate(prefabStellina, transform);
        stelline.Add(tmp.GetComponent<Stellina>());
    }

    private void CreaSpazio()
    {

        // The spacer is spazioTraGruppi wide and 1 high, so it changes only the horizontal gap.
        Instantiate(prefabSpazio, transform).GetComponent<RectTransform>().sizeDelta = new Vector2(spazioTraGruppi, 1);
    }

    private void CreaStelline()
    {
        for (int i = 0; i < numeroStelline; i++)
        {            
            // Index 0 is skipped so no spacer comes first; with 15 stars, spacers go before
            // indices 5 and 10, giving three groups of five.
            if(i % 5 == 0 && i != 0)
            {
                CreaSpazio();
            }
            CreaStellina();
        }
    }

    /**
     * Accende una stellina (spento, a sinistra --> acceso, a destra)
     */
    public void AccendiUna()
    {        
        foreach (Stellina s in stelline)
        {
            if(!s.IsOn())
            {
                s.Accendi();                
                // The count changes only when a star actually switches, so a call with every star
                // lit leaves it unchanged.
                stellineAccese++;
                break;
            }            
        }
    }

    /**
     * Spegne una stellina (acceso, a destra --> spento, a sinistra)
     */
    public void SpegniUna()
    {
        // Scans from the end, the reverse of AccendiUna, so the rightmost lit star is switched off
        // first.
        for(int i = (stelline.Count - 1); i >= 0; i--)
        {
            Stellina s = stelline[i];
            if(s.IsOn())
            {
                s.Spegni();                
                stellineAccese--;
                break;
            }
        }
    }

    /**
     * Restituisce il numero di stelline attualmente accese
     */
    public int GetStellineAccese()
    {
        return stellineAccese;
    }

    /**
     * Rimette tutte le stelline a spente
     */
    public void Resetta()
    {
        foreach (Stellina s in stelline)
        {            
            s.Spegni();
        }
        stellineAccese = 0;
    }
}
