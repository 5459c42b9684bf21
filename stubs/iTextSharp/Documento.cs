// Sostituto di iTextSharp: il documento e la tabella, impaginati e scritti con PdfPig.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iTextSharp.text.pdf;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;

namespace iTextSharp.text
{
    // Il testo scorre giù per la pagina dentro i margini e continua su pagine nuove
    public class Document
    {
        const double Interlinea = 1.5;
        const double Imbottitura = 2;

        readonly Rectangle formato;
        readonly float sinistro, destro, superiore, inferiore;
        readonly Dictionary<string, PdfDocumentBuilder.AddedFont> caratteri = new Dictionary<string, PdfDocumentBuilder.AddedFont>();
        internal Stream Flusso;
        PdfDocumentBuilder costruttore;
        PdfPageBuilder pagina;
        double y;

        public Document(Rectangle pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            formato = pageSize;
            sinistro = marginLeft;
            destro = marginRight;
            superiore = marginTop;
            inferiore = marginBottom;
        }

        double Larghezza => formato.Width - sinistro - destro;

        public void Open()
        {
            costruttore = new PdfDocumentBuilder();
            NuovaPagina();
        }

        public bool Add(IElement element)
        {
            // An Image added straight to the document is ignored here, although iTextSharp would
            // place it. Only Paragraph and PdfPTable are laid out, and true is returned either
            // way.
            if (element is Paragraph paragrafo)
            {
                foreach (string riga in Righe(paragrafo.Testo, paragrafo.Font, Larghezza))
                {
                    double interlinea = paragrafo.Font.Dimensione * Interlinea;
                    FaiSpazio(interlinea);
                    y -= interlinea;
                    double rientro = paragrafo.Alignment == Element.ALIGN_CENTER ? (Larghezza - Misura(riga, paragrafo.Font)) / 2 : 0;
                    Scrivi(riga, paragrafo.Font, sinistro + rientro, y);
                }
            }
            if (element is PdfPTable tabella)
            {
                AggiungiTabella(tabella);
            }
            return true;
        }

        public void Close()
        {
            // Nothing reaches the stream before this point. The whole PDF is built by PdfPig at
            // Close, written to the stream that PdfWriter.GetInstance stored, and the stream is
            // disposed, whereas iTextSharp writes finished pages as it goes.
            byte[] pdf = costruttore.Build();
            Flusso.Write(pdf, 0, pdf.Length);
            Flusso.Dispose();
        }

        void NuovaPagina()
        {
            pagina = costruttore.AddPage(formato.Width, formato.Height);
            y = formato.Height - superiore;
        }

        void FaiSpazio(double altezza)
        {
            if (y - altezza < inferiore)
            {
                NuovaPagina();
            }
        }

        PdfDocumentBuilder.AddedFont Carattere(Font font)
        {
            if (!caratteri.TryGetValue(font.File, out PdfDocumentBuilder.AddedFont carattere))
            {
                carattere = caratteri[font.File] = costruttore.AddTrueTypeFont(File.ReadAllBytes(font.File));
            }
            return carattere;
        }

        double Misura(string testo, Font font)
        {
            var lettere = pagina.MeasureText(testo, font.Dimensione, new PdfPoint(0, 0), Carattere(font));
            return lettere.Count == 0 ? 0 : lettere[lettere.Count - 1].EndBaseLine.X - lettere[0].StartBaseLine.X;
        }

        // Va a capo tra una parola e l'altra per stare nella larghezza data
        List<string> Righe(string testo, Font font, double larghezza)
        {
            List<string> righe = new List<string>();
            string riga = null;
            foreach (string parola in testo.Split(' '))
            {
                string prova = riga == null ? parola : riga + " " + parola;
                if (riga != null && Misura(prova, font) > larghezza)
                {
                    righe.Add(riga);
                    riga = parola;
                }
                else
                {
                    riga = prova;
                }
                // Una parola più larga della colonna va a capo tra una lettera e l'altra
                while (riga.Length > 1 && Misura(riga, font) > larghezza)
                {
                    int lettere = riga.Length - 1;
                    while (lettere > 1 && Misura(riga.Substring(0, lettere), font) > larghezza)
                    {
                        lettere--;
                    }
                    righe.Add(riga.Substring(0, lettere));
                    riga = riga.Substring(lettere);
                }
            }
            righe.Add(riga);
            return righe;
        }

        void Scrivi(string testo, Font font, double x, double linea)
        {
            pagina.SetTextAndFillColor(font.Colore.R, font.Colore.G, font.Colore.B);
            pagina.AddText(testo, font.Dimensione, new PdfPoint(x, linea), Carattere(font));
        }

        // Tabella larga l'80% dello spazio, centrata, con le colonne in proporzione alle larghezze date
        void AggiungiTabella(PdfPTable tabella)
        {
            double[] colonne = tabella.Larghezze.Select(l => Larghezza * 0.8 * l / tabella.Larghezze.Sum()).ToArray();
            foreach (object[] riga in tabella.Righe)
            {
                double altezza = riga.Select((cella, i) => Cella(cella, 0, 0, colonne[i] - 2 * Imbottitura, false)).Max() + 2 * Imbottitura;
                FaiSpazio(altezza);
                double x = sinistro + Larghezza * 0.1;
                for (int i = 0; i < riga.Length; i++)
                {
                    pagina.DrawRectangle(new PdfPoint(x, y - altezza), colonne[i], altezza, 0.5, false);
                    Cella(riga[i], x + Imbottitura, y - Imbottitura, colonne[i] - 2 * Imbottitura, true);
                    x += colonne[i];
                }
                y -= altezza;
            }
        }

        // Restituisce l'altezza del contenuto della cella; lo disegna se richiesto
        double Cella(object cella, double x, double alto, double larghezza, bool disegna)
        {
            if (cella is Image immagine)
            {
                double scala = Math.Min(1, larghezza / immagine.Larghezza);
                double altezza = immagine.Altezza * scala;
                if (disegna)
                {
                    pagina.AddPng(immagine.Png, new PdfRectangle(x, alto - altezza, x + immagine.Larghezza * scala, alto));
                }
                return altezza;
            }
            Paragraph paragrafo = (Paragraph)cella;
            double linea = alto;
            foreach (string riga in Righe(paragrafo.Testo, paragrafo.Font, larghezza))
            {
                linea -= paragrafo.Font.Dimensione * Interlinea;
                if (disegna)
                {
                    Scrivi(riga, paragrafo.Font, x, linea);
                }
            }
            return alto - linea;
        }
    }
}

namespace iTextSharp.text.pdf
{
    public class PdfPTable : IElement
    {
        readonly int colonne;
        readonly List<object> corrente = new List<object>();
        internal readonly List<object[]> Righe = new List<object[]>();
        internal float[] Larghezze;

        /// <summary>
        /// TotalWidth is stored but never used by the layout, which always makes the table 80% of
        /// the text width, as iTextSharp does when LockedWidth is not set.
        /// </summary>
        public float TotalWidth { get; set; }

        public PdfPTable(int numColumns)
        {
            colonne = numColumns;
            Larghezze = Enumerable.Repeat(1f, numColumns).ToArray();
        }

        public void SetWidths(float[] relativeWidths) => Larghezze = relativeWidths;

        public void AddCell(Paragraph phrase) => Aggiungi(phrase);

        public void AddCell(Image image) => Aggiungi(image);

        // Una riga entra nella tabella solo quando è piena
        void Aggiungi(object cella)
        {
            corrente.Add(cella);
            if (corrente.Count == colonne)
            {
                Righe.Add(corrente.ToArray());
                corrente.Clear();
            }
        }
    }
}
