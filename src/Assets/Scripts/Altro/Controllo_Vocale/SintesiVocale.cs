using UnityEngine;
using UnityEngine.UI;
using SpeechLib;

public class SintesiVocale
{
    static SpVoice MiaVoce;
        

    public static void CreaVoce()
    {
        // Creo la voce sintetica
        MiaVoce = new SpVoiceClass();

        
    }

    public static void Parla(string TestoDaRiprodurre)
    {
        // Imposto la pronuncia della stringa passata come parametro
        MiaVoce.Speak(TestoDaRiprodurre, SpeechVoiceSpeakFlags.SVSFlagsAsync);
    }

    public static void SelezionaVoce(SpObjectToken QualeVoce)
    {
        // Assegnazione di una voce installata
        MiaVoce.Voice = QualeVoce;
        

    }

    public static void ImpostaVelocita(int Velocita)
    {
        MiaVoce.Rate = Velocita;
    }

    
    // ***** Comandi di controllo riproduzione ******
    public static void Pausa()
    {
        MiaVoce.Pause();
    }

    public static void Riprendi()
    {
        MiaVoce.Resume();
    }

    public static void InterrompiRiproduzione()
    {

        // per fermare la lettura devo inviare una stringa vuota non spedendo eccezioni se non è in corso nessuna lettura...
        try
        {
            MiaVoce.Speak("", SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak);
        }
        catch { }
        
    }


    private static void ElencaVociInstallate()
    {
        // Otteniamo le informazioni relative all'elenco delle installazioni relative a TTS e SR
        SpObjectTokenCategory token = new SpObjectTokenCategory();

        // imposto la categoria di interesse che nel caso dello Sp è questa...
        token.SetId(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Voices", false);

        // e richiedo le voci installate
        ISpeechObjectTokens Voci = token.EnumerateTokens(null, null);
        int IndiceVoce = 0;

        // Ora percorro tutte le voci installate                    
        foreach (SpObjectToken SingolaVoce in Voci)
        {
            IndiceVoce++;                
        }

    }


    
        

   
}
