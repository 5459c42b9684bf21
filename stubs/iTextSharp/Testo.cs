// Sostituto di iTextSharp (il registro NuGet non lo serve): solo i membri che gli script chiamano.
// Il PDF vero lo scrive PdfPig; i caratteri sono DejaVu Sans di Debian (fonts-dejavu-core ed -extra),
// perché l'Helvetica Standard-14 di PdfPig non sa scrivere à ed è.
using System.IO;
using iTextSharp.text.pdf;

namespace iTextSharp.text
{
    public interface IElement { }

    public class Rectangle
    {
        public float Width { get; }
        public float Height { get; }
        public Rectangle(float urx, float ury) { Width = urx; Height = ury; }
    }

    public static class PageSize
    {
        public static readonly Rectangle A4 = new Rectangle(595, 842);
    }

    public static class Element
    {
        public const int ALIGN_CENTER = 1;
    }

    public class BaseColor
    {
        internal static readonly BaseColor BLACK = new BaseColor(0, 0, 0);
        public static readonly BaseColor RED = new BaseColor(255, 0, 0);
        public static readonly BaseColor DARK_GRAY = new BaseColor(64, 64, 64);
        internal readonly byte R, G, B;
        public BaseColor(int red, int green, int blue) { R = (byte)red; G = (byte)green; B = (byte)blue; }
    }

    public class Font
    {
        public const int NORMAL = 0;
        public const int BOLD = 1;
        public const int ITALIC = 2;
        internal static readonly Font Predefinito = new Font(null, 12, NORMAL, BaseColor.BLACK);
        internal readonly float Dimensione;
        internal readonly int Stile;
        internal readonly BaseColor Colore;

        /// <summary>
        /// bf is ignored: the face always comes from the DejaVu Sans file that File picks by style,
        /// whereas iTextSharp draws with the given BaseFont.
        /// </summary>
        public Font(BaseFont bf, float size, int style, BaseColor color)
        {
            Dimensione = size;
            Stile = style;
            Colore = color;
        }

        internal string File => "/usr/share/fonts/truetype/dejavu/DejaVuSans" + new[] { "", "-Bold", "-Oblique", "-BoldOblique" }[Stile & 3] + ".ttf";
    }

    public class Paragraph : IElement
    {
        internal readonly string Testo;
        internal readonly Font Font;
        public int Alignment { get; set; }

        public Paragraph(string str) : this(str, Font.Predefinito) { }
        public Paragraph(string str, Font font) { Testo = str ?? ""; Font = font; }
    }

    public class Image : IElement
    {
        internal byte[] Png;
        internal int Larghezza, Altezza;

        // Solo PNG: larghezza e altezza stanno nell'intestazione IHDR
        public static Image GetInstance(string filename)
        {
            byte[] dati = System.IO.File.ReadAllBytes(filename);
            return new Image { Png = dati, Larghezza = IntBE(dati, 16), Altezza = IntBE(dati, 20) };
        }

        static int IntBE(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
    }
}

namespace iTextSharp.text.pdf
{
    public class BaseFont
    {
        public const string CP1252 = "Cp1252";
        public const bool NOT_EMBEDDED = false;

        public static BaseFont CreateFont(string name, string encoding, bool embedded) => new BaseFont();
    }

    public class PdfWriter
    {
        public static PdfWriter GetInstance(Document document, Stream os)
        {
            document.Flusso = os;
            return new PdfWriter();
        }
    }
}
