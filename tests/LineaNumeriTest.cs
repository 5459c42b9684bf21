// L'esercizio della linea dei numeri: i quattro livelli di aiuto, il pannello, i comandi, il report
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests for the number-line exercise. Each one starts an exercise and reads the operation shown
/// into fields. It then plays the operation by clicking steps, the keypad and the buttons, and
/// checks Toby's position, the hints, the counters, the speech and the printed report.
/// </summary>
public class LineaNumeriTest : Partita
{
    /// <summary>
    /// Number words indexed by value from 0 to 10, used to check the operation read aloud in each
    /// language.
    /// </summary>
    static readonly string[] NumeriIt = { "zero", "uno", "due", "tre", "quattro", "cinque", "sei", "sette", "otto", "nove", "dieci" };
    static readonly string[] NumeriEn = { "null", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten" };

    /// <summary>
    /// Set by LeggiOperazione from the operation on screen; the tests use them to pick which steps
    /// and digits to click.
    /// </summary>
    int primo, secondo, risultato;
    string segno;

    /// <summary>
    /// Enters the game. When a help level is given, it also sets that level, the operation type and
    /// the feedback phrase in the settings panel, then reads the first operation.
    /// </summary>
    void AvviaLinea(string aiuto, string operazioni = "Addizioni", string frase = "FraseCasuale")
    {
        Avvia();
        Esegui("clic Gioca");
        if (aiuto != null)
        {
            Esegui("clic Impostazioni", "clic " + aiuto, "clic " + operazioni, "clic " + frase, "clic ChiudiImpostazioni");
        }
        LeggiOperazione();
    }

    /// <summary>
    /// The operation text is "a + b" or "a - b" with single spaces. For example, "3 - 2" gives sign
    /// "-", operands 3 and 2, and result 1.
    /// </summary>
    void LeggiOperazione()
    {
        string[] parti = Testo("Operazione").Split(' ');
        segno = parti[1];
        primo = int.Parse(parti[0]);
        secondo = int.Parse(parti[2]);
        risultato = parti[1] == "+" ? primo + secondo : primo - secondo;
    }

    /// <summary>
    /// Steps are named StepLinea0 to StepLinea10. Visibility is checked with activeSelf on the
    /// named child only.
    /// </summary>
    static Transform Passo(int numero) => Trova("StepLinea" + numero).transform;
    static bool Visibile(int numero, string figlio) => Passo(numero).Find(figlio).gameObject.activeSelf;
    /// <summary>
    /// Toby stands 100 units per step, so dividing his x by 100 gives the step number.
    /// </summary>
    static float Toby => Trova("Toby").transform.position.x / 100;

    /// <summary>
    /// Clicks every step after da up to a: from 3 to 5 it clicks 4, then 5. It clicks nothing when
    /// a is not above da.
    /// </summary>
    void Salti(int da, int a)
    {
        for (int i = da + 1; i <= a; i++)
        {
            Esegui("clic StepLinea" + i);
        }
    }

    /// <summary>
    /// Presses one keypad key per decimal digit, so 10 presses Tasto1, then Tasto0.
    /// </summary>
    void ScriviConTastiera(int numero)
    {
        foreach (char cifra in numero.ToString())
        {
            Esegui("clic Tasto" + cifra);
        }
    }

    /// <summary>
    /// A complete correct addition: Toby on the first number, jumps up to the result, confirm, type
    /// the result, confirm.
    /// </summary>
    void FinoAlRisultato()
    {
        Esegui("clic StepLinea" + primo);
        Salti(primo, risultato);
        Esegui("clic Conferma");
        ScriviConTastiera(risultato);
        Esegui("clic Conferma");
    }

    [Fact]
    public void Massimo_DalPrimoNumeroAlRisultato()
    {
        AvviaLinea("Massimo");
        // At the top help level, step 0 shows a circle instead of its number.
        Assert.True(Visibile(0, "CerchioZero"));
        Assert.False(Visibile(0, "Numero"));
        Assert.Equal("10", Passo(10).Find("Numero").GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal("Clicca sul primo numero dell'operazione per portarci Toby.", Testo("Consegna"));

        Esegui("clic StepLinea" + primo);
        Assert.Equal(primo, Toby);
        Assert.StartsWith("Fai saltare Toby in avanti", Testo("Consegna"));
        Salti(primo, risultato);
        Assert.True(Visibile(risultato, "OggettiGialli"));
        Esegui("clic Conferma");
        Assert.True(Trova("Tastiera").activeSelf);
        // After confirming the jumps the keypad opens, and the finger stands at the result's step,
        // 100 units per step.
        Assert.Equal(risultato * 100, Trova("Dito").transform.position.x);
        ScriviConTastiera(risultato);
        Esegui("clic Conferma");

        Assert.Equal("1", Testo("ContEsatti"));
        Assert.Equal("Bravo! Clicca su Avanti per un nuovo esercizio.", Testo("Consegna"));
        Assert.True(Componente<Button>("Avanti").interactable);
        Assert.False(Componente<Button>("Conferma").interactable);
        Assert.Equal(Colori.coloreEsatto, Componente<TMPro.TMP_InputField>("CampoRisultato").image.color);
        // A correct answer with FraseCasuale is expected to speak one of eleven localised praise
        // phrases instead of playing the esatto sound.
        Assert.DoesNotContain("suono: esatto", Uscita);
        // Takes the last "voce" line and splits it at the first ": " to get the spoken text.
        string detto = Uscita.Split('\n').Last(r => r.StartsWith("voce")).Split(new[] { ": " }, 2, System.StringSplitOptions.None)[1].Trim();
        Assert.Contains(detto, Enumerable.Range(1, 11).Select(i => LocalisationManager.instance.GetLocalisedValue("feedback_frasi_caso" + i)));
        Esegui("clic Avanti");
        Assert.Equal("Clicca sul primo numero dell'operazione per portarci Toby.", Testo("Consegna"));
        Assert.False(Visibile(risultato, "OggettiGialli"));
    }

    [Fact]
    public void Medio_StampaIlReportConLaSuaRiga()
    {
        AvviaLinea("Medio");
        FinoAlRisultato();
        // After one right answer the printed report must show the counters, the error section
        // heading, the Medio level name and the operation.
        Esegui("clic Stampa");

        string report = TestoPdf(Report(1));
        Assert.Contains("Linea dei numeri", report);
        Assert.Contains("Esatti 1 - Errati 0", report);
        Assert.Contains("Descrizione degli errori", report);
        Assert.Contains("Medio", report);
        Assert.DoesNotContain("Massimo", report);
        Assert.Contains(primo + " + " + secondo + " =", report);
    }

    [Fact]
    public void Minimo_TobyDitoERisultatoDettoAParole()
    {
        AvviaLinea("Minimo", "Sottrazioni", "RileggiOperazione");
        // At the lowest level Toby is placed and confirmed, then the result step is clicked
        // directly and confirmed before the answer is typed.
        Esegui("clic StepLinea" + primo, "clic Conferma", "clic StepLinea" + risultato, "clic Conferma", "scrivi " + risultato);
        Assert.Equal(primo, Toby);
        Assert.Equal(risultato * 100, Trova("Dito").transform.position.x);
        Clicca("Conferma");
        // Time is advanced in two steps: Avanti is still disabled after 0.3 seconds and enabled
        // after 0.6. With RileggiOperazione, the operation is read aloud in Italian words.
        Player.Run(0.3f);
        Assert.False(Componente<Button>("Avanti").interactable);
        Player.Run(0.3f);

        Assert.True(Componente<Button>("Avanti").interactable);
        Assert.Equal(Colori.coloreEsatto, Componente<TMPro.TMP_InputField>("CampoRisultato").image.color);
        Assert.Contains(NumeriIt[primo] + " meno " + NumeriIt[secondo] + " uguale " + NumeriIt[risultato], Uscita);
    }

    [Fact]
    public void Nessuno_InIngleseConINumeriInglesi()
    {
        SalvaPreferenza("Language", "en");
        AvviaLinea("Nessuno", "Addizioni", "RileggiOperazione");
        // With English saved and no help, Toby is placed and confirmed, then the answer is typed
        // at once; the operation is spoken with English number words.
        Esegui("clic StepLinea" + primo, "clic Conferma", "scrivi " + risultato, "clic Conferma");

        Assert.Equal("1", Testo("ContEsatti"));
        Assert.Contains(NumeriEn[primo] + " plus " + NumeriEn[secondo] + " equals " + NumeriEn[risultato], Uscita);
    }

    [Fact]
    public void Pannello_ApplicaSalvaERipristinaLeImpostazioni()
    {
        // null skips the panel, so the defaults apply: Massimo, Miste and FraseCasuale.
        AvviaLinea(null);
        Esegui("clic Impostazioni");
        Assert.True(Componente<Toggle>("Massimo").isOn);
        Assert.True(Componente<Toggle>("Miste").isOn);
        Assert.True(Componente<Toggle>("FraseCasuale").isOn);
        Esegui("clic Nessuno", "clic Sottrazioni", "clic RileggiOperazione", "clic ChiudiImpostazioni");

        // Closing the panel saves the choices as uppercase strings and an int flag and starts a
        // subtraction. With no help the keypad is open at once.
        Assert.Equal("NESSUNO", PlayerPrefs.GetString("Scaffolding"));
        Assert.Equal("SOTTRAZIONI", PlayerPrefs.GetString("TipoOperazione"));
        Assert.Equal(1, PlayerPrefs.GetInt("RileggiOperazione"));
        Assert.Contains(" - ", Testo("Operazione"));
        Assert.True(Trova("Tastiera").activeSelf);

        Player.Reset();
        AvviaLinea(null);
        Esegui("clic Impostazioni");
        Assert.True(Componente<Toggle>("Nessuno").isOn);
        Assert.True(Componente<Toggle>("Sottrazioni").isOn);
        Assert.True(Componente<Toggle>("RileggiOperazione").isOn);
    }

    [Fact]
    public void Pannello_ValoriSalvatiSconosciuti()
    {
        PlayerPrefs.SetString("Scaffolding", "ENORME");
        SalvaPreferenza("TipoOperazione", "DIVISIONI");
        AvviaLinea(null);
        Esegui("clic Impostazioni");

        // Unknown saved values are expected to fall back to Massimo and Addizioni.
        Assert.True(Componente<Toggle>("Massimo").isOn);
        Assert.True(Componente<Toggle>("Addizioni").isOn);
    }

    [Theory]
    [InlineData("Addizioni", "+")]
    [InlineData("Sottrazioni", "-")]
    [InlineData("Miste", "+-")]
    public void Operazioni_DelTipoImpostatoEntroDieci(string tipo, string segni)
    {
        AvviaLinea("Minimo", tipo);
        HashSet<string> visti = new HashSet<string>();
        // Each of 200 new operations must keep both operands within 1..10 and the result within
        // 0..10.
        for (int i = 0; i < 200; i++)
        {
            Clicca("Avanti");
            LeggiOperazione();
            visti.Add(segno);
            Assert.InRange(primo, 1, 10);
            Assert.InRange(secondo, 1, 10);
            Assert.InRange(risultato, 0, 10);
        }
        // OrderBy puts "+" before "-" because false sorts before true, so Miste must give "+-",
        // meaning both signs were seen.
        Assert.Equal(segni, string.Concat(visti.OrderBy(s => s == "-")));
    }

    [Fact]
    public void Comandi_ParlaEliminaRicomincia()
    {
        AvviaLinea("Minimo");
        // Parla speaks the current instruction at speed -1. Elimina clears the field, and
        // Ricomincia brings Toby back to 0, hides the finger and clears the field.
        Esegui("clic StepLinea" + primo, "clic Conferma", "clic StepLinea" + risultato, "clic Conferma", "scrivi 7", "clic Parla");
        Assert.Contains("voce (velocità -1): " + Testo("Consegna"), Uscita);
        Esegui("clic Elimina");
        Assert.Equal("", Componente<TMPro.TMP_InputField>("CampoRisultato").text);
        Esegui("scrivi 7", "clic Ricomincia");

        Assert.Equal(0, Toby);
        Assert.False(Trova("Dito"));
        Assert.Equal("", Componente<TMPro.TMP_InputField>("CampoRisultato").text);
    }

    [Theory]
    [InlineData("Massimo", true)]
    [InlineData("Medio", false)]
    public void PrimoClicSbagliato_TobyTornaAZeroEAlMassimoLampeggiaIlPosto(string aiuto, bool lampeggia)
    {
        AvviaLinea(aiuto);
        // A wrong first step: 2 when the operation starts at 1, otherwise 1.
        int sbagliato = primo == 1 ? 2 : 1;
        Clicca("StepLinea" + sbagliato);
        Player.Run(0.2f);
        // Toby goes to the wrong step and the red panel shows. About two seconds later he is back
        // at 0.
        Assert.Equal(sbagliato, Toby);
        Assert.True(Trova("PannelloRosso"));
        Player.Run(2f);
        Assert.Equal(0, Toby);
        Clicca("StepLinea" + sbagliato);
        Player.Run(0.2f);

        // Only at Massimo does the second mistake make the right start flash green. Both mistakes
        // are counted.
        Assert.Equal(lampeggia, Visibile(primo, "OggettiVerdi"));
        Player.Run(4f);
        Assert.Equal(0, Toby);
        Assert.False(Trova("PannelloRosso"));
        Assert.Equal("2", Testo("ContErrati"));
    }

    [Fact]
    public void SaltoSbagliato_AlMassimoLampeggiaIlPostoGiustoEISaltiRicominciano()
    {
        AvviaLinea("Massimo");
        Esegui("clic StepLinea" + primo);
        // atteso is the next expected step. If more than one jump is needed, one correct jump is
        // made first.
        int atteso = primo + 1;
        if (secondo > 1)
        {
            Esegui("clic StepLinea" + atteso++);
        }
        // A backward jump is wrong in an addition. At Massimo the expected step flashes green,
        // then the jumps restart, so primo + 1 is not yellow until it is clicked again.
        Clicca("StepLinea" + (primo - 1));
        Player.Run(0.2f);
        Assert.True(Visibile(atteso, "OggettiVerdi"));
        Player.Run(4f);

        Assert.False(Visibile(primo + 1, "OggettiGialli"));
        Esegui("clic StepLinea" + (primo + 1));
        Assert.True(Visibile(primo + 1, "OggettiGialli"));
        Assert.Equal("1", Testo("ContErrati"));
    }

    [Fact]
    public void SaltoSbagliato_AlMedioNellaDirezioneSbagliataLampeggiaIlPiu()
    {
        AvviaLinea("Medio");
        Esegui("clic StepLinea" + primo);
        // At Medio a backward jump shows the plus circle, and the plus arrow is left at scale 1.3.
        // The next correct jump restores scale 1 and hides the circle, but no yellow step is shown
        // at this level.
        Clicca("StepLinea" + (primo - 1));
        Player.Run(0.2f);
        Assert.True(Trova("PannelloRosso"));
        Assert.True(Trova("CerchioPiu"));
        Player.Run(5f);
        Assert.False(Trova("PannelloRosso"));
        Assert.Equal(1.3f, Trova("FrecciaPiu").transform.localScale.x);

        Esegui("clic StepLinea" + (primo + 1));
        Assert.False(Visibile(primo + 1, "OggettiGialli"));
        Assert.False(Trova("CerchioPiu"));
        Assert.Equal(1f, Trova("FrecciaPiu").transform.localScale.x);
    }

    [Fact]
    public void Errori_ContatiEDescrittiNelReport()
    {
        AvviaLinea("Massimo");
        int sbagliato = primo == 1 ? 2 : 1;
        // Four errors in a row: a wrong start, a backward jump, confirming one step short, and a
        // result one too high.
        Esegui("clic StepLinea" + sbagliato, "clic StepLinea" + primo, "clic StepLinea" + (primo - 1));
        Salti(primo, risultato - 1);
        Esegui("clic Conferma");
        Salti(primo, risultato);
        Esegui("clic Conferma");
        ScriviConTastiera(risultato + 1);
        Esegui("clic Conferma");
        Assert.Contains("suono: errato", Uscita);
        Assert.Equal("4", Testo("ContErrati"));
        Assert.Equal(Colori.coloreErrato, Componente<TMPro.TMP_InputField>("CampoRisultato").image.color);
        Esegui("clic Elimina");
        ScriviConTastiera(risultato);
        // Printing twice is expected to write a second report file instead of replacing the first.
        Esegui("clic Conferma", "clic Stampa", "clic Stampa");

        Assert.True(File.Exists(Report(2)));
        string report = TestoPdf(Report(1));
        Assert.Contains("Esatti 1 - Errati 4", report);
        Assert.Contains("Clic su " + sbagliato + " per posizionare Toby. - Clic su " + (primo - 1) + " invece che su " + (primo + 1) + ".", report);
        // When secondo is 1 the first Salti clicks nothing, so the last jump before confirming was
        // the backward one to primo - 1.
        Assert.Contains(". - Conferma dopo il salto su " + (secondo == 1 ? primo - 1 : risultato - 1) + ".", report);
        Assert.Contains("Risultato sbagliato: " + (risultato + 1) + ".", report);
    }

    [Fact]
    public void TastieraEdCampo_DueCifreESolaLettura()
    {
        AvviaLinea("Massimo");
        // The keypad button is invoked before the answer stage, and the field is expected to stay
        // empty.
        Player.Deliver(Trova("InputNumerico").transform.Find("Tastiera").Find("Tasto5").GetComponent<Button>().onClick.Invoke);
        Assert.Equal("", Componente<TMPro.TMP_InputField>("CampoRisultato").text);

        // The field keeps at most two digits: a third key press is ignored, and typing 345 leaves
        // 34.
        Esegui("clic Impostazioni", "clic Minimo", "clic ChiudiImpostazioni", "clic Tasto1", "clic Tasto2", "clic Tasto3");
        Assert.Equal("12", Componente<TMPro.TMP_InputField>("CampoRisultato").text);
        Esegui("clic Elimina", "scrivi 345");
        Assert.Equal("34", Componente<TMPro.TMP_InputField>("CampoRisultato").text);
    }

    [Fact]
    public void Cursore_ManoGrandeOPiccolaPerMassimoEMedio()
    {
        // At Medio a large software hand cursor is used. After the screen shrinks to 1280 x 720
        // and a new exercise starts, the small hand is used. With no help the cursor texture is
        // cleared.
        AvviaLinea("Medio");
        Assert.Equal("ManinaGrande", Cursor.texture.name);
        Assert.Equal(CursorMode.ForceSoftware, Cursor.modo);
        Player.SetScreen(1280, 720);
        Clicca("Avanti");
        Assert.Equal("ManinaPiccola", Cursor.texture.name);
        Esegui("clic Impostazioni", "clic Nessuno", "clic ChiudiImpostazioni");
        Assert.Null(Cursor.texture);
    }
}
