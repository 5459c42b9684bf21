/// <summary>
/// Turns a duration in seconds into display text of minutes and seconds, optionally with
/// hundredths, and leaves out the minutes part when the duration is under one minute.
/// </summary>
public class Formati
{
    // Converte input in valori secondi, minuti
    public static string DurataFormattataMS(float Durata)
    {
        string StringaOut = "";

        // Fractions are truncated: 125.678 gives 2 minutes and 5 seconds, shown as 2'   05".
        int Secondi = (int)Durata;
        int Minuti = Secondi / 60;
        Secondi = Secondi % 60;
        if (Minuti >0)
        {
            StringaOut += Minuti.ToString().Trim() +"\'" + "   ";
        } 
        StringaOut += Secondi.ToString("00").Trim() +"\"";
        return StringaOut;
    }

    //converte input in valori secondi, minuti, centesimi
    public static string DurataFormattataMSC(float Durata)
    {
        string StringaOut = "";

        int Secondi = (int)Durata;
        int Minuti = Secondi / 60;
        // The hundredths come from the truncated fraction before the seconds are wrapped, so
        // 125.678 yields 67 and the text 2'   05"   67c.
        int Centesimi = (int)((Durata - Secondi) * 100);
        Secondi = Secondi % 60;
        if (Minuti >0)
        {
            StringaOut += Minuti.ToString().Trim() +"\'" + "   ";
        } 
        StringaOut += Secondi.ToString("00").Trim() +"\"" + "   ";
        StringaOut += Centesimi.ToString("00").Trim() +"c";
        return StringaOut;
    }

}
