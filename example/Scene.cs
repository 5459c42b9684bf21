// Le tre scene del gioco, in ordine di build, costruite in codice come le costruirebbe Unity:
// gli oggetti, i loro componenti, i campi serializzati (quelli privati per riflessione, come fa
// il caricatore delle scene) e i pulsanti collegati agli stessi metodi dei listener persistenti.
// Grafica e suoni sono segnaposto vuoti: texture bianche e clip con il solo nome.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The builders wire objects together only in code: references between components go in with Con,
/// and button or control actions go in with AddListener. No object is looked up by name or tag.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Programma.Main calls this before Player.LoadFirstScene, so every builder is registered
    /// before the first scene loads. "Menu" and "LineaNumeri" are the names the scene buttons later
    /// pass to LoadScenePerNome.
    /// </summary>
    public static void Registra()
    {
        Player.AddScene("Caricamento", Caricamento);
        Player.AddScene("Menu", Menu);
        Player.AddScene("LineaNumeri", LineaNumeri);
    }

    #region scene

    static void Caricamento()
    {
        Crea("Main Camera", null, typeof(Camera));
        // Two languages, it and en, each get a one-pixel placeholder flag. Con returns the
        // component, so the default language id is set on the same LocalisationManager.
        Crea("LocalisationManager", null, typeof(LocalisationManager)).GetComponent<LocalisationManager>()
            .Con("lingueSupportate", new[] { Lingua("it"), Lingua("en") })
            .Con("defaultLanguageFile", "it");
        Crea("GameLoader", null, typeof(GameLoader));
        Crea("SceneLoader", null, typeof(SceneLoader));
    }

    static void Menu()
    {
        Crea("Main Camera", null, typeof(Camera));
        Sfondi();
        Crea("VolumeAudio", null, typeof(VolumeAudio));
        Crea("SvuotaTmp", null, typeof(SvuotaTmp));
        SceneLoader caricatore = Crea("SceneLoader", null, typeof(SceneLoader)).GetComponent<SceneLoader>();
        LineaNumeri_Menu menu = Crea("Menu", null, typeof(LineaNumeri_Menu)).GetComponent<LineaNumeri_Menu>();
        Etichetta("Titolo", null, "lineanumeri_titolo");
        // LoadScenePerNome needs the scene name, so Gioca wraps it in a lambda, while Info and
        // Esci bind parameterless methods directly as UnityAction.
        Pulsante("Gioca", null, () => caricatore.LoadScenePerNome("LineaNumeri"), "menu_gioca");
        Pulsante("Info", null, menu.ApriDocInfo, "menu_info");
        Pulsante("Esci", null, caricatore.ChiudiProgramma, "menu_esci");

        // The settings panel is a GestioneImpostazioni object, and its labels, dropdowns, toggle,
        // slider and buttons are all parented under its transform.
        GameObject pannello = Crea("Impostazioni", null, typeof(GestioneImpostazioni));
        GestioneImpostazioni impostazioni = pannello.GetComponent<GestioneImpostazioni>();
        Etichetta("EtichettaVolume", pannello.transform, "impostazioni_volume");
        Etichetta("EtichettaLingua", pannello.transform, "impostazioni_lingua");
        Etichetta("EtichettaSfondo", pannello.transform, "impostazioni_sfondo");
        Etichetta("EtichettaMaiuscoletto", pannello.transform, "impostazioni_maiuscoletto");
        TMP_Dropdown lingua = Crea("Lingua", pannello.transform, typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
        // These lambdas drop the index or bool the event carries and call parameterless
        // GestioneImpostazioni methods. The stubbed controls raise the event only when the value
        // actually changes.
        lingua.onValueChanged.AddListener(i => impostazioni.ChangeLanguageToDropdownSelection());
        TMP_Dropdown sfondo = Crea("Sfondo", pannello.transform, typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
        sfondo.onValueChanged.AddListener(i => impostazioni.LoadSelectedBackground());
        Toggle maiuscoletto = Crea("Maiuscoletto", pannello.transform, typeof(Toggle)).GetComponent<Toggle>();
        maiuscoletto.onValueChanged.AddListener(acceso => impostazioni.RefreshAllText());
        // The four controls reach GestioneImpostazioni through its fields. The slider is created
        // inline here and gets no listener of its own.
        impostazioni.Con("volumeSlider", Crea("Volume", pannello.transform, typeof(Slider)).GetComponent<Slider>())
            .Con("dropdownLingua", lingua)
            .Con("dropdownSfondo", sfondo)
            .Con("maiuscolettoToggle", maiuscoletto);
        Pulsante("Salva", pannello.transform, impostazioni.SaveOptions, "impostazioni_salva");
        Pulsante("Reset", pannello.transform, impostazioni.ResettaPreferenzeRiavviaGioco, "impostazioni_reset");
        Pulsante("CartellaReport", pannello.transform, impostazioni.ApriCartellaReport, "impostazioni_report");
        Pulsante("CartellaFeedback", pannello.transform, impostazioni.ApriCartellaFeedback, "impostazioni_feedback");
    }

    static void LineaNumeri()
    {
        Crea("Main Camera", null, typeof(Camera));
        Sfondi();
        Crea("VolumeAudio", null, typeof(VolumeAudio));
        SceneLoader caricatore = Crea("SceneLoader", null, typeof(SceneLoader)).GetComponent<SceneLoader>();
        // Inside this method, LineaNumeri in typeof and in a declaration names the component type,
        // not this builder method. The object also carries a ReportEsercizio, but only the
        // LineaNumeri component is kept.
        LineaNumeri linea = Crea("LineaNumeri", null, typeof(LineaNumeri), typeof(ReportEsercizio)).GetComponent<LineaNumeri>();

        GameObject linee = Crea("LineeVerticali", null);
        // Eleven steps, numbered 0 through 10, are placed 100 units apart, from x = 0 to x = 1000.
        for (int i = 0; i <= 10; i++)
        {
            // The copy is needed because the for variable i is one variable shared by all the
            // lambdas; capturing it directly would make every step button report 11 once the loop
            // ends.
            int numero = i;
            GameObject passo = Crea("StepLinea" + i, linee.transform, typeof(Image), typeof(Button), typeof(LineaNumeri_Step_Linea));
            passo.transform.position = new Vector3(i * 100, 0, 0);
            passo.GetComponent<Button>().onClick.AddListener(() => linea.CliccatoPulsante(numero));
            TextMeshProUGUI testoNumero = Testo("Numero", passo.transform);
            // Each step gets three hidden overlays and its number label, passed both as a
            // GameObject and as the TextMeshProUGUI on that same object.
            passo.GetComponent<LineaNumeri_Step_Linea>()
                .Con("CerchioZero", Nascosto("CerchioZero", passo.transform))
                .Con("OggettiGialli", Nascosto("OggettiGialli", passo.transform))
                .Con("OggettiVerdi", Nascosto("OggettiVerdi", passo.transform))
                .Con("oggTestoNumero", testoNumero.gameObject)
                .Con("TestoNumero", testoNumero);
        }
        // It sits under the steps at y = -60, under the same parent, and is also handed to Toby
        // below.
        GameObject lineaOrizzontale = Crea("LineaOrizzontale", linee.transform);
        lineaOrizzontale.transform.position = new Vector3(0, -60, 0);

        GameObject toby = Crea("Toby", null, typeof(Toby));
        // Toby starts with TobyFelice showing, while TobyTriste and Dito start inactive and Dito
        // has no parent. NumeroMassimo 10 matches the last step index built above, as does the
        // value later given to LineaNumeri.
        toby.GetComponent<Toby>()
            .Con("panelLineeVerticali", linee)
            .Con("TobyFelice", Crea("TobyFelice", toby.transform, typeof(Image)))
            .Con("TobyTriste", Nascosto("TobyTriste", toby.transform))
            .Con("Dito", Nascosto("Dito", null))
            .Con("LineaOrizzontale", lineaOrizzontale)
            .Con("NumeroMassimo", 10);

        GameObject input = Crea("InputNumerico", null, typeof(InputNumerico));
        TMP_InputField campo = Crea("CampoRisultato", input.transform, typeof(Image), typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        // Adding the component leaves image unset, so it is pointed at the Image on the same
        // object.
        campo.image = campo.GetComponent<Image>();
        GameObject tastiera = Crea("Tastiera", input.transform);
        // Ten keys, 0 through 9, are each labelled with their digit and all point at the same
        // campo field.
        for (int i = 0; i <= 9; i++)
        {
            GameObject tasto = Crea("Tasto" + i, tastiera.transform, typeof(Image), typeof(Button), typeof(PulsantiNumerici));
            Testo("Text", tasto.transform, i.ToString());
            tasto.GetComponent<PulsantiNumerici>().Con("inputFieldCifre", campo);
        }
        // PannelloCompleto is the InputNumerico object itself, and the keypad and the field are
        // its children.
        input.GetComponent<InputNumerico>()
            .Con("PannelloCompleto", input)
            .Con("PannelloTastiera", tastiera)
            .Con("inputFieldCifre", campo)
            .Con("numeroCifreDaUtilizzare", 2);
        // Every change to campo's text, whether from a key or from code, calls CasellaTestoBianca.
        // The stubbed field raises the event only when its text really changes, after any
        // characterLimit truncation.
        campo.onValueChanged.AddListener(testo => input.GetComponent<InputNumerico>().CasellaTestoBianca());

        GameObject esattoErrato = Crea("EsattoErrato", null, typeof(EsattoErrato));
        Crea("Faccina", esattoErrato.transform, typeof(Image));
        Testo("ContEsatti", esattoErrato.transform);
        Testo("ContErrati", esattoErrato.transform);
        // faccinaSi and faccinaNo are one-pixel sprites. Faccina and the two counters are made as
        // children but are not assigned to any field here.
        esattoErrato.GetComponent<EsattoErrato>()
            .Con("faccinaSi", Immagine("FaccinaSi"))
            .Con("faccinaNo", Immagine("FaccinaNo"))
            .Con("audioSi", Clip("esatto"))
            .Con("audioNo", Clip("errato"))
            .Con("audioFinito", Clip("finito"));

        // The settings panel starts inactive, and its three ToggleGroups make each row of choices
        // exclusive. No toggle is switched on while building.
        GameObject pannello = Nascosto("PannelloImpostazioni", null);
        ToggleGroup aiuto = Crea("GruppoAiuto", pannello.transform, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        ToggleGroup operazioni = Crea("GruppoOperazioni", pannello.transform, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        ToggleGroup frasi = Crea("GruppoFrasi", pannello.transform, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        GameObject frecciaMeno = Crea("FrecciaMeno", null);
        // A negative x scale mirrors FrecciaMeno horizontally, while FrecciaPiu below keeps the
        // default scale.
        frecciaMeno.transform.localScale = new Vector3(-1f, 1f, 1f);

        // TestoRisultato is the same campo the keypad points at, and panelLineeVerticali is the
        // same parent given to Toby. Pulsante returns the Button, so each action button is
        // created, bound to its LineaNumeri method and stored in one call.
        linea.Con("CursoreTexture", new Texture2D(64, 64) { name = "ManinaGrande" })
            .Con("CursorePiccoloTexture", new Texture2D(32, 32) { name = "ManinaPiccola" })
            .Con("TestoConsegna", Testo("Consegna", null))
            .Con("TestoOperazione", Testo("Operazione", null))
            .Con("TestoRisultato", campo)
            .Con("MioStampaReport", Crea("StampaReport", null, typeof(StampaReport)).GetComponent<StampaReport>().Con("TitoloAttivita", "lineanumeri_titolo"))
            .Con("MioEsattoErrato", esattoErrato.GetComponent<EsattoErrato>())
            .Con("SuonoIns", Crea("SuonoIns", null, typeof(ClickSound)).GetComponent<ClickSound>().Con("suonoClick", Clip("inserimento")))
            .Con("SuonoSalto", Crea("SuonoSalto", null, typeof(ClickSound)).GetComponent<ClickSound>().Con("suonoClick", Clip("salto")))
            .Con("PannelloImpostazioni", pannello)
            .Con("PannelloRosso", Nascosto("PannelloRosso", null))
            .Con("CerchioMeno", Nascosto("CerchioMeno", null))
            .Con("frecciaMeno", frecciaMeno)
            .Con("CerchioPiu", Nascosto("CerchioPiu", null))
            .Con("frecciaPiu", Crea("FrecciaPiu", null))
            .Con("PulsanteAvanti", Pulsante("Avanti", null, linea.GeneraEsercizio))
            .Con("PulsanteConferma", Pulsante("Conferma", null, linea.Conferma))
            .Con("PulsanteElimina", Pulsante("Elimina", null, linea.Cancella))
            .Con("PulsanteRicomincia", Pulsante("Ricomincia", null, linea.Ricomincia))
            .Con("panelLineeVerticali", linee)
            .Con("ToggleScaffoldingMassimo", Interruttore("Massimo", aiuto))
            .Con("ToggleScaffoldingMedio", Interruttore("Medio", aiuto))
            .Con("ToggleScaffoldingMinimo", Interruttore("Minimo", aiuto))
            .Con("ToggleScaffoldingNessuno", Interruttore("Nessuno", aiuto))
            .Con("ToggleOpAddizioni", Interruttore("Addizioni", operazioni))
            .Con("ToggleOpSottrazioni", Interruttore("Sottrazioni", operazioni))
            .Con("ToggleOpMiste", Interruttore("Miste", operazioni))
            .Con("ToggleRileggiOperazione", Interruttore("RileggiOperazione", frasi))
            .Con("ToggleFraseCasuale", Interruttore("FraseCasuale", frasi))
            .Con("MioInputNumerico", input.GetComponent<InputNumerico>())
            .Con("MioToby", toby.GetComponent<Toby>())
            .Con("NumeroMassimo", 10);
        // These buttons get no localisation key, so no Etichetta child is made. ChiudiImpostazioni
        // lives inside the hidden settings panel.
        Pulsante("Parla", null, linea.Parla);
        Pulsante("Stampa", null, linea.AvviaStampa);
        Pulsante("Impostazioni", null, linea.ApriPannelloImpostazioni);
        Pulsante("ChiudiImpostazioni", pannello.transform, linea.ChiudiPannelloImpostazioni);
        Pulsante("Menu", null, () => caricatore.LoadScenePerNome("Menu"));
    }

    // Sfondo con i due prefab tra cui scegliere, entrambi con il tag BackgroundPrefab
    static void Sfondi()
    {
        // SfondoPrato is the one marked isDefault. Both prefabs are built with new GameObject and
        // passed through Player.MakeAsset instead of Crea.
        Crea("Sfondi", null, typeof(BackgroundLoader)).GetComponent<BackgroundLoader>().Con("sfondiSupportati", new[]
        {
            new BackgroundData { backgroundPrefab = PrefabSfondo("SfondoPrato"), backgroundNameID = "sfondo_prato", isDefault = true },
            new BackgroundData { backgroundPrefab = PrefabSfondo("SfondoCielo"), backgroundNameID = "sfondo_cielo" }
        });
    }

    #endregion

    #region costruzione

    /// <summary>
    /// Sets a public or private instance field by name on the runtime type and returns the
    /// component, so calls chain. A misspelled name makes GetField return null and SetValue throw
    /// NullReferenceException, and a value of the wrong type makes SetValue throw
    /// ArgumentException. A private field declared only on a base class is not found.
    /// </summary>
    public static T Con<T>(this T componente, string campo, object valore)
    {
        componente.GetType().GetField(campo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(componente, valore);
        return componente;
    }

    /// <summary>
    /// The component types go to the GameObject constructor, and a null genitore leaves the object
    /// at the root.
    /// </summary>
    static GameObject Crea(string nome, Transform genitore, params Type[] componenti)
    {
        GameObject oggetto = new GameObject(nome, componenti);
        oggetto.transform.parent = genitore;
        return oggetto;
    }

    /// <summary>
    /// An Image placeholder is created and then deactivated, so it starts hidden.
    /// </summary>
    static GameObject Nascosto(string nome, Transform genitore)
    {
        GameObject oggetto = Crea(nome, genitore, typeof(Image));
        oggetto.SetActive(false);
        return oggetto;
    }

    /// <summary>
    /// The text defaults to empty, so number and counter labels start blank.
    /// </summary>
    static TextMeshProUGUI Testo(string nome, Transform genitore, string testo = "")
    {
        TextMeshProUGUI tmp = Crea(nome, genitore, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        tmp.text = testo;
        return tmp;
    }

    /// <summary>
    /// Only the key is set here, and the TextMeshProUGUI on the same object starts with empty text.
    /// </summary>
    static void Etichetta(string nome, Transform genitore, string chiave)
    {
        Crea(nome, genitore, typeof(TextMeshProUGUI), typeof(LocalisedText)).GetComponent<LocalisedText>().key = chiave;
    }

    /// <summary>
    /// With no chiave the button has no label child; otherwise a child named Etichetta carries the
    /// key. The Button is returned so it can be stored with Con.
    /// </summary>
    static Button Pulsante(string nome, Transform genitore, UnityAction azione, string chiave = null)
    {
        Button pulsante = Crea(nome, genitore, typeof(Image), typeof(Button)).GetComponent<Button>();
        pulsante.onClick.AddListener(azione);
        if (chiave != null)
        {
            Etichetta("Etichetta", pulsante.transform, chiave);
        }
        return pulsante;
    }

    /// <summary>
    /// Parents the toggle under its group's transform and sets group, which in the stubbed Toggle
    /// adds it to the group's list.
    /// </summary>
    static Toggle Interruttore(string nome, ToggleGroup gruppo)
    {
        Toggle interruttore = Crea(nome, gruppo.transform, typeof(Toggle)).GetComponent<Toggle>();
        interruttore.group = gruppo;
        return interruttore;
    }

    static GameObject PrefabSfondo(string nome)
    {
        return Player.MakeAsset(new GameObject(nome, typeof(Image)) { tag = "BackgroundPrefab" });
    }

    static LanguageFlag Lingua(string id)
    {
        return new LanguageFlag { languageID = id, flagImage = Immagine("Bandiera_" + id) };
    }

    /// <summary>
    /// A 1×1 texture with its pivot at the centre and 100 pixels per unit; only the name tells the
    /// sprites apart.
    /// </summary>
    static Sprite Immagine(string nome)
    {
        Sprite immagine = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f);
        immagine.name = nome;
        return immagine;
    }

    static AudioClip Clip(string nome)
    {
        return new AudioClip { name = nome };
    }

    #endregion
}
