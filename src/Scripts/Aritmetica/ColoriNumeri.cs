public class ColoriNumeri
{

    //quel #FFFFFF è la struttura di colorazione testo, così: <#FF4444>esempio</color>"
    //Grigio #303030
    public const string GRIGIO = "<#303030>";

    //Periodo Semplice #0022AD
    public const string PERIODO_SEMPLICE = "<#0022AD>";

    // Periodo Migliaia #E2BD00
    public const string PERIODO_MIGLIAIA = "<#E2BD00>";
        
    //Periodo Milioni #009B0E
    public const string PERIODO_MILIONI = "<#009B0E>";

    //Periodo Miliardi #A300FF
    public const string PERIODO_MILIARDI = "<#A300FF>";

    //Cifra U #0000FF
    public const string CIFRA_U = "<#0000FF>";

    //Cifra DA #FF0000
    public const string CIFRA_DA = "<#FF0000>";

    //Cifra H #2D9600
    public const string CIFRA_H = "<#2D9600>";

    //Cifra UK #0088FF
    public const string CIFRA_UK = "<#0088FF>";

    //Cifra DAK #FF7C00
    public const string CIFRA_DAK= "<#FF7C00>";

    //Cifra HK #2DD500
    public const string CIFRA_HK = "<#2DD500>";

    //closing
    public const string CHIUDI_COLORE = "</color>";


    //-------------------------- IMPOSTAZIONE VALORI --------------------------
    public static string[] COLORI_PERIODI = new string[4];
    public static string[] COLORI_CIFRE = new string[6];
    
    public static void ImpostaValori()
    {
        //assegnazione colori
        COLORI_PERIODI[0] = PERIODO_SEMPLICE;
        COLORI_PERIODI[1] = PERIODO_MIGLIAIA;
        COLORI_PERIODI[2] = PERIODO_MILIONI;
        COLORI_PERIODI[3] = PERIODO_MILIARDI;

        COLORI_CIFRE[0] = CIFRA_U;
        COLORI_CIFRE[1] = CIFRA_DA;
        COLORI_CIFRE[2] = CIFRA_H;
        COLORI_CIFRE[3] = CIFRA_UK;
        COLORI_CIFRE[4] = CIFRA_DAK;
        COLORI_CIFRE[5] = CIFRA_HK;
    }
    
    public static string TestoColorato(string Testo, string Colore)
    {
        return Colore + Testo + CHIUDI_COLORE;
    }

    
}
