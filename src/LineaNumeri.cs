/*
 * Runs a number-line arithmetic exercise: it draws an addition or subtraction whose operands and
 * result stay within 1 to NumeroMassimo, walks the child through clicking markers on the line,
 * checks the typed result, and records each solved exercise for a printed PDF table. Start loads
 * localised strings, collects the marker components, restores saved settings and numbers the line,
 * then generates the first exercise after half a second. Marker clicks enter through
 * CliccatoPulsante and the confirm button through Conferma. Both dispatch first on
 * ScaffoldingImpostato and then on the shared QualeStep, NumeroAtteso and
 * tobySistemato/ditoSistemato state. Errors append to ReportCorrente and raise
 * NumeroErroriEsercizio; a correct answer copies the record into ListaReport.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LineaNumeri : MonoBehaviour
{
    // Inspector
    [SerializeField] private Texture2D CursoreTexture;
    [SerializeField] private Texture2D CursorePiccoloTexture;
    [SerializeField] private TMP_Text TestoConsegna;
    [SerializeField] private TMP_Text TestoOperazione;
    /// <summary>
    /// The typed answer is read from this field's text by Conferma3, Conferma4 and
    /// ControllaNumeroInserito, and by StringaErrore for error type 4.
    /// </summary>
    [SerializeField] private TMP_InputField TestoRisultato;
    [SerializeField] private StampaReport MioStampaReport;
    [SerializeField] private EsattoErrato MioEsattoErrato;
    [SerializeField] private ClickSound SuonoIns;
    [SerializeField] private ClickSound SuonoSalto;
    [SerializeField] private GameObject PannelloImpostazioni;
    /// <summary>
    /// Turned on during the error feedback coroutines and turned off when each one ends.
    /// </summary>
    [SerializeField] private GameObject PannelloRosso;
    [SerializeField] private GameObject CerchioMeno;
    [SerializeField] private GameObject frecciaMeno;
    [SerializeField] private GameObject CerchioPiu;
    [SerializeField] private GameObject frecciaPiu;
    [SerializeField] private Button PulsanteAvanti;
    [SerializeField] private Button PulsanteConferma;
    [SerializeField] private Button PulsanteElimina;
    [SerializeField] private Button PulsanteRicomincia;
    /// <summary>
    /// Must contain children named StepLinea0 through StepLinea{NumeroMassimo}; RecuperaStepLinea
    /// looks them up by those exact names.
    /// </summary>
    [SerializeField] private GameObject panelLineeVerticali;
    [SerializeField] private Toggle ToggleScaffoldingMassimo;
    [SerializeField] private Toggle ToggleScaffoldingMedio;
    [SerializeField] private Toggle ToggleScaffoldingMinimo;
    [SerializeField] private Toggle ToggleScaffoldingNessuno;
    [SerializeField] private Toggle ToggleOpAddizioni;
    [SerializeField] private Toggle ToggleOpSottrazioni;
    [SerializeField] private Toggle ToggleOpMiste;
    [SerializeField] private Toggle ToggleRileggiOperazione;
    [SerializeField] private Toggle ToggleFraseCasuale;
    [SerializeField] private InputNumerico MioInputNumerico;
    [SerializeField] private Toby MioToby;
    // Private
    [SerializeField] private int NumeroMassimo = 10;
    /// <summary>
    /// Sized 21 here, but RecuperaStepLinea resizes it to NumeroMassimo + 1, so index i holds the
    /// marker for the number i.
    /// </summary>
    private LineaNumeri_Step_Linea[] LineeVerticali = new LineaNumeri_Step_Linea[21];
    private List<ReportEsercizio> ListaReport = new List<ReportEsercizio>();
    private List<string> FrasiCasuali = new List<string>();
    private string[] strNumIt = {"zero", "uno", "due", "tre", "quattro", "cinque", "sei", "sette", "otto", "nove", "dieci", "undici", "dodici", "tredici", "quattordici", "quindici", "sedici", "diciassette", "diciotto", "diciannove", "venti"};
    private string[] strNumEn = {"null", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten", "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen", "twenty"};
    /// <summary>
    /// Replaced by a reference to strNumIt or strNumEn in ImpostaLingua; until then it holds only
    /// nulls.
    /// </summary>
    private string[] strNumInUso = new string[21];
    private string Consegna_Scaf12_1;
    private string Consegna_Scaf1_2a;
    private string Consegna_Scaf1_2b;
    private string Consegna_Scaf12_2ab;
    private string Consegna_Scaf1_3;
    private string Consegna_Scaf1_4;
    private string Consegna_Scaf2_2;
    private string Consegna_Scaf3_1a;
    private string Consegna_Scaf3_1b;
    private string Consegna_Scaf3_1c;
    private string Piu;
    private string Meno;
    private string Uguale;
    /// <summary>
    /// Fragments joined by StringaErrore into the error descriptions stored in the report.
    /// </summary>
    private string ErrClicSu;
    private string ErrPosToby;
    private string ErrClicInvece;
    private string ErrConfNum;
    private string ErrRisultato;
    /// <summary>
    /// Header texts for the five columns of the printed table, in the same order as the cells
    /// written in AvviaStampa.
    /// </summary>
    private string StrScaffolding;
    private string StrDurata;
    private string StrConsegna;
    private string StrNumErr;
    private string StrDescErr;
    private Scaffolding ScaffoldingImpostato;
    private TipoOperazione OperazioniImpostate;
    /// <summary>
    /// Progress within the current exercise. In MASSIMO and MEDIO, 1 means placing Toby on Num1, 2
    /// means jumping to the result, 3 means typing it and 4 means done. In MINIMO and NESSUNO it
    /// only moves past 1 when the answer is correct.
    /// </summary>
    private int QualeStep;
    private int Num1;
    private int Num2;
    private int Risultato;
    private int NumeroErroriEsercizio;
    /// <summary>
    /// Last marker clicked during step 2, or in MINIMO after Toby is fixed. Conferma12 compares it
    /// with Risultato, and Conferma3 puts the finger on it.
    /// </summary>
    private int UltimoNumeroCliccato;
    /// <summary>
    /// Next marker the child must click. It starts at Num1, moves one unit toward Risultato after
    /// each correct click, and stops once the click equals Risultato.
    /// </summary>
    private int NumeroAtteso;
    /// <summary>
    /// Seconds since the exercise was generated, accumulated every frame in Update and formatted
    /// into the report.
    /// </summary>
    private float Durata;
    /// <summary>
    /// Component on this same GameObject, reused for every exercise. Its fields are copied into a
    /// fresh entry of ListaReport when an exercise is solved.
    /// </summary>
    private ReportEsercizio ReportCorrente;
    private bool SeAddizione;
    private bool RileggiOperazione;
    /// <summary>
    /// Used only in MINIMO and NESSUNO. The first confirm with an empty box sets tobySistemato,
    /// which stops clicks from moving Toby. In MINIMO, the second such confirm sets ditoSistemato
    /// after placing the finger.
    /// </summary>
    private bool tobySistemato;
    private bool ditoSistemato;
    /// <summary>
    /// Loop condition of the circle-blink coroutines; any marker click clears it, and the blink
    /// then ends at the close of its current cycle.
    /// </summary>
    private bool LampeggiaCerchio;
    /// <summary>
    /// Handle to the running circle blink, kept so Step2_2 can stop it before starting another.
    /// </summary>
    private Coroutine CerchioLampeggiante;
    //Localization
    private LocalisationManager MioLocalisationManager;
    private string LinguaInUso;

    // Enum
    private enum Scaffolding
    {
        /// <summary>
        /// Persisted through the literal names written in SalvaImpostazioni and matched in
        /// RecuperaImpostazioni, so those strings must change together with these members.
        /// </summary>
        MASSIMO, MEDIO, MINIMO, NESSUNO
    }

    private enum TipoOperazione
    {
        ADDIZIONI, SOTTRAZIONI, MISTE
    }

    // Const
    private const string SPAZIO = " ";
    /// <summary>
    /// Separates successive error entries in the report and joins the parts of the instruction
    /// texts.
    /// </summary>
    private const string SPAZIO_LINEETTA = "  -  ";

    // Metodi
    void Awake()
    {
        // ReportCorrente must sit on the same GameObject; without it every report write later
        // throws.
        MioLocalisationManager = LocalisationManager.instance;
        ReportCorrente = gameObject.GetComponent<ReportEsercizio>();
    }

    /// <summary>
    /// RecuperaStepLinea must fill LineeVerticali before ImpostaLinea numbers the markers, and
    /// RecuperaImpostazioni must run before the delayed GeneraEsercizio reads the scaffolding and
    /// operation type. ImpostaLingua sets the number words, which are needed only when an answer is
    /// correct.
    /// </summary>
    void Start()
    {
        // Crea Voce per Sintesi Vocale
        SintesiVocale.CreaVoce();
        SintesiVocale.ImpostaVelocita(-1);

        CaricaConsegne();
        RecuperaStepLinea();
        MioToby.CaricaArray();
        MioEsattoErrato.Resetta();
        RecuperaImpostazioni();

        ImpostaLinea();
        StartCoroutine(AttesaIniziale());
        CaricaFrasiCasuali();
        CaricaAltreStringhe();

        ImpostaLingua();
    }

    private void RecuperaStepLinea()
    {
        // Resizing to NumeroMassimo + 1 gives one slot for each number from 0 to NumeroMassimo;
        // with 10, indices run from 0 to 10.
        Array.Resize(ref LineeVerticali, NumeroMassimo + 1);

        for (int i = 0; i <= NumeroMassimo; i++)
        {
            String NomeLinea = "StepLinea" + i.ToString().Trim();
            // Find returns null when a child is missing, and the .gameObject access then throws,
            // so the panel must contain every name in the range.
            GameObject Linea = panelLineeVerticali.transform.Find(NomeLinea).gameObject;
            LineeVerticali[i] = Linea.GetComponent<LineaNumeri_Step_Linea>();
        }
    }

    private void ImpostaLingua()
    {
        LinguaInUso = MioLocalisationManager.GetLinguaCorrente();
        // Any language code other than "it" falls back to the English number words.
        if (LinguaInUso == "it")
        {
            strNumInUso = strNumIt;
        }
        else
        {
            strNumInUso = strNumEn;
        }
    }

    void Update()
    {
        Durata += Time.deltaTime;
    }

    /// <summary>
    /// With Manina true it shows the custom hand cursor, using the larger texture on screens wider
    /// than 1800 pixels; false restores the system cursor.
    /// </summary>
    private void ImpostaCursore(bool Manina)
    {
        Vector2 HotSpotCursore = new Vector2(0.09f, 0.95f);

        if (Manina)
        {
            if (Screen.width > 1800)
            {
                Cursor.SetCursor(CursoreTexture, HotSpotCursore, CursorMode.ForceSoftware);
            }
            else
            {
                Cursor.SetCursor(CursorePiccoloTexture, HotSpotCursore, CursorMode.ForceSoftware);
            }
        }
        else
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }

    /// <summary>
    /// ConfermaNumeroInserito picks a phrase with Random.Range over Count, so entries can be added
    /// here without changing that code.
    /// </summary>
    private void CaricaFrasiCasuali()
    {
        FrasiCasuali.Add(StringaTradotta("feedback_frasi_caso1"));
        FrasiCasuali.Add(StringaTradotta("feedback_frasi_caso2"));
        FrasiCasuali.Add(StringaTradotta("feedback_frasi_caso3"));
        FrasiCasuali.Add(StringaTradotta("feedback_frasi_caso4"));
        FrasiCasuali.Add(StringaTradotta("feedback_frasi_caso5"));
        FrasiCasuali.Add(StringaTradotta("feedback_frasi_caso6"));
        FrasiCasuali.Add(StringaTradotta("feedback_frasi_caso7"));
        FrasiCasuali.Add(StringaTradotta("feedback_frasi_caso8"));
        FrasiCasuali.Add(StringaTradotta("feedback_frasi_caso9"));
        FrasiCasuali.Add(StringaTradotta("feedback_frasi_caso10"));
        FrasiCasuali.Add(StringaTradotta("feedback_frasi_caso11"));
    }

    private void CaricaConsegne()
    {
        Consegna_Scaf12_1 = StringaTradotta("lineanumeri_step_1_1");
        Consegna_Scaf1_2a = StringaTradotta("lineanumeri_step_1_2a");
        Consegna_Scaf1_2b = StringaTradotta("lineanumeri_step_1_2b");
        Consegna_Scaf12_2ab = StringaTradotta("lineanumeri_step_1_2ab");
        Consegna_Scaf1_3 = StringaTradotta("lineanumeri_step_1_3");
        Consegna_Scaf1_4 = StringaTradotta("lineanumeri_step_1_4");
        Consegna_Scaf2_2 = StringaTradotta("lineanumeri_step_2_2");
        Consegna_Scaf3_1a = StringaTradotta("lineanumeri_string_se1");
        Consegna_Scaf3_1b = StringaTradotta("lineanumeri_string_se2");
        Consegna_Scaf3_1c = StringaTradotta("lineanumeri_string_se3");
    }

    private void CaricaAltreStringhe()
    {
        Piu = StringaTradotta("lineanumeri_string_piu");
        Meno = StringaTradotta("lineanumeri_string_meno");
        Uguale = StringaTradotta("lineanumeri_string_uguale");
        ErrClicSu = StringaTradotta("lineanumeri_string_clicsu");
        ErrPosToby = StringaTradotta("lineanumeri_string_posizionaretoby");
        ErrClicInvece = StringaTradotta("lineanumeri_string_inveceche");
        ErrConfNum = StringaTradotta("lineanumeri_string_clicconferma");
        ErrRisultato = StringaTradotta("lineanumeri_string_errisultato");
        StrScaffolding = StringaTradotta("lineanumeri_textoption_scaffolding");
        StrDurata = StringaTradotta("lineanumeri_string_durata");
        StrConsegna = StringaTradotta("lineanumeri_string_consegna");
        StrNumErr = StringaTradotta("lineanumeri_string_numeroerrori");
        StrDescErr = StringaTradotta("lineanumeri_string_descerrori");
    }

    /// <summary>
    /// Marker 0 shows the zero circle instead of a number; markers 1 to Length - 1 receive their
    /// own index as their label.
    /// </summary>
    private void ImpostaLinea()
    {
        //Linea verticale impostata in Inspector per la prendere data la realizzazione dell'esercizio

        // Posiziona i numeri
        LineeVerticali[0].MostraCerchioZero();
        for (int i = 1; i < LineeVerticali.Length; i++)
        {
            LineeVerticali[i].ImpostaNumero(i);
        }
    }

    /// <summary>
    /// Also started when the settings panel closes, so each close discards the current exercise and
    /// generates a new one after the delay.
    /// </summary>
    private IEnumerator AttesaIniziale()
    {
        // Attesa da parte del fragment shader per recepire mouse
        yield return new WaitForSeconds(0.5f);
        GeneraEsercizio();
    }

    /// <summary>
    /// QualeStep must be 1 before CompletaConsegna picks the instruction text. The step-1
    /// instruction does not depend on SeAddizione, so drawing the operation afterwards is fine. In
    /// MINIMO and NESSUNO the answer box and the confirm, restart and delete buttons are enabled at
    /// once. In MASSIMO and MEDIO the confirm button is enabled only after step 1, and the keyboard
    /// only after step 2.
    /// </summary>
    public void GeneraEsercizio()
    {
        if ((ScaffoldingImpostato == Scaffolding.MASSIMO) || (ScaffoldingImpostato == Scaffolding.MEDIO))
        {
            ImpostaCursore(true);
        }
        else
        {
            ImpostaCursore(false);
        }
        QualeStep = 1;
        NumeroErroriEsercizio = 0;
        ReimpostaElementi();
        CompletaConsegna();
        GeneraOperazione();
        Durata = 0;



        if ((ScaffoldingImpostato == Scaffolding.MINIMO) || (ScaffoldingImpostato == Scaffolding.NESSUNO))
        {
            tobySistemato = false;
            ditoSistemato = false;
            MioInputNumerico.SvuotaCasellaTesto();
            MioInputNumerico.CasellaTestoAttiva(true);
            MioInputNumerico.RendiVisibileTastiera(true);
            PulsanteConferma.interactable = true;
            PulsanteRicomincia.interactable = true;
            PulsanteElimina.interactable = true;
        }
    }

    /// <summary>
    /// Returns the board to its starting state: buttons locked, yellow marks hidden, input box
    /// emptied and disabled, Toby happy at 0 without the finger, and the error description cleared.
    /// The operation text is stored later by GeneraOperazione.
    /// </summary>
    private void ReimpostaElementi()
    {
        PulsanteAvanti.interactable = false;
        PulsanteConferma.interactable = false;
        PulsanteRicomincia.interactable = false;
        PulsanteElimina.interactable = false;

        for (int i = 0; i <= NumeroMassimo; i++)
        {
            LineeVerticali[i].MostraOggettiGialli(false);
        }

        MioInputNumerico.CasellaTestoAttiva(false);
        MioInputNumerico.SvuotaCasellaTesto();
        MioInputNumerico.RendiVisibileTastiera(false);

        MioToby.RendiTobyFelice();
        MioToby.PosizionaToby(0);
        MioToby.NascondiDito();

        ReportCorrente.DescrErrori = "";
    }

    /// <summary>
    /// Called with the number of the clicked marker. Clearing LampeggiaCerchio first ends any
    /// circle hint left over from a previous wrong jump.
    /// </summary>
    public void CliccatoPulsante(int QualePulsante)
    {
        LampeggiaCerchio = false;
        switch (ScaffoldingImpostato)
        {
            case Scaffolding.MASSIMO:
                CliccatoPulsante1(QualePulsante);
                break;
            case Scaffolding.MEDIO:
                CliccatoPulsante2(QualePulsante);
                break;
            case Scaffolding.MINIMO:
                CliccatoPulsante3(QualePulsante);
                break;
            case Scaffolding.NESSUNO:
                CliccatoPulsante4(QualePulsante);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// MASSIMO: step 1 places Toby, and step 2 counts jumps while leaving yellow marks. Clicks in
    /// other steps are ignored.
    /// </summary>
    private void CliccatoPulsante1(int QualePulsante)
    {
        switch (QualeStep)
        {
            case 1:
                Step1_12(QualePulsante);
                break;
            case 2:
                Step2_1(QualePulsante);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// MEDIO: step 1 works as in MASSIMO, but step 2 leaves no yellow marks and gives direction
    /// hints instead.
    /// </summary>
    private void CliccatoPulsante2(int QualePulsante)
    {
        switch (QualeStep)
        {
            case 1:
                Step1_12(QualePulsante);
                break;
            case 2:
                Step2_2(QualePulsante);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// MINIMO checks nothing on click. Before Toby is fixed each click moves him, then clicks only
    /// record the marker for the finger until it is placed; only the typed result is judged.
    /// </summary>
    private void CliccatoPulsante3(int QualePulsante)
    {
        if (!tobySistemato)
        {
            SuonoIns.PlayClickSound();
            MioToby.PosizionaToby(QualePulsante);
        }
        else
        {
            if (!ditoSistemato)
            {
                UltimoNumeroCliccato = QualePulsante;
                SuonoIns.PlayClickSound();
            }
        }
    }

    /// <summary>
    /// NESSUNO only lets the child move Toby until the first empty confirm fixes him; there is no
    /// finger phase.
    /// </summary>
    private void CliccatoPulsante4(int QualePulsante)
    {
        if (!tobySistemato)
        {
            SuonoIns.PlayClickSound();
            MioToby.PosizionaToby(QualePulsante);
        }
    }

    /// <summary>
    /// Toby always moves to the clicked marker first, so a wrong choice is visible before the
    /// feedback. On a correct click NumeroAtteso advances from Num1 to the first jump target; for 3
    /// + 4 it goes from 3 to 4, then step 2 begins and Conferma is enabled.
    /// </summary>
    private void Step1_12(int QualePulsante)
    {
        MioToby.PosizionaToby(QualePulsante);
        if (QualePulsante == Num1)
        {
            SuonoIns.PlayClickSound();
            RecuperaNumeroAtteso(false);
            QualeStep++;
            CompletaConsegna();
            PulsanteConferma.interactable = true;
        }
        else
        {
            MioEsattoErrato.Errato();
            // StringaErrore runs before the counter is incremented, so the first error of an
            // exercise gets no leading separator.
            ReportCorrente.DescrErrori += StringaErrore(1, QualePulsante);
            NumeroErroriEsercizio++;
            // In MASSIMO, from the second error onward, the correct marker blinks green and Toby
            // returns to 0 afterwards. Otherwise the red panel shows for 2 seconds before Toby
            // returns.
            if ((NumeroErroriEsercizio > 1) && (ScaffoldingImpostato == Scaffolding.MASSIMO))
            {
                StartCoroutine(LampeggiaPosizioneEsatta(Num1, true, false));
            }
            else
            {
                StartCoroutine(Ritorna0());
            }

        }
    }

    /// <summary>
    /// Counts jumps one marker at a time. For 3 + 4 the expected clicks are 4, 5, 6 and 7, and at 7
    /// NumeroAtteso stops advancing so Conferma can close the step. On a wrong click the old
    /// NumeroAtteso is captured as the coroutine argument before RecuperaNumeroAtteso(true) resets
    /// it. The expected marker therefore blinks, the yellow marks are cleared, and counting
    /// restarts from Num1 + 1.
    /// </summary>
    private void Step2_1(int QualePulsante)
    {
        UltimoNumeroCliccato = QualePulsante;
        if (QualePulsante == NumeroAtteso)
        {
            SuonoSalto.PlayClickSound();
            LineeVerticali[QualePulsante].MostraOggettiGialli(true);
            if (QualePulsante != Risultato)
            {
                RecuperaNumeroAtteso(false);
            }
        }
        else
        {
            MioEsattoErrato.Errato();
            ReportCorrente.DescrErrori += StringaErrore(2, QualePulsante);
            NumeroErroriEsercizio++;

            StartCoroutine(LampeggiaPosizioneEsatta(NumeroAtteso, false, true));
            RecuperaNumeroAtteso(true);
        }
    }

    /// <summary>
    /// As in Step2_1 but without yellow marks. A click on the wrong side of Num1 also starts a
    /// direction hint: the plus circle when adding, the minus circle when subtracting. For 5 - 2,
    /// clicking 6 gives 6 &gt; 5, so the minus circle blinks until the next marker click.
    /// </summary>
    private void Step2_2(int QualePulsante)
    {
        UltimoNumeroCliccato = QualePulsante;
        if (QualePulsante == NumeroAtteso)
        {
            SuonoSalto.PlayClickSound();
            if (QualePulsante != Risultato)
            {
                RecuperaNumeroAtteso(false);
            }
        }
        else
        {
            MioEsattoErrato.Errato();
            ReportCorrente.DescrErrori += StringaErrore(2, QualePulsante);
            NumeroErroriEsercizio++;
            StartCoroutine(MostraPannelloRosso());
            if (SeAddizione && (QualePulsante < Num1))
            {
                LampeggiaCerchio = true;
                // Stopping the previous coroutine keeps at most one blink referenced by
                // CerchioLampeggiante.
                if (CerchioLampeggiante != null) StopCoroutine(CerchioLampeggiante);
                CerchioLampeggiante = StartCoroutine(LampeggiaCerchioPiu());
            }
            if (!SeAddizione && (QualePulsante > Num1))
            {
                LampeggiaCerchio = true;
                if (CerchioLampeggiante != null) StopCoroutine(CerchioLampeggiante);
                CerchioLampeggiante = StartCoroutine(LampeggiaCerchioMeno());
            }
            RecuperaNumeroAtteso(true);
        }
    }

    /// <summary>
    /// Builds one report entry. Code 1 is a wrong Toby position, code 2 a wrong jump (it reads the
    /// current NumeroAtteso, so it must run before that is reset), code 3 a wrong confirm (it reads
    /// the UltimoNumeroCliccato field, not the argument) and code 4 a wrong typed result. For
    /// example, code 2 with click 6 and expected 4 yields ErrClicSu + " 6 " + ErrClicInvece + "
    /// 4.". Other codes yield only the separator or an empty string.
    /// </summary>
    private String StringaErrore(int NumErrore, int QualePulsante)
    {
        String Errore = "";
        if (NumeroErroriEsercizio > 0)
        {
            Errore += SPAZIO_LINEETTA;
        }
        switch (NumErrore)
        {
            case 1:
                Errore = Errore + ErrClicSu + SPAZIO + QualePulsante.ToString().Trim() + SPAZIO + ErrPosToby + ".";
                break;
            case 2:
                Errore = Errore + ErrClicSu + SPAZIO + QualePulsante.ToString().Trim() + SPAZIO + ErrClicInvece + SPAZIO + NumeroAtteso.ToString().Trim() + ".";
                break;
            case 3:
                Errore = Errore + ErrConfNum + SPAZIO + UltimoNumeroCliccato.ToString().Trim() + ".";
                break;
            case 4:
                Errore = Errore + ErrRisultato + SPAZIO + TestoRisultato.text.Trim() + ".";
                break;

            default:
                break;
        }
        return Errore;
    }

    /// <summary>
    /// Moves one unit in the direction of the operation, after optionally restarting from Num1. For
    /// 5 - 2 with Ricomincia true: 5, then 4.
    /// </summary>
    private void RecuperaNumeroAtteso(bool Ricomincia)
    {
        if (Ricomincia)
        {
            NumeroAtteso = Num1;
        }

        if (SeAddizione)
        {
            NumeroAtteso++;
        }
        else
        {
            NumeroAtteso--;
        }
    }

    public void Conferma()
    {
        switch (ScaffoldingImpostato)
        {
            case Scaffolding.MASSIMO:
                Conferma12();
                break;
            case Scaffolding.MEDIO:
                Conferma12();
                break;
            case Scaffolding.MINIMO:
                Conferma3();
                break;
            case Scaffolding.NESSUNO:
                Conferma4();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// At step 2 the confirm succeeds only if the last click was Risultato. Because step 2 clicks
    /// advance strictly one unit at a time, reaching Risultato means the whole count was done.
    /// Success opens the answer box, blinks it in MASSIMO only, points the finger at the result and
    /// restores the normal cursor. Failure logs error 3 and restarts the count exactly as a wrong
    /// jump does.
    /// </summary>
    private void Conferma12()
    {
        switch (QualeStep)
        {
            case 2:
                if (UltimoNumeroCliccato == Risultato)
                {
                    QualeStep++;
                    CompletaConsegna();
                    MioInputNumerico.RendiVisibileTastiera(true);
                    MioInputNumerico.CasellaTestoAttiva(true);
                    if(ScaffoldingImpostato == Scaffolding.MASSIMO)
                    {
                        MioInputNumerico.LampeggiaCasella();
                    }
                    PulsanteElimina.interactable = true;
                    MioToby.PosizionaDito(Risultato);
                    ImpostaCursore(false);
                }
                else
                {
                    MioEsattoErrato.Errato();
                    ReportCorrente.DescrErrori += StringaErrore(3, UltimoNumeroCliccato);
                    NumeroErroriEsercizio++;

                    StartCoroutine(LampeggiaPosizioneEsatta(NumeroAtteso, false, true));
                    RecuperaNumeroAtteso(true);
                }
                break;
            case 3:
                ControllaNumeroInserito();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Any typed text is judged. An empty box instead advances the placement phases: the first
    /// empty confirm fixes Toby, and the second puts the finger on the last clicked marker. Later
    /// empty confirms do nothing.
    /// </summary>
    private void Conferma3()
    {
        if (TestoRisultato.text.Trim() != "")
        {
            ControllaNumeroInserito();
        }
        else
        {
            if (!tobySistemato)
            {
                tobySistemato = true;
            }
            else
            {
                if (!ditoSistemato)
                {
                    MioToby.PosizionaDito(UltimoNumeroCliccato);
                    ditoSistemato = true;
                }
            }
        }
    }

    private void Conferma4()
    {
        if (TestoRisultato.text.Trim() != "")
        {
            ControllaNumeroInserito();
        }
        else
        {
            if (!tobySistemato)
            {
                tobySistemato = true;
            }
        }
    }

    /// <summary>
    /// int.Parse throws on text that is not an integer, so the box must hold only digits. On
    /// success the buttons are locked and Avanti unlocks after 0.5 seconds. QualeStep advances, the
    /// record is saved, and speech reads either the operation sentence or a random phrase. On
    /// failure the box turns red and stays editable for another try.
    /// </summary>
    private void ControllaNumeroInserito()
    {
        String NumeroInserito = TestoRisultato.text.Trim();
        if (NumeroInserito.Length > 0)
        {
            if (int.Parse(NumeroInserito) == Risultato)
            {
                MioEsattoErrato.Esatto(true, true);
                PulsanteConferma.interactable = false;
                PulsanteElimina.interactable = false;
                StartCoroutine(AttivaAvanti());
                MioInputNumerico.CasellaTestoColoraEsatto();
                QualeStep++;
                CompletaConsegna();
                AggiungiRecordReport();
                if (RileggiOperazione)
                {
                    SintesiVocale.Parla(StringaFraseOperazione());
                }
                else
                {
                    // The integer Range excludes its upper bound, so the index runs from 0 to
                    // Count - 1.
                    int NumeroCasuale = UnityEngine.Random.Range(0, FrasiCasuali.Count);
                    SintesiVocale.Parla(FrasiCasuali[NumeroCasuale]);
                }
            }
            else
            {
                MioEsattoErrato.Errato();
                ReportCorrente.DescrErrori += StringaErrore(4, 0);
                NumeroErroriEsercizio++;
                MioInputNumerico.CasellaTestoColoraErrato();
            }
        }
    }

    /// <summary>
    /// Zero errors are shown as "-" instead of "0". The fields are copied into a new entry so that
    /// resetting ReportCorrente for the next exercise leaves the saved rows untouched.
    /// </summary>
    private void AggiungiRecordReport()
    {
        ReportCorrente.Durata = Formati.DurataFormattataMS(Durata);
        if (NumeroErroriEsercizio == 0)
        {
            ReportCorrente.NumeroErrori = "-";
        }
        else
        {
            ReportCorrente.NumeroErrori = NumeroErroriEsercizio.ToString().Trim();
        }

        switch (ScaffoldingImpostato)
        {
            case Scaffolding.MASSIMO:    
                ReportCorrente.Parametro1 = StringaTradotta("lineanumeri_option_massimo");
                break;
            case Scaffolding.MEDIO:    
                ReportCorrente.Parametro1 = StringaTradotta("lineanumeri_option_medio");
                break;
            case Scaffolding.MINIMO:
                ReportCorrente.Parametro1 = StringaTradotta("lineanumeri_option_minimo");
                break;
            case Scaffolding.NESSUNO:
                ReportCorrente.Parametro1 = StringaTradotta("lineanumeri_option_nessuno");
                break;
            default:
                break;
        }

        ListaReport.Add(new ReportEsercizio());
        ListaReport[ListaReport.Count - 1].Parametro1 = ReportCorrente.Parametro1;
        ListaReport[ListaReport.Count - 1].Consegna = ReportCorrente.Consegna;
        ListaReport[ListaReport.Count - 1].Durata = ReportCorrente.Durata;
        ListaReport[ListaReport.Count - 1].NumeroErrori = ReportCorrente.NumeroErrori;
        ListaReport[ListaReport.Count - 1].DescrErrori = ReportCorrente.DescrErrori;
    }

    /// <summary>
    /// Builds a spoken sentence from the words for each value. For 3 + 4 in Italian it gives "tre "
    /// + Piu + " quattro " + Uguale + " sette".
    /// </summary>
    private string StringaFraseOperazione()
    {
        String Frase = strNumInUso[Num1] + SPAZIO;
        if (SeAddizione)
        {
            Frase += Piu;
        }
        else
        {
            Frase += Meno;
        }
        Frase += SPAZIO;
        Frase = Frase + strNumInUso[Num2] + SPAZIO;
        Frase = Frase + Uguale + SPAZIO;

        Frase += strNumInUso[Risultato];

        return Frase;
    }

    /// <summary>
    /// Keeps the red panel up for 2 seconds so the child sees Toby on the wrong marker before he
    /// jumps back to 0.
    /// </summary>
    private IEnumerator Ritorna0()
    {
        PannelloRosso.SetActive(true);
        yield return new WaitForSeconds(2f);
        MioToby.PosizionaToby(0);
        PannelloRosso.SetActive(false);
    }

    private IEnumerator MostraPannelloRosso()
    {
        PannelloRosso.SetActive(true);
        yield return new WaitForSeconds(2f);
        PannelloRosso.SetActive(false);
    }

    /// <summary>
    /// Five on/off cycles of 0.4 + 0.4 seconds make the green blink last 4 seconds, with the red
    /// panel shown throughout. PortaTobyA0 and TogliSegniGialli act only after the blinking ends.
    /// </summary>
    private IEnumerator LampeggiaPosizioneEsatta(int NumeroLinea, bool PortaTobyA0, bool TogliSegniGialli)
    {
        PannelloRosso.SetActive(true);
        for (int i = 0; i < 5; i++)
        {
            LineeVerticali[NumeroLinea].MostraOggettiVerdi(true);
            yield return new WaitForSeconds(0.4f);
            LineeVerticali[NumeroLinea].MostraOggettiVerdi(false);
            yield return new WaitForSeconds(0.4f);
        }
        if (PortaTobyA0)
        {
            MioToby.PosizionaToby(0);
        }

        if (TogliSegniGialli)
        {
            for (int i = 0; i <= NumeroMassimo; i++)
            {
                LineeVerticali[i].MostraOggettiGialli(false);
            }

        }
        PannelloRosso.SetActive(false);
    }

    private IEnumerator LampeggiaCerchioMeno()
    {
        // The negative x keeps this arrow mirrored while it is enlarged to 1.3, and after the loop
        // it returns to the mirrored normal size.
        frecciaMeno.transform.localScale = new Vector3(-1.3f, 1.3f, 1.3f);
        // LampeggiaCerchio is checked only after each full 0.8-second cycle, so the circle ends
        // hidden.
        while (LampeggiaCerchio)
        {
            CerchioMeno.SetActive(true);
            yield return new WaitForSeconds(0.4f);
            CerchioMeno.SetActive(false);
            yield return new WaitForSeconds(0.4f);
        }
        frecciaMeno.transform.localScale = new Vector3(-1f, 1f, 1f);
    }

    private IEnumerator LampeggiaCerchioPiu()
    {
        frecciaPiu.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        while (LampeggiaCerchio)
        {
            CerchioPiu.SetActive(true);
            yield return new WaitForSeconds(0.4f);
            CerchioPiu.SetActive(false);
            yield return new WaitForSeconds(0.4f);
        }
        frecciaPiu.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// The half-second delay keeps Avanti locked while the correct-answer feedback starts.
    /// </summary>
    private IEnumerator AttivaAvanti()
    {
        yield return new WaitForSeconds(0.5f);
        PulsanteAvanti.interactable = true;
    }

    /// <summary>
    /// In MISTE, Range(0, 2) returns 0 or 1, so each kind is drawn about half the time.
    /// NumeroAtteso starts at Num1 so that the correct step-1 click can move it to the first jump.
    /// </summary>
    private void GeneraOperazione()
    {
        switch (OperazioniImpostate)
        {
            case TipoOperazione.ADDIZIONI:
                GeneraAddizione();
                break;
            case TipoOperazione.SOTTRAZIONI:
                GeneraSottrazione();
                break;
            case TipoOperazione.MISTE:
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    GeneraAddizione();
                }
                else
                {
                    GeneraSottrazione();
                }
                break;

            default:
                break;
        }
        ReportCorrente.Consegna = TestoOperazione.text;
        NumeroAtteso = Num1;
    }

    /// <summary>
    /// Both operands come from 1 to NumeroMassimo - 1, because the integer Range excludes its upper
    /// bound. Draws repeat until the sum fits: with 10, 7 + 6 = 13 is rejected and 3 + 4 = 7 is
    /// kept. The initial -1 forces the first draw. NumeroMassimo must be at least 2, or no sum can
    /// fit and the loop never ends.
    /// </summary>
    private void GeneraAddizione()
    {
        Risultato = -1;
        while (Risultato == -1 || Risultato > NumeroMassimo)
        {
            Num1 = UnityEngine.Random.Range(1, NumeroMassimo);
            Num2 = UnityEngine.Random.Range(1, NumeroMassimo);
            Risultato = Num1 + Num2;
        }
        TestoOperazione.text = Num1.ToString().Trim() + " + " + Num2.ToString().Trim() + " =";
        SeAddizione = true;
    }

    /// <summary>
    /// Num1 is drawn from 2 to NumeroMassimo and Num2 from 1 to Num1 - 1, so the result always lies
    /// between 1 and Num1 - 1. For Num1 = 5, Num2 is 1 to 4 and the result 4 to 1.
    /// </summary>
    private void GeneraSottrazione()
    {
        Num1 = UnityEngine.Random.Range(2, NumeroMassimo + 1);
        Num2 = UnityEngine.Random.Range(1, Num1);
        Risultato = Num1 - Num2;
        TestoOperazione.text = Num1.ToString().Trim() + " - " + Num2.ToString().Trim() + " =";
        SeAddizione = false;
    }

    /// <summary>
    /// MINIMO and NESSUNO share one fixed instruction whatever the step.
    /// </summary>
    private void CompletaConsegna()
    {
        switch (ScaffoldingImpostato)
        {
            case Scaffolding.MASSIMO:
                CompletaConsegna1();
                break;
            case Scaffolding.MEDIO:
                CompletaConsegna2();
                break;
            case Scaffolding.MINIMO:
            case Scaffolding.NESSUNO:
                CompletaConsegna34();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// At step 2 the first part depends on the direction, adding or subtracting, followed by the
    /// shared suffix.
    /// </summary>
    private void CompletaConsegna1()
    {
        switch (QualeStep)
        {
            case 1:
                TestoConsegna.text = Consegna_Scaf12_1;
                break;
            case 2:
                if (SeAddizione)
                {
                    TestoConsegna.text = Consegna_Scaf1_2a;
                }
                else
                {
                    TestoConsegna.text = Consegna_Scaf1_2b;
                }
                TestoConsegna.text += SPAZIO_LINEETTA;
                TestoConsegna.text += Consegna_Scaf12_2ab;
                break;
            case 3:
                TestoConsegna.text = Consegna_Scaf1_3;
                break;
            case 4:
                TestoConsegna.text = Consegna_Scaf1_4;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// MEDIO changes the text only for steps 1 and 2; steps 3 and 4 keep the step-2 instruction.
    /// </summary>
    private void CompletaConsegna2()
    {
        switch (QualeStep)
        {
            case 1:
                TestoConsegna.text = Consegna_Scaf12_1;
                break;
            case 2:
                TestoConsegna.text = Consegna_Scaf2_2;
                TestoConsegna.text += SPAZIO_LINEETTA;
                TestoConsegna.text += Consegna_Scaf12_2ab;
                break;
            default:
                break;
        }
    }

    private void CompletaConsegna34()
    {
        TestoConsegna.text = Consegna_Scaf3_1a;
        TestoConsegna.text += SPAZIO;
        TestoConsegna.text += Consegna_Scaf3_1b;
        TestoConsegna.text += SPAZIO_LINEETTA;
        TestoConsegna.text += Consegna_Scaf3_1c;
    }

    public void Parla()
    {
        SintesiVocale.Parla(TestoConsegna.text);
    }

    public void Cancella()
    {
        MioInputNumerico.SvuotaCasellaTesto();
    }

    /// <summary>
    /// Resets only the placement phases used by MINIMO and NESSUNO. QualeStep, the error count and
    /// Durata are kept.
    /// </summary>
    public void Ricomincia()
    {
        tobySistemato = false;
        ditoSistemato = false;
        MioToby.PosizionaToby(0);
        MioToby.NascondiDito();
        MioInputNumerico.SvuotaCasellaTesto();
    }

    private String StringaTradotta(String key)
    {
        return LocalisationManager.instance.GetLocalisedValue(key);
    }

    /// <summary>
    /// The literal names written here must match the cases in RecuperaImpostazioni. The read-back
    /// flag is stored as 1 or 0.
    /// </summary>
    private void SalvaImpostazioni()
    {
        switch (ScaffoldingImpostato)
        {
            case Scaffolding.MASSIMO:
                PlayerPrefs.SetString("Scaffolding", "MASSIMO");
                break;
            case Scaffolding.MEDIO:
                PlayerPrefs.SetString("Scaffolding", "MEDIO");
                break;
            case Scaffolding.MINIMO:
                PlayerPrefs.SetString("Scaffolding", "MINIMO");
                break;
            case Scaffolding.NESSUNO:
                PlayerPrefs.SetString("Scaffolding", "NESSUNO");
                break;
            default:
                break;
        }

        switch (OperazioniImpostate)
        {
            case TipoOperazione.ADDIZIONI:
                PlayerPrefs.SetString("TipoOperazione", "ADDIZIONI");
                break;
            case TipoOperazione.SOTTRAZIONI:
                PlayerPrefs.SetString("TipoOperazione", "SOTTRAZIONI");
                break;
            case TipoOperazione.MISTE:
                PlayerPrefs.SetString("TipoOperazione", "MISTE");
                break;
            default:
                break;
        }

        if (RileggiOperazione)
        {
            PlayerPrefs.SetInt("RileggiOperazione", 1);
        }
        else
        {
            PlayerPrefs.SetInt("RileggiOperazione", 0);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// With nothing saved, scaffolding defaults to MASSIMO and operations to MISTE, while an
    /// unrecognised operation name falls back to ADDIZIONI. GetInt returns 0 when the key is
    /// missing, which turns reading the operation aloud off.
    /// </summary>
    private void RecuperaImpostazioni()
    {
        String ValoreLetto;
        ValoreLetto = PlayerPrefs.GetString("Scaffolding", "MASSIMO");
        switch (ValoreLetto)
        {
            case "MASSIMO":
                ScaffoldingImpostato = Scaffolding.MASSIMO;
                break;
            case "MEDIO":
                ScaffoldingImpostato = Scaffolding.MEDIO;
                break;
            case "MINIMO":
                ScaffoldingImpostato = Scaffolding.MINIMO;
                break;
            case "NESSUNO":
                ScaffoldingImpostato = Scaffolding.NESSUNO;
                break;
            default:
                ScaffoldingImpostato = Scaffolding.MASSIMO;
                break;
        }

        ValoreLetto = PlayerPrefs.GetString("TipoOperazione", "MISTE");
        switch (ValoreLetto)
        {
            case "ADDIZIONI":
                OperazioniImpostate = TipoOperazione.ADDIZIONI;
                break;
            case "SOTTRAZIONI":
                OperazioniImpostate = TipoOperazione.SOTTRAZIONI;
                break;
            case "MISTE":
                OperazioniImpostate = TipoOperazione.MISTE;
                break;
            default:
                OperazioniImpostate = TipoOperazione.ADDIZIONI;
                break;
        }

        Int32 ValoreLettoNumber = PlayerPrefs.GetInt("RileggiOperazione");
        RileggiOperazione = (ValoreLettoNumber == 1);
    }

    /// <summary>
    /// Syncing the toggles first makes the panel open showing the settings currently in force.
    /// </summary>
    public void ApriPannelloImpostazioni()
    {
        ImpostaToggle();
        PannelloImpostazioni.SetActive(true);
    }

    /// <summary>
    /// Settings apply at once, and the current exercise is replaced after the delay without adding
    /// a report row. They are then written to PlayerPrefs.
    /// </summary>
    public void ChiudiPannelloImpostazioni()
    {
        PannelloImpostazioni.SetActive(false);
        ApplicaImpostazioni();
        StartCoroutine(AttesaIniziale());
        SalvaImpostazioni();
    }

    /// <summary>
    /// Checks run in order, so if several toggles in a group were on, the last one checked wins. If
    /// none is on, the previous value stays.
    /// </summary>
    private void ApplicaImpostazioni()
    {
        if (ToggleScaffoldingMassimo.isOn)
        {
            ScaffoldingImpostato = Scaffolding.MASSIMO;
        }
        if (ToggleScaffoldingMedio.isOn)
        {
            ScaffoldingImpostato = Scaffolding.MEDIO;
        }
        if (ToggleScaffoldingMinimo.isOn)
        {
            ScaffoldingImpostato = Scaffolding.MINIMO;
        }
        if (ToggleScaffoldingNessuno.isOn)
        {
            ScaffoldingImpostato = Scaffolding.NESSUNO;
        }
        if (ToggleOpAddizioni.isOn)
        {
            OperazioniImpostate = TipoOperazione.ADDIZIONI;
        }
        if (ToggleOpSottrazioni.isOn)
        {
            OperazioniImpostate = TipoOperazione.SOTTRAZIONI;
        }
        if (ToggleOpMiste.isOn)
        {
            OperazioniImpostate = TipoOperazione.MISTE;
        }

        RileggiOperazione = ToggleRileggiOperazione.isOn;
    }

    private void ImpostaToggle()
    {
        switch (ScaffoldingImpostato)
        {
            case Scaffolding.MASSIMO:
                ToggleScaffoldingMassimo.isOn = true;
                break;
            case Scaffolding.MEDIO:
                ToggleScaffoldingMedio.isOn = true;
                break;
            case Scaffolding.MINIMO:
                ToggleScaffoldingMinimo.isOn = true;
                break;
            case Scaffolding.NESSUNO:
                ToggleScaffoldingNessuno.isOn = true;
                break;
            default:
                break;
        }

        switch (OperazioniImpostate)
        {
            case TipoOperazione.ADDIZIONI:
                ToggleOpAddizioni.isOn = true;
                break;
            case TipoOperazione.SOTTRAZIONI:
                ToggleOpSottrazioni.isOn = true;
                break;
            case TipoOperazione.MISTE:
                ToggleOpMiste.isOn = true;
                break;
            default:
                break;
        }

        ToggleRileggiOperazione.isOn = RileggiOperazione;
        // The random-phrase toggle is set as the opposite of the read-back flag;
        // ApplicaImpostazioni reads only ToggleRileggiOperazione.
        ToggleFraseCasuale.isOn = !RileggiOperazione;
    }

    /// <summary>
    /// Five column widths, a header row, then one row for each entry in ListaReport. The cells must
    /// be inserted in header order. ListaReport is only ever added to, so the table lists every
    /// exercise solved since Start.
    /// </summary>
    public void AvviaStampa()
    {
        MioStampaReport.CreaPDF(true);

        float[] DimensioniColonna = new float[5];
        DimensioniColonna[0] = 80;
        DimensioniColonna[1] = 60;
        DimensioniColonna[2] = 80;
        DimensioniColonna[3] = 60;
        DimensioniColonna[4] = 280;
        MioStampaReport.PreparaTabella(5, DimensioniColonna);

        MioStampaReport.InserisciCellaTesto(StrScaffolding, true);
        MioStampaReport.InserisciCellaTesto(StrDurata, true);
        MioStampaReport.InserisciCellaTesto(StrConsegna, true);
        MioStampaReport.InserisciCellaTesto(StrNumErr, true);
        MioStampaReport.InserisciCellaTesto(StrDescErr, true);

        for (int i = 0; i < ListaReport.Count; i++)
        {
            MioStampaReport.InserisciCellaTesto(ListaReport[i].Parametro1, false);
            MioStampaReport.InserisciCellaTesto(ListaReport[i].Durata, false);
            MioStampaReport.InserisciCellaTesto(ListaReport[i].Consegna, false);
            MioStampaReport.InserisciCellaTesto(ListaReport[i].NumeroErrori, false);
            MioStampaReport.InserisciCellaTesto(ListaReport[i].DescrErrori, false);
        }

        MioStampaReport.CompletaDocumento();
    }
}
