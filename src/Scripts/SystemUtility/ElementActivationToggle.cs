/*
 * Activates one fixed set of GameObjects and deactivates another in a single call, which is suited
 * to a UI event. It only sets states and never flips them, so repeated calls leave every object as
 * the first call did.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class ElementActivationToggle : MonoBehaviour
{
    [Tooltip("Array degli elementi che devono essere attivati tramite la funzione 'Toggle()'")]
    [SerializeField] private GameObject[] elementiDaAttivare;

    [Tooltip("Array degli elementi che devono essere disattivati tramite la funzione 'Toggle()'")]
    [SerializeField] private GameObject[] elementiDaDisattivare;

    public void ToggleElements()
    {
        foreach (GameObject elemento in elementiDaAttivare)
        {
            AttivaElemento(elemento);
        }

        // Deactivation runs after activation, so an object listed in both arrays ends up inactive.
        foreach (GameObject elemento in elementiDaDisattivare)
        {
            DisattivaElemento(elemento);
        }
    }

    private void AttivaElemento(GameObject elemento)
    {
        // activeSelf reads only this object's own flag, not its parents', so an object under an
        // inactive parent still gets its own flag set.
        if (!elemento.activeSelf)
        {
            elemento.SetActive(true);
        }
    }

    private void DisattivaElemento(GameObject elemento)
    {
        if (elemento.activeSelf)
        {
            elemento.SetActive(false);
        }
    }
}
