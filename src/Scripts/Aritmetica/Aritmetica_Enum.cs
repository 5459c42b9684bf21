/// <summary>
/// Groups the enumerations used by the arithmetic code: three abacus colouring modes, nine bead
/// colours, bar indexes for a six-bar abacus and for a period, four mark styles and two period
/// kinds.
/// </summary>
public class Aritmetica_Enum
{
    public enum COLORI_ABACO { COLORE_UNICO = 0, COLORATO_CIFRE = 1, COLORATO_PERIODI = 2 }
    public enum COLORI_PALLINE { LEGNO = 0, U = 1, DA = 2, H = 3, UK = 4, DAK = 5, HK = 6, PER_U = 7, PER_K = 8 }
    public enum QUALE_BARRA_ABACO6 { HK = 0, DAK = 1, UK = 2, H = 3, DA = 4, U = 5 }
    public enum QUALE_BARRA_PERIODO { H = 0, DA = 1, U = 2}
    public enum TIPO_MARCHE { COLORATE = 0, NERE = 1, PERIODI = 2, NASCOSTE = 3 }
    public enum TIPO_PERIODO { MIGLIAIA = 0, SEMPLICE = 1 }
}
