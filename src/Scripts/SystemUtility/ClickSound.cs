/*
 * Plays an assigned click clip as a one-shot sound at the position of a camera found in the scene,
 * at either the default volume or a custom one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ClickSound : MonoBehaviour
{
    [Tooltip("Audioclip da riprodurre quando viene cliccato il pulsante.")]
    [SerializeField] private AudioClip suonoClick;
    [Tooltip("Selezionare se si vuole usare un volume diverso da quello del gioco.")]
    [SerializeField] private bool volumePersonalizzato;
    [Tooltip("Volume da dare alla clip. Funziona solo se è selezionata opzione Volume Personalizzato")]
    [SerializeField] private float volume = 1f;

    public void PlayClickSound()
    {
        // With no clip assigned the call does nothing, so the component can stay on an element
        // that has no sound.
        if (suonoClick)
        {
            Camera cam = FindObjectOfType<Camera>();

            if (volumePersonalizzato)
            {
                // The volume field is read only on this branch; the other call lets
                // PlayClipAtPoint use its own default volume.
                AudioSource.PlayClipAtPoint(suonoClick, cam.transform.position, volume);
            }
            else
                AudioSource.PlayClipAtPoint(suonoClick, cam.transform.position);
        }
    }
}
