// Il gioco come lo avvia example/: le sue scene, i suoi comandi, i suoi fotogrammi.
// Ciò che va su console (voce, suoni, log) è raccolto per i controlli.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UglyToad.PdfPig;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Partita : IDisposable
{
    /// <summary>
    /// Keeps the original console writers so Dispose can put them back after the constructor
    /// redirects both streams.
    /// </summary>
    readonly TextWriter console = Console.Out, errori = Console.Error;
    readonly StringWriter uscita = new StringWriter();
    readonly Comandi comandi = new Comandi();

    protected static string DatiUtente => Path.Combine(Application.streamingAssetsPath, "DatiUtente");
    protected string Uscita => uscita.ToString();

    protected Partita()
    {
        // Deleting the saved preferences file and the user data folder makes every test start with
        // no saved state.
        File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlayerPrefs.txt"));
        if (Directory.Exists(DatiUtente))
        {
            Directory.Delete(DatiUtente, true);
        }
        Player.Reset();
        // A fixed screen size, Italian culture and random seed 1 make layout, number formatting
        // and random choices repeat the same way in each run.
        Player.SetScreen(1920, 1080);
        CultureInfo.CurrentCulture = new CultureInfo("it-IT");
        UnityEngine.Random.InitState(1);
        // Standard output and standard error go into one buffer, so Uscita shows them interleaved
        // in the order they were written.
        Console.SetOut(uscita);
        Console.SetError(uscita);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Console.SetError(errori);
    }

    // Dalla scena 0 fino al menu
    protected void Avvia()
    {
        Scene.Registra();
        Player.LoadFirstScene();
        comandi.Assesta(1f);
    }

    // Una scena costruita dal test come la costruirebbe Unity
    protected static void AvviaScena(Action crea)
    {
        Player.AddScene("Prova", crea);
        Player.LoadFirstScene();
        Player.Frame(0.1f);
    }

    protected void Esegui(params string[] righe)
    {
        foreach (string riga in righe)
        {
            // Lines run one at a time in the order given, each through the same Comandi instance.
            comandi.Esegui(riga);
        }
    }

    // Un clic senza lasciar passare il tempo, per guardare ciò che accade subito dopo
    protected static void Clicca(string nome) => Player.Deliver(Componente<Button>(nome).onClick.Invoke);

    protected static GameObject Trova(string nome) => GameObject.Find(nome);
    protected static T Componente<T>(string nome) => Trova(nome).GetComponent<T>();
    protected static string Testo(string nome) => Componente<TMP_Text>(nome).text;

    protected static void SalvaPreferenza(string chiave, string valore)
    {
        PlayerPrefs.SetString(chiave, valore);
        PlayerPrefs.Save();
        Player.Reset();
    }

    /// <summary>
    /// Builds the report name from today's date, with month and day not zero-padded, so report 3 on
    /// the ninth day of the first month ends in "_1_9_3.pdf".
    /// </summary>
    protected static string Report(int numero) =>
        Path.Combine(DatiUtente, "Report", DateTime.Today.Year + "_" + DateTime.Today.Month + "_" + DateTime.Today.Day + "_" + numero + ".pdf");

    protected static string TestoPdf(string percorso)
    {
        using (PdfDocument pdf = PdfDocument.Open(percorso))
        {
            // Words from all pages are joined with single spaces, so the check sees text only and
            // loses the layout.
            return string.Join(" ", pdf.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
        }
    }

    protected static int ImmaginiPdf(string percorso)
    {
        using (PdfDocument pdf = PdfDocument.Open(percorso))
        {
            // Counts images across all pages together.
            return pdf.GetPages().Sum(p => p.GetImages().Count());
        }
    }

    protected static void ScriviPng(string percorso, int larghezza, int altezza) =>
        File.WriteAllBytes(percorso, new Texture2D(larghezza, altezza).EncodeToPNG());
}
