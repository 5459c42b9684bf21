using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds a PDF in the report folder and opens it with the default viewer. There are three flows:
/// text lines, a grid of the PNGs in the temporary folder, or a custom table. The table flow calls
/// CreaPDF, PreparaTabella, InserisciCellaTesto, then CompletaDocumento, in that order.
/// </summary>
public class StampaReport : MonoBehaviour
{
    [Header("Titolo: Inserire la key ")]
    [SerializeField] private string TitoloAttivita = "Titolo dell'attività";
     string SottoTitolo = ""; 

    private string NomeCartellaFileTemporanei;
    private string NomeCartellaReport;
    private string NomeFile;
    private Document MioPdf;
    private DateTime Oggi;
    private string DataOdierna;
    private string EsattiErrati;
    private BaseFont MioFontDiBase;
    private Font FontTitolo, FontSottoTitolo, FontTabella, FontIntestazioneTabella;

    private List<string> ListaRighe = new List<string>();

    private PdfPTable TabellaPersonale; 

    public void SetSottoTitolo(string strSottoTitolo)
    {       
        SottoTitolo = strSottoTitolo;
    }

    public void StampaDocumentoTesto(bool SeEsattiErrati)
    {
        // Folders must be resolved first, because RicavaDati checks the file name against the
        // report folder.
        RecuperaNomiCartelle();
        RicavaDati(SeEsattiErrati);
        CreaPDFTesto(SeEsattiErrati);
    }

    public void StampaTabellaImmagini(bool SeEsattiErrati, int QuanteColonne)
    {
        RecuperaNomiCartelle();
        RicavaDati(SeEsattiErrati);
        CreaPDFImmagini(SeEsattiErrati, QuanteColonne);
    }

    private void CreaPDFImmagini(bool SeEsattiErrati, int QuanteColonne)
    {


        PreparaDocumento(SeEsattiErrati);

        PdfPTable TabellaImmagini = new PdfPTable(QuanteColonne);
        TabellaImmagini.TotalWidth = 550f;

        // Recupera i file dalla cartella temporanea            
        DirectoryInfo di = new DirectoryInfo(NomeCartellaFileTemporanei);
        // Images go in the order GetFiles returns them, one per cell, filled row by row.
        FileInfo[] files = di.GetFiles("*.png");
        int MiaCounter = 0;
        foreach (FileInfo file in files)
        {                        
            iTextSharp.text.Image MiaImmagine = iTextSharp.text.Image.GetInstance(file.FullName);
            TabellaImmagini.AddCell(MiaImmagine);
            MiaCounter++;                               
        }
                      
        // Cells only show once their row is complete, so a partial last row is padded. For
        // example, 3 columns and 7 images get 3 blanks: two finish the third row and the tenth
        // cell starts a row that is never completed.
        if (MiaCounter % QuanteColonne != 0)
        {
            // Completo la riga con spazi vuoti
            for (int i = 1; i <= QuanteColonne; i++)
            {                
                TabellaImmagini.AddCell(new Paragraph("    "));
            }
        }
        

        MioPdf.Add(TabellaImmagini);

        // Chiude il documento
        MioPdf.Close();
        // facciamo partire il programma di default che apre PDF
        Process.Start(NomeFile);        
    }

    private void PreparaDocumento(bool SeEsattiErrati)
    {
        ImpostaFont();
        CreaDocumento();
        InserisciTitolo();

        // Inserisce la data
        MioPdf.Add(new Paragraph(DataOdierna));
        // Inserisce il conteggio esatti errati se selezionato
        if (SeEsattiErrati)
            MioPdf.Add(new Paragraph(EsattiErrati));

        // inserisco una riga vuota
        MioPdf.Add(new Paragraph("    "));
    }

    private void CreaPDFTesto(bool SeEsattiErrati)
    {
        PreparaDocumento(SeEsattiErrati);

        // Inserisco le righe che si trovano nell'array dedicato
        InserisciRighe();

        // Chiude il documento
        MioPdf.Close();
        // facciamo partire il programma di default che apre PDF
        Process.Start(NomeFile);
    }

    private void ImpostaFont()
    {
        // Text is encoded as CP1252, so characters outside that code page cannot be shown.
        MioFontDiBase = BaseFont.CreateFont(@"Helvetica", BaseFont.CP1252, BaseFont.NOT_EMBEDDED);

        FontTitolo = new Font(MioFontDiBase, 20, Font.ITALIC, BaseColor.RED);

        FontSottoTitolo = new Font(MioFontDiBase, 16, Font.ITALIC, BaseColor.RED);

        FontTabella = new Font(MioFontDiBase, 12, Font.NORMAL, BaseColor.DARK_GRAY);

        FontIntestazioneTabella = new Font(MioFontDiBase, 12, Font.BOLD, BaseColor.DARK_GRAY);
    }

    private void CreaDocumento()
    {
        // creates a new pdf document with "A4" being as the size
        MioPdf = new Document(PageSize.A4, 7f, 5f,5f, 0f);

        try
        {
            // specify where the pdf document will be stored
            // when this document is saved.
            PdfWriter.GetInstance(MioPdf, new FileStream(NomeFile, FileMode.Create));            
        }
        catch (Exception Errore)
        {
            Debug.Log(Errore.ToString());
            throw;
        }
        
        // Must be open before any Add; PreparaDocumento adds content right after this.
        MioPdf.Open();
    }

    private void InserisciTitolo()
    {
        // Titolo
        Paragraph Titolo = new Paragraph(StringaTradotta(TitoloAttivita), FontTitolo);

        // Imposto il titolo al centro della pagina
        Titolo.Alignment = Element.ALIGN_CENTER;
        MioPdf.Add(Titolo);

        // Se specificato anche il sottotitolo (facoltativo)
        if(SottoTitolo != "")
        {
            Paragraph SottoTitolo = new Paragraph(this.SottoTitolo, FontSottoTitolo);
            // Imposto il titolo al centro della pagina
            SottoTitolo.Alignment = Element.ALIGN_CENTER;
            MioPdf.Add(SottoTitolo);
        }
    }

    // Restituisce la stringa tradotta in base alla localizzazione
    private string StringaTradotta(string key)
    {
        return LocalisationManager.instance.GetLocalisedValue(key);
    }

    private void InserisciRighe()
    {
        for (int i=0; i < ListaRighe.Count; i++)
            MioPdf.Add(new Paragraph(ListaRighe[i]));
    }

    public void InserisciRigaReport(string StringaRiga)
    {
        ListaRighe.Add(StringaRiga);
    }

    public void SvuotaArrayReport()
    {
        ListaRighe.Clear();
    }

    private void RecuperaNomiCartelle()
    {
        GestoreCartelle.GestisciCartelle();
        NomeCartellaFileTemporanei = GestoreCartelle.GetPathCartellaFileTemporanei();
        NomeCartellaReport = GestoreCartelle.GetPathCartellaReport();
    }

    private void RicavaDati(bool SeEsattiErrati)
    {

        Oggi = DateTime.Today;
        // "D" is the current culture's long date pattern.
        DataOdierna = Oggi.ToString("D");

        NomeFile = RicavaNomeFile();

        // Inserisce il report conteggio esatti errati
        if (SeEsattiErrati)
            EsattiErrati = RicavaEsattiErrati();
    }

    private string RicavaNomeFile()
    {
        // setto il nome da associare al file std
        string NomeStandard = Oggi.Year.ToString() + "_" + Oggi.Month.ToString() + "_" + Oggi.Day.ToString() + "_";
        // Inizializzo il contatore del numero di file con stesso nome
        int ContatoreNumeroFile = 1;
        // lo trasformo in stringa che va aggiunta alla stringa standard
        string NomeDaAssegnareFile = NomeStandard + ContatoreNumeroFile.ToString() + ".pdf";
        string NomeFileCompleto = Path.Combine(NomeCartellaReport, NomeDaAssegnareFile);
        // se il nome usato per il salvataggio è già usato incremento il contatore e verifico di nuovo
        while( File.Exists(NomeFileCompleto))
        {
            ++ContatoreNumeroFile;
            NomeDaAssegnareFile = NomeStandard + ContatoreNumeroFile.ToString() + ".pdf";
            NomeFileCompleto = Path.Combine(NomeCartellaReport, NomeDaAssegnareFile);

        }

        return NomeFileCompleto;
    }

    private string RicavaEsattiErrati()
    {
        // Needs an object named EsattoErrato in the scene carrying that component; Find only
        // returns active objects.
        EsattoErrato ScriptEsatto = GameObject.Find("EsattoErrato").GetComponent<EsattoErrato>();
        int ConteggioEsatti = ScriptEsatto.GetConteggioEsatti();
        int ConteggioErrati = ScriptEsatto.GetConteggioErrati();

        string EsattiTradotto = StringaTradotta("feedback_esattoErrato_esatti") + " ";
        string ErratiTradotto = StringaTradotta("feedback_esattoErrato_errati") + " ";
        string StringaEsattiErrati = EsattiTradotto + ConteggioEsatti.ToString() + " - " + ErratiTradotto + ConteggioErrati.ToString();

        return StringaEsattiErrati;
    }

    //TABELLA
    // crea File PDF con intestazione e dati per report
    public void CreaPDF(bool SeEsattiErrati)
    {
        RecuperaNomiCartelle();
        RicavaDati(SeEsattiErrati);

        // Prepara il documento
        PreparaDocumento(SeEsattiErrati);
    }

    public void PreparaTabella(int QuanteColonne, float[] LarghezzaColonne)
    {
        // specifica con quanti campi inizia la tabella largezzaTabella
        TabellaPersonale = new PdfPTable(QuanteColonne);

        // imposta la larghezza di ogni campo
        TabellaPersonale.SetWidths(LarghezzaColonne);
    }

    public void InserisciStringaTesto(string Stringa)
    {
        MioPdf.Add(new Paragraph(Stringa));
    }

    //gli passo la stringa da inserire nella cella e se è in grassetto oppure no
    public void InserisciCellaTesto(string Stringa, bool Grassetto = false)
    {        
        
        Paragraph Cella = new Paragraph(Stringa, FontTabella);

        // Bold swaps in the header font; the text stays the same.
        if(Grassetto)        
            Cella = new Paragraph(Stringa, FontIntestazioneTabella);

        TabellaPersonale.AddCell(Cella);        
    }

    // Completa il PDF con la tabella
    public void CompletaDocumento()
    {
        // The table is added only here, so its cells come after any text already added with
        // InserisciStringaTesto.
        MioPdf.Add(TabellaPersonale);

        // Chiude il documento
        MioPdf.Close();

        // facciamo partire il programma di default che apre PDF
        Process.Start(NomeFile);
    }
}
