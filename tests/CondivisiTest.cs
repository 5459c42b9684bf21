// Gli script condivisi della suite: report, cattura, esatto/errato, stelline, linee, eventi,
// scorciatoie, voce, cursore e le piccole parti comuni
using System.IO;
using System.Linq;
using SpeechLib;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests for the shared scripts. Some run inside the number-line scene reached through AvviaLinea.
/// Others run in a scene built inline by AvviaScena that holds only the components under test, or
/// call static helpers directly.
/// </summary>
public class CondivisiTest : Partita
{
    /// <summary>
    /// Starts the game and enters the number-line scene, which provides the StampaReport and
    /// EsattoErrato objects used below.
    /// </summary>
    void AvviaLinea()
    {
        Avvia();
        Esegui("clic Gioca");
    }

    [Fact]
    public void StampaReport_DocumentoDiTestoETabellaDiImmagini()
    {
        AvviaLinea();
        StampaReport stampa = Object.FindObjectOfType<StampaReport>();
        // The subtitle and the rows are held by StampaReport until a print call writes them into a
        // PDF in the report folder.
        stampa.SetSottoTitolo("Classe prima");
        stampa.InserisciRigaReport("Prima riga");
        stampa.InserisciRigaReport("Seconda riga");
        // Printing with true is expected to give report 1: the title with the subtitle, the
        // counters, and both buffered rows.
        Player.Deliver(() => stampa.StampaDocumentoTesto(true));
        // After SvuotaArrayReport, printing with false is expected to give report 2 with neither
        // the rows nor the Esatti counters.
        stampa.SvuotaArrayReport();
        Player.Deliver(() => stampa.StampaDocumentoTesto(false));
        // Writes imm_001 to imm_003 as 40 x 30 PNGs in tmp, the naming the capture code uses.
        // StampaTabellaImmagini is expected to put all three into report 3.
        for (int i = 1; i <= 3; i++)
        {
            ScriviPng(Path.Combine(DatiUtente, "tmp", "imm_00" + i + ".png"), 40, 30);
        }
        Player.Deliver(() => stampa.StampaTabellaImmagini(false, 2));
        // Builds report 4 step by step in this order: start the document, add a paragraph, prepare
        // a table, then complete and write it.
        stampa.CreaPDF(false);
        stampa.InserisciStringaTesto("Un paragrafo");
        stampa.PreparaTabella(1, new[] { 1f });
        Player.Deliver(stampa.CompletaDocumento);

        Assert.Contains("Linea dei numeri Classe prima", TestoPdf(Report(1)));
        Assert.Contains("Esatti 0 - Errati 0 Prima riga Seconda riga", TestoPdf(Report(1)));
        Assert.DoesNotContain("riga", TestoPdf(Report(2)));
        Assert.DoesNotContain("Esatti", TestoPdf(Report(2)));
        Assert.Equal(3, ImmaginiPdf(Report(3)));
        Assert.Contains("Un paragrafo", TestoPdf(Report(4)));
    }

    [Fact]
    public void CatturaSchermo_SchermoEAreaNumeratiInTmpCheSvuotaTmpSvuota()
    {
        AvviaScena(() =>
        {
            // The capture area is a 200 x 100 RectTransform, which CatturaSchermo receives as
            // mioRectTransform.
            GameObject area = new GameObject("Area", typeof(RectTransform));
            ((RectTransform)area.transform).sizeDelta = new Vector2(200, 100);
            new GameObject("Cattura", typeof(CatturaSchermo)).GetComponent<CatturaSchermo>().Con("mioRectTransform", area.transform);
        });
        CatturaSchermo cattura = Object.FindObjectOfType<CatturaSchermo>();
        // One full-screen and one area capture are expected to appear in tmp after a frame,
        // numbered in call order as imm_001 and imm_002.
        cattura.CatturaInteraSchermata();
        cattura.CatturaArea();
        Player.Frame(0.1f);

        Assert.Equal(new[] { "imm_001.png", "imm_002.png" }, GestoreCartelle.ElencoFileImgCartella(GestoreCartelle.GetPathCartellaFileTemporanei()).OrderBy(n => n));
        // The full-screen capture takes the screen width, 1920 here; the area capture takes the
        // rect's height, 100.
        Assert.Equal(1920, Dimensioni("imm_001.png").width);
        Assert.Equal(100, Dimensioni("imm_002.png").height);
        // Adding a SvuotaTmp object is enough: after one frame the tmp folder is expected to be
        // empty.
        new GameObject("Svuota", typeof(SvuotaTmp));
        Player.Frame(0.1f);
        Assert.Empty(Directory.GetFiles(GestoreCartelle.GetPathCartellaFileTemporanei()));
    }

    /// <summary>
    /// Reads a capture back from tmp through GestioneImmagini, so its pixel size can be checked.
    /// </summary>
    static Texture2D Dimensioni(string nome) => GestioneImmagini.RecuperaSprite(Path.Combine(GestoreCartelle.GetPathCartellaFileTemporanei(), nome)).texture;

    [Fact]
    public void EsattoErrato_FacceContatoriESuoni()
    {
        AvviaLinea();
        EsattoErrato esattoErrato = Object.FindObjectOfType<EsattoErrato>();
        // One wrong answer is followed by three right ones in three call forms. Every Esatto form
        // counts, so the right counter reaches 3 while the wrong counter stays at 1.
        esattoErrato.Errato();
        Assert.Equal("FaccinaNo", Componente<Image>("Faccina").sprite.name);
        esattoErrato.Esatto();
        esattoErrato.Esatto(true);
        esattoErrato.Esatto(false, true);

        Assert.Equal("FaccinaSi", Componente<Image>("Faccina").sprite.name);
        Assert.Equal(3, esattoErrato.GetConteggioEsatti());
        Assert.Equal("3", Testo("ContEsatti"));
        Assert.Equal("1", Testo("ContErrati"));
        // Four calls give only three sound lines, errato, esatto and finito in that order, each at
        // volume 0.5. So not every Esatto form plays the esatto sound.
        Assert.Equal(new[] { "suono: errato volume 0.5", "suono: esatto volume 0.5", "suono: finito volume 0.5" },
            Uscita.Split('\n').Select(r => r.Trim()).Where(r => r.StartsWith("suono")));
        // SetConteggioErrati overwrites the counter and refreshes its text. Resetta zeroes both
        // counters and their texts.
        esattoErrato.SetConteggioErrati(5);
        Assert.Equal("5", Testo("ContErrati"));
        esattoErrato.Resetta();
        Assert.Equal("0", Testo("ContEsatti"));
        Assert.Equal("0", Testo("ContErrati"));
    }

    [Fact]
    public void EsattoErrato_FacceDellUtenteSeSonoImmagini()
    {
        // The folders are created first, so custom faces can be placed in Feedback before the
        // scene starts.
        GestoreCartelle.GestisciCartelle();
        // img_si is a valid 7 x 5 PNG and is expected to replace the yes face. img_no is not an
        // image, so the built-in FaccinaNo stays after Errato.
        ScriviPng(Path.Combine(GestoreCartelle.GetPathCartellaFeedback(), "img_si.png"), 7, 5);
        File.WriteAllText(Path.Combine(GestoreCartelle.GetPathCartellaFeedback(), "img_no.png"), "non è un'immagine");
        AvviaLinea();

        Assert.Equal(7, Componente<Image>("Faccina").sprite.texture.width);
        Object.FindObjectOfType<EsattoErrato>().Errato();
        Assert.Equal("FaccinaNo", Componente<Image>("Faccina").sprite.name);
    }

    [Fact]
    public void Stelline_GruppiDiCinqueAccesaDaSinistraSpentaDaDestra()
    {
        AvviaScena(() =>
        {
            // The star prefab needs a StellinaAccesa child, and the group spacer is a bare
            // RectTransform. The test asks for seven stars with a 12-unit gap between groups.
            GameObject stellina = new GameObject("Stellina", typeof(Stellina));
            new GameObject("StellinaAccesa").transform.parent = stellina.transform;
            new GameObject("Stelline", typeof(FeedbackStelline)).GetComponent<FeedbackStelline>()
                .Con("prefabStellina", Player.MakeAsset(stellina))
                .Con("prefabSpazio", Player.MakeAsset(new GameObject("Spazio", typeof(RectTransform))))
                .Con("numeroStelline", 7)
                .Con("spazioTraGruppi", 12f);
            new GameObject("Contatore", typeof(TextMeshProUGUI), typeof(testerStellineDisplay));
        });
        FeedbackStelline stelline = Object.FindObjectOfType<FeedbackStelline>();
        Transform[] figli = Trova("Stelline").transform.Cast<Transform>().ToArray();
        // Three stars lit, then one put out. Stars light from the left and go out from the right,
        // so the first two stay on.
        stelline.AccendiUna();
        stelline.AccendiUna();
        stelline.AccendiUna();
        stelline.SpegniUna();
        Player.Frame(0.1f);

        // Seven stars in groups of five need one spacer, the sixth child, which makes 8 children.
        // The spacer is expected to be spazioTraGruppi wide.
        Assert.Equal(8, figli.Length);
        Assert.Equal(12f, ((RectTransform)figli[5]).sizeDelta.x);
        Assert.Equal(new[] { true, true, false, false, false, false, false }, figli.Where(f => f.name == "Stellina(Clone)").Select(f => f.GetComponent<Stellina>().IsOn()));
        Assert.Equal(2, stelline.GetStellineAccese());
        // testerStellineDisplay is expected to show the lit count in its text after a frame.
        Assert.Equal("2", Testo("Contatore"));
        stelline.Resetta();
        Assert.Equal(0, stelline.GetStellineAccese());
        Assert.False(figli[0].GetComponent<Stellina>().IsOn());
    }

    [Fact]
    public void DisegnaLinee_RettangoloChiusoEGriglia()
    {
        AvviaScena(() => new GameObject("Disegno", typeof(DisegnaLinee)).GetComponent<DisegnaLinee>()
            .Con("miaLinea", Player.MakeAsset(new GameObject("Linea", typeof(LineRenderer))).GetComponent<LineRenderer>()));
        DisegnaLinee disegno = Object.FindObjectOfType<DisegnaLinee>();
        // With arguments 1, 5, 4, 2 the outline is closed: five points, the last equal to the
        // first. The third point (5, 3) matches 1 + 4 across and 5 - 2 down, and z is -0.2.
        disegno.DisegnaRettangolo(1, 5, 4, 2, Color.green);
        LineRenderer rettangolo = Object.FindObjectsOfType<LineRenderer>(true).Single();
        Assert.Equal(5, rettangolo.positionCount);
        Assert.Equal(rettangolo.posizioni[0], rettangolo.posizioni[4]);
        Assert.Equal(new Vector3(5, 3, -0.2f), rettangolo.posizioni[2]);
        disegno.EliminaRettangolo();
        // A grid with 3 and 2 as its counts is expected to give 3 horizontal lines ending at x 3
        // and 4 vertical lines ending at y -2. That is one more line than cells in each direction,
        // growing right and down from (0, 0).
        disegno.GeneraGriglia(0, 0, 1, 1, 3, 2, Color.green);
        Player.Frame(0.1f);

        LineRenderer[] griglia = Object.FindObjectsOfType<LineRenderer>(true);
        Assert.Equal(3, griglia.Count(l => l.posizioni[0].y == l.posizioni[1].y && l.posizioni[1].x == 3));
        Assert.Equal(4, griglia.Count(l => l.posizioni[0].x == l.posizioni[1].x && l.posizioni[1].y == -2));
        // Deletion takes effect after a frame, after which no LineRenderer, inactive ones
        // included, may remain.
        disegno.EliminaGriglia();
        Player.Frame(0.1f);
        Assert.Empty(Object.FindObjectsOfType<LineRenderer>(true));
    }

    [Fact]
    public void GestoreEventi_AscoltaInnescaSmetti()
    {
        // The static calls below are made only after a GestoreEventi exists in the scene.
        AvviaScena(() => new GameObject("Eventi", typeof(GestoreEventi)));
        int chiamate = 0;
        UnityAction ascoltatore = () => chiamate++;
        GestoreEventi.StartListening("fine", ascoltatore);
        GestoreEventi.TriggerEvent("fine");
        // Triggering a name with no listeners calls nothing. After StopListening the same name is
        // silent, so the count stays at 1.
        GestoreEventi.TriggerEvent("altro");
        GestoreEventi.StopListening("fine", ascoltatore);
        GestoreEventi.TriggerEvent("fine");

        Assert.Equal(1, chiamate);
    }

    [Fact]
    public void Scorciatoia_ConModificatoreSenzaMenuESoloSeAttiva()
    {
        AvviaScena(() => new GameObject("Pulsante", typeof(Button), typeof(Animator), typeof(KeyboardShortcut))
            .GetComponent<KeyboardShortcut>().Con("tastoComando", KeyCode.S));
        int clic = 0;
        Componente<Button>("Pulsante").onClick.AddListener(() => clic++);
        // With the default modifier, S alone does nothing; holding Left Control with S clicks
        // once.
        Premi(KeyCode.S);
        Assert.Equal(0, clic);
        Player.SetKey(KeyCode.LeftControl, true);
        Premi(KeyCode.S);
        Assert.Equal(1, clic);
        // The shortcut is also expected to set the Animator's Pressed and Normal parameters.
        Assert.True(Componente<Animator>("Pulsante").parametri.ContainsKey("Pressed"));
        Assert.True(Componente<Animator>("Pulsante").parametri.ContainsKey("Normal"));
        // Any object tagged Menu blocks shortcuts while it exists, and a button that is not
        // interactable ignores them too.
        GameObject menu = new GameObject("Finestra") { tag = "Menu" };
        Premi(KeyCode.S);
        Assert.Equal(1, clic);
        Object.Destroy(menu);
        Componente<Button>("Pulsante").interactable = false;
        Premi(KeyCode.S);
        Assert.Equal(1, clic);
        Componente<Button>("Pulsante").interactable = true;
        Player.SetKey(KeyCode.LeftControl, false);
        // With the modifier set to KeyCode.None, the key alone is enough.
        Componente<KeyboardShortcut>("Pulsante").Con("tastoModificatore", KeyCode.None);
        Premi(KeyCode.S);
        Assert.Equal(2, clic);
    }

    /// <summary>
    /// Presses and releases the key over two separate frames, so the shortcut sees the key go down
    /// in one frame and up in the next.
    /// </summary>
    static void Premi(KeyCode tasto)
    {
        Player.SetKey(tasto, true);
        Player.Frame(0.1f);
        Player.SetKey(tasto, false);
        Player.Frame(0.1f);
    }

    [Fact]
    public void SintesiVocale_VelocitaVocePausaEInterruzione()
    {
        // CreaVoce comes before the speed and speech calls. Each utterance appears in the output
        // as a "voce" line carrying the speed and, once chosen, the voice Id.
        SintesiVocale.CreaVoce();
        SintesiVocale.ImpostaVelocita(2);
        SintesiVocale.Parla("Ciao");
        SpObjectTokenCategory categoria = new SpObjectTokenCategory();
        // Takes the first voice installed in the speech voices registry category and selects it,
        // so later lines carry its Id.
        categoria.SetId(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices", false);
        SpObjectToken voce = categoria.EnumerateTokens(null, null).Cast<SpObjectToken>().First();
        SintesiVocale.SelezionaVoce(voce);
        // While paused, Parla is held back and Riprendi then speaks it. After a second pause,
        // InterrompiRiproduzione drops the held text, so the next Riprendi says nothing.
        SintesiVocale.Pausa();
        SintesiVocale.Parla("Dopo la pausa");
        Assert.DoesNotContain("Dopo la pausa", Uscita);
        SintesiVocale.Riprendi();
        SintesiVocale.Pausa();
        SintesiVocale.Parla("Mai detto");
        SintesiVocale.InterrompiRiproduzione();
        SintesiVocale.Riprendi();

        Assert.Contains("voce (velocità 2): Ciao", Uscita);
        Assert.Contains("voce " + voce.Id + " (velocità 2): Dopo la pausa", Uscita);
        Assert.DoesNotContain("Mai detto", Uscita);
    }

    [Fact]
    public void CursorePersonalizzato_RidimensionatoSeRichiesto()
    {
        Texture2D freccia = new Texture2D(64, 64) { name = "Freccia" };
        // With DimensionaCursore and a width of 48, the 64 x 64 texture is expected to be resized
        // and shown as a software cursor. Without it, the same texture is used in Auto mode.
        AvviaScena(() => new GameObject("Cursore", typeof(CursorePersonalizzato)).GetComponent<CursorePersonalizzato>()
            .Con("MiaTexture", freccia).Con("DimensionaCursore", true).Con("DimensioneXCursore", 48));
        Assert.Equal(48, Cursor.texture.width);
        Assert.Equal(CursorMode.ForceSoftware, Cursor.modo);

        Player.Reset();
        AvviaScena(() => new GameObject("Cursore", typeof(CursorePersonalizzato)).GetComponent<CursorePersonalizzato>().Con("MiaTexture", freccia));
        Assert.Same(freccia, Cursor.texture);
        Assert.Equal(CursorMode.Auto, Cursor.modo);
    }

    [Fact]
    public void PartiComuni_ColoriDurateImmaginiAttivazioniAnimazioniSuoni()
    {
        // ImpostaValori runs before the colour tables are read. TestoColorato wraps the text in a
        // TMP colour tag.
        ColoriNumeri.ImpostaValori();
        Assert.Equal("<#FF0000>5</color>", ColoriNumeri.TestoColorato("5", ColoriNumeri.COLORI_CIFRE[1]));
        Assert.Equal(ColoriNumeri.PERIODO_MILIARDI, ColoriNumeri.COLORI_PERIODI[3]);
        // Durations under a minute show only seconds. 125.5 gives 2 minutes 05 seconds with the
        // fraction dropped. The MSC form adds hundredths, so 61.25 ends in 25c.
        Assert.Equal("09\"", Formati.DurataFormattataMS(9.9f));
        Assert.Equal("2'   05\"", Formati.DurataFormattataMS(125.5f));
        Assert.Equal("1'   01\"   25c", Formati.DurataFormattataMSC(61.25f));

        string cartella = Directory.CreateDirectory(Path.Combine(DatiUtente, "Immagini")).FullName;
        ScriviPng(Path.Combine(cartella, "a.png"), 6, 4);
        File.Copy(Path.Combine(cartella, "a.png"), Path.Combine(cartella, "b.jpg"));
        File.WriteAllText(Path.Combine(cartella, "c.txt"), "");
        // Only image files are listed: c.txt is left out, while b.jpg, a copy of a PNG, is listed
        // under its own name.
        Assert.Equal(new[] { "a.png", "b.jpg" }, GestoreCartelle.ElencoFileImgCartella(cartella));
        Assert.Equal(6, GestioneImmagini.RecuperaSprite(Path.Combine(cartella, "a.png")).texture.width);

        AvviaScena(() =>
        {
            GameObject spento = new GameObject("Spento");
            GameObject acceso = new GameObject("Acceso");
            spento.SetActive(false);
            new GameObject("Interruttore", typeof(ElementActivationToggle)).GetComponent<ElementActivationToggle>()
                .Con("elementiDaAttivare", new[] { spento }).Con("elementiDaDisattivare", new[] { acceso });
            new GameObject("Animazione", typeof(Animator), typeof(MostraAnimazione));
            new GameObject("Suono", typeof(ClickSound)).GetComponent<ClickSound>().Con("suonoClick", new AudioClip { name = "clic" });
            new GameObject("SuonoProprio", typeof(ClickSound)).GetComponent<ClickSound>()
                .Con("suonoClick", new AudioClip { name = "proprio" }).Con("volumePersonalizzato", true).Con("volume", 0.5f);
            new GameObject("Camera", typeof(Camera));
        });
        // ToggleElements activates the listed inactive object and deactivates the listed active
        // one.
        Componente<ElementActivationToggle>("Interruttore").ToggleElements();
        Componente<MostraAnimazione>("Animazione").SettaParametroAnimazione(3);
        AudioListener.volume = 0.4f;
        // The plain click plays at the listener volume, 0.4. With volumePersonalizzato the own
        // volume is scaled by it: 0.5 × 0.4 = 0.2.
        Componente<ClickSound>("Suono").PlayClickSound();
        Componente<ClickSound>("SuonoProprio").PlayClickSound();

        Assert.True(Trova("Spento"));
        Assert.False(Trova("Acceso"));
        Assert.Equal(3, Componente<Animator>("Animazione").parametri["QualeAnimazione"]);
        Assert.Contains("suono: clic volume 0.4", Uscita);
        Assert.Contains("suono: proprio volume 0.2", Uscita);
    }
}
