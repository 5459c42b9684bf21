public class Formati
{
    // Converte input in valori secondi, minuti
    public static string DurataFormattataMS(float Durata)
    {
        string StringaOut = "";

        int Secondi = (int)Durata;
        int Minuti = Secondi / 60;
        Secondi = Secondi % 60;
        if (Minuti >0)
        {
            var temp =Minuti.ToString().Trim();
            StringaOut += temp +"\'" + "   ";
        } 
        var temp2 =Secondi.ToString("00").Trim();
        StringaOut += temp2 +"\"";
        return StringaOut;
    }

    //converte input in valori secondi, minuti, centesimi
    public static string DurataFormattataMSC(float Durata)
    {
        string StringaOut = "";

        int Secondi = (int)Durata;
        int Minuti = Secondi / 60;
        int Centesimi = (int)((Durata - Secondi) * 100);
        Secondi = Secondi % 60;
        if (Minuti >0)
        {
            var temp =Minuti.ToString().Trim();
            StringaOut += temp +"\'" + "   ";
        } 
        var temp2 =Secondi.ToString("00").Trim();
        StringaOut += temp2 +"\"" + "   ";
        var temp3 =Centesimi.ToString("00").Trim();
        StringaOut += temp3 +"c";
        return StringaOut;
    }

}
