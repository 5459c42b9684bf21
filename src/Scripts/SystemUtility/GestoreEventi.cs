using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GestoreEventi : MonoBehaviour
{
    //Dizionario "Key Value"
    private Dictionary<string, UnityEvent> DizionarioEventi;
	private static GestoreEventi gestoreEventi;
    public static GestoreEventi questaIstanza { 
        get {
            if (!gestoreEventi) {
                gestoreEventi = FindObjectOfType (typeof (GestoreEventi)) as GestoreEventi;
                if (!gestoreEventi) {
                    Debug.LogError("Deve essere presente uno script EventManger attivo su un GameObject nella scena");
                } else {
                    gestoreEventi.Init();
                }
            }
            return gestoreEventi;
        }
    }  

    private void Init() 
    {
        if(DizionarioEventi == null) 
        {
            DizionarioEventi = new Dictionary<string, UnityEvent>();
        }
    }
    
    public static void StartListening(string eventName, UnityAction listener) {
        //Se l'istnza esiste si aggiunge a DictionaryEventi altrimenti si crea
        UnityEvent thisEvent = null;
        if (questaIstanza.DizionarioEventi.TryGetValue (eventName, out thisEvent)) //postazione di ascolto dell'evento
        {
            thisEvent.AddListener (listener);
        } else {
            thisEvent = new UnityEvent ();
            thisEvent.AddListener (listener);
            questaIstanza.DizionarioEventi.Add (eventName, thisEvent);
        }
    }
    
    public static void StopListening(string eventName, UnityAction listener) 
    {
		//se l'istanza dell'evnt manager non esiste non c'eè un istanza a cui far andare lo stop Listnenig
		//quindi si ritorna
		if(gestoreEventi == null){
			return;
		}
		
		//Se l'evento esiste CON QUEL NOME, rimuovi il listener
        UnityEvent thisEvent = null;
        if (questaIstanza.DizionarioEventi.TryGetValue (eventName, out thisEvent)){ //postazione di ascolto dell'evento
            thisEvent.RemoveListener (listener);
        }
    }

    public static void TriggerEvent (string eventName) 
    {
        //richiama l'evento con costanti statiche attive e inserendo il nome
        UnityEvent thisEvent = null;
        if (questaIstanza.DizionarioEventi.TryGetValue (eventName, out thisEvent)) { //postazione di ascolto dell'evento
			thisEvent.Invoke ();
		}
    }
}
