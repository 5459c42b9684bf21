using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class KeyboardShortcut : MonoBehaviour
{
    [Tooltip("Il tasto della scorciatoia, ad esempio Escape.")]
    [SerializeField] private KeyCode tastoComando;
    [Tooltip("Il tasto da tenere premuto per attivare la scorciatoia, ad esempio leftControl.")]
    [SerializeField] private KeyCode tastoModificatore = KeyCode.LeftControl;

    private Button myButton;
    private Animator myAnimator;
    private const string TAG_OGGETTO_CHE_DISATTIVA = "Menu";

    private void Awake() 
    {
        myButton = GetComponent<Button>();
        myAnimator = GetComponent<Animator>();
    }

    private void Update()
    {
        Scorciatoiatastiera();
    }

    private void Scorciatoiatastiera()
    {
        // se il tasto è nullo oppure il tasto non è interactable
        if (tastoComando == KeyCode.None || !myButton.interactable)
            return;

        // se viene rilasciato il tasto, la scorciatoia torna nello stato Normale
        if(Input.GetKeyUp(tastoComando))
        { 
            myAnimator.SetTrigger("Normal");
        }

        //Se è presente l'oggetto che disattiva la scorciatoia non succede
        if (GameObject.FindWithTag(TAG_OGGETTO_CHE_DISATTIVA) != null)
            return;

        if (tastoModificatore == KeyCode.None)
        {
            if(Input.GetKeyDown(tastoComando))
            {
                myButton.onClick.Invoke();
                myAnimator.SetTrigger("Pressed");
            }
                
        }
        else if (Input.GetKey(tastoModificatore) && Input.GetKeyDown(tastoComando))
        {
            myButton.onClick.Invoke();
            myAnimator.SetTrigger("Pressed");
        }
    }


  
}
