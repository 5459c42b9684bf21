/*
 * Deletes temporary files through GestoreCartelle once, when the scene holding this component
 * starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SvuotaTmp : MonoBehaviour
{
    private void Start()
    {
        GestoreCartelle.EliminaFileTemporanei();
    }
}
