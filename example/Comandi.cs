// I comandi scritti, uno per riga, consegnati come input del giocatore. Dopo ognuno il tempo di
// gioco scorre (senza attese reali) finché ciò che il comando ha avviato si è assestato, poi si
// stampa che cosa è cambiato sullo schermo.
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Between commands it keeps the last snapshot and scene index, so each print reports only what
/// changed since the previous print.
/// </summary>
public class Comandi
{
    /// <summary>
    /// Game seconds run after clic, scrivi and valore before printing. attendi runs its own number
    /// instead.
    /// </summary>
    const float Assestamento = 5f;

    /// <summary>
    /// Snapshot from the previous print, keyed by kind and path (for example "vis Canvas/Menu"). It
    /// starts empty, so on the first print every key is new.
    /// </summary>
    Dictionary<string, string> prima = new Dictionary<string, string>();
    int scena = -1;

    public void Esegui(string riga)
    {
        Console.WriteLine("> " + riga);
        // Splits only at the first space: "scrivi ciao mondo" gives the command "scrivi" and the
        // argument "ciao mondo". Command names are case-sensitive, and any unknown one falls to
        // the usage line.
        string[] parti = riga.Trim().Split(new[] { ' ' }, 2);
        string argomento = parti.Length > 1 ? parti[1].Trim() : "";
        switch (parti[0])
        {
            case "clic":
                Clic(argomento);
                break;
            case "scrivi":
                Scrivi(argomento);
                break;
            case "valore":
                Valore(argomento.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                break;
            case "attendi":
                // The invariant culture needs a dot: "attendi 2.5" runs 2.5 seconds, while "2,5"
                // fails and prints the usage without running time. On success it returns, so the
                // fixed settle below is not added.
                if (float.TryParse(argomento, NumberStyles.Float, CultureInfo.InvariantCulture, out float secondi))
                {
                    Assesta(secondi);
                    return;
                }
                goto default;
            default:
                Console.WriteLine("comandi: clic <nome>, scrivi <testo>, valore <nome> <n>, attendi <secondi>");
                return;
        }
        // Reached only by clic, scrivi and valore, even when they printed an error and delivered
        // nothing.
        Assesta(Assestamento);
    }

    public void Assesta(float secondi)
    {
        Player.Run(secondi);
        StampaCambiamenti();
    }

    // Un pulsante riceve il clic; un interruttore si accende (fuori da un gruppo si inverte)
    static void Clic(string nome)
    {
        // GameObject.Find sees only active objects, so a hidden control is reported as missing.
        GameObject oggetto = GameObject.Find(nome);
        Selectable controllo = oggetto ? oggetto.GetComponent<Selectable>() : null;
        if (!controllo || !controllo.interactable)
        {
            Console.WriteLine(nome + ": non c'è o non è attivo");
            return;
        }
        Player.Deliver(() =>
        {
            if (controllo is Toggle interruttore)
            {
                // Inside a group the toggle is only ever switched on. On its own it flips: off
                // gives on, on gives off.
                interruttore.isOn = interruttore.group != null || !interruttore.isOn;
            }
            (controllo as Button)?.onClick.Invoke();
        });
    }

    static void Scrivi(string testo)
    {
        // Takes whichever active input field FindObjectOfType returns. Text is appended, not
        // replaced: "ab" plus "cd" gives "abcd".
        TMP_InputField campo = UnityEngine.Object.FindObjectOfType<TMP_InputField>();
        if (!campo || campo.readOnly)
        {
            Console.WriteLine("il campo non accetta testo");
            return;
        }
        Player.Deliver(() =>
        {
            foreach (char carattere in testo)
            {
                campo.text += carattere;
            }
        });
    }

    static void Valore(string[] nomeValore)
    {
        GameObject oggetto = GameObject.Find(nomeValore[0]);
        Slider cursore = oggetto ? oggetto.GetComponent<Slider>() : null;
        TMP_Dropdown tendina = oggetto ? oggetto.GetComponent<TMP_Dropdown>() : null;
        // Needs exactly two tokens, so a name containing spaces cannot be addressed.
        if (nomeValore.Length != 2 || !float.TryParse(nomeValore[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float valore))
        {
            Console.WriteLine("valore <nome> <n>");
            return;
        }
        Player.Deliver(() =>
        {
            if (cursore)
            {
                cursore.value = valore;
            }
            if (tendina)
            {
                // The cast truncates toward zero, so 2.7 selects option 2. An object with both a
                // slider and a dropdown gets both values; one with neither is silently left
                // unchanged.
                tendina.value = (int)valore;
            }
        });
    }

    #region schermo

    /// <summary>
    /// Only keys in the new snapshot are compared, so an object that vanished prints nothing.
    /// </summary>
    void StampaCambiamenti()
    {
        Dictionary<string, string> dopo = Fotografa();
        // Reloading the same scene keeps the index, so it is not announced and is diffed as usual.
        bool nuovaScena = SceneManager.GetActiveScene().buildIndex != scena;
        if (nuovaScena)
        {
            scena = SceneManager.GetActiveScene().buildIndex;
            Console.WriteLine("== scena " + SceneManager.GetActiveScene().name + " ==");
        }
        foreach (KeyValuePair<string, string> voce in dopo)
        {
            prima.TryGetValue(voce.Key, out string vecchio);
            // Right after a scene change, visibility and button lines stay silent while texts,
            // values, images and positions print. Otherwise Taciuto decides.
            bool daTacere = nuovaScena ? voce.Key.StartsWith("vis") || voce.Key.StartsWith("btn") : Taciuto(voce.Key, vecchio, dopo);
            if (voce.Value != vecchio && !daTacere)
            {
                Console.WriteLine("  " + voce.Value);
            }
        }
        prima = dopo;
    }

    // Di un oggetto che compare si dice solo che è visibile, non di ciò che contiene
    bool Taciuto(string chiave, string vecchio, Dictionary<string, string> dopo)
    {
        // A non-visibility line that has just appeared is silent unless it is a position or a
        // value.
        if (!chiave.StartsWith("vis"))
        {
            return vecchio == null && !chiave.StartsWith("pos") && !chiave.StartsWith("val");
        }
        int barra = chiave.LastIndexOf('/');
        string genitore = barra < 0 ? null : chiave.Substring(0, barra);
        // A visibility line is silent when the object first appears hidden, or when its parent's
        // line changed in this same print. Showing "Menu" therefore prints "Menu: visibile" but
        // not its child "Ok". A freshly created tree has no parent entry in prima, so each of its
        // visible objects prints.
        return (vecchio == null && dopo[chiave].EndsWith("nascosto"))
            || (genitore != null && prima.TryGetValue(genitore, out string statoGenitore) && statoGenitore != dopo[genitore]);
    }

    // Ciò che si vede: oggetti visibili o nascosti, testi, campo e colore, pulsanti, controlli, Toby e il dito
    static Dictionary<string, string> Fotografa()
    {
        // Inactive objects are included so they still get a vis line. Later writes to a key
        // overwrite earlier ones: an input field replaces a text line on the same object, and for
        // "val" a dropdown beats a slider, which beats a toggle.
        Dictionary<string, string> foto = new Dictionary<string, string>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>(true))
        {
            GameObject o = t.gameObject;
            string percorso = Percorso(t);
            foto["vis " + percorso] = o.name + (o.activeInHierarchy ? ": visibile" : ": nascosto");
            if (!o.activeInHierarchy)
            {
                // A hidden object keeps only its vis line. Its other keys leave the snapshot and
                // count as new when it shows again.
                continue;
            }
            if (o.GetComponent<TMP_Text>() is TMP_Text testo)
            {
                // Only a style of exactly SmallCaps is marked. SmallCaps combined with another
                // flag, such as Bold, is not.
                foto["txt " + percorso] = o.name + ": «" + testo.text + "»" + (testo.fontStyle == FontStyles.SmallCaps ? " (maiuscoletto)" : "");
            }
            if (o.GetComponent<TMP_InputField>() is TMP_InputField campo)
            {
                foto["txt " + percorso] = o.name + ": «" + campo.text + "» " + Colore(campo.image.color) + (campo.readOnly ? ", solo lettura" : "");
            }
            if (o.GetComponent<Button>() is Button pulsante)
            {
                foto["btn " + percorso] = o.name + (pulsante.interactable ? ": attivo" : ": disattivo");
            }
            if (o.GetComponent<Toggle>() is Toggle interruttore)
            {
                foto["val " + percorso] = o.name + (interruttore.isOn ? ": sì" : ": no");
            }
            if (o.GetComponent<Slider>() is Slider cursore)
            {
                foto["val " + percorso] = o.name + ": " + cursore.value.ToString(CultureInfo.InvariantCulture);
            }
            if (o.GetComponent<TMP_Dropdown>() is TMP_Dropdown tendina && tendina.value < tendina.options.Count)
            {
                foto["val " + percorso] = o.name + ": " + LocalisationManager.instance.GetLocalisedValue(tendina.options[tendina.value].text);
            }
            if (o.GetComponent<Image>() is Image immagine && immagine.sprite)
            {
                foto["img " + percorso] = o.name + ": " + immagine.sprite.name;
            }
            if (o.name == "Toby" || o.name == "Dito")
            {
                // With x = 250 this prints "sul 2.5", using the current culture's decimal
                // separator.
                foto["pos " + percorso] = o.name + " sul " + t.position.x / 100;
            }
        }
        return foto;
    }

    static string Percorso(Transform t)
    {
        // Builds a root-first path joined by "/", such as "Canvas/Menu/Ok". Siblings with the same
        // name share keys, and the later one overwrites the earlier.
        return t.parent == null ? t.name : Percorso(t.parent) + "/" + t.name;
    }

    static string Colore(Color colore)
    {
        // Colours are checked in order and the first match wins. A colour matching none and not
        // white prints as RGBA text.
        if (colore == Colori.coloreEsatto) return "verde (esatto)";
        if (colore == Colori.coloreErrato) return "arancione (errato)";
        if (colore == Colori.GialloTrasparente) return "giallo (lampeggia)";
        return colore == Color.white ? "bianco" : colore.ToString();
    }

    #endregion
}
