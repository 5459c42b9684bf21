// Sostituto (stand-in) di SpeechLib, l'interop COM della sintesi vocale SAPI di Windows, che qui
// non c'è: la voce scrive su standard output il testo che pronuncerebbe. Solo i membri chiamati.
using System;
using System.Collections;
using System.Collections.Generic;

namespace SpeechLib
{
    [Flags]
    public enum SpeechVoiceSpeakFlags
    {
        SVSFDefault = 0,
        SVSFlagsAsync = 1,
        SVSFPurgeBeforeSpeak = 2
    }

    public interface SpVoice
    {
        int Rate { get; set; }
        SpObjectToken Voice { get; set; }
        int Speak(string Text, SpeechVoiceSpeakFlags Flags);
        void Pause();
        void Resume();
    }

    public class SpVoiceClass : SpVoice
    {
        // In pausa il parlato asincrono resta in coda fino a Resume
        readonly List<string> inCoda = new List<string>();
        bool inPausa;

        public int Rate { get; set; }
        public SpObjectToken Voice { get; set; }

        public int Speak(string Text, SpeechVoiceSpeakFlags Flags)
        {
            if (Flags.HasFlag(SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak))
            {
                inCoda.Clear();
            }
            if (Text != "")
            {
                inCoda.Add(Text);
            }
            if (!inPausa)
            {
                Resume();
            }
            return 0;
        }

        public void Pause() => inPausa = true;

        public void Resume()
        {
            inPausa = false;
            foreach (string testo in inCoda)
            {
                Console.WriteLine("voce" + (Voice != null ? " " + Voice.Id : "") + " (velocità " + Rate + "): " + testo);
            }
            inCoda.Clear();
        }
    }

    public class SpObjectToken
    {
        public string Id { get; }
        internal SpObjectToken(string id) { Id = id; }
    }

    public interface ISpeechObjectTokens : IEnumerable
    {
        int Count { get; }
    }

    class ElencoToken : List<SpObjectToken>, ISpeechObjectTokens { }

    public class SpObjectTokenCategory
    {
        string categoria;

        public void SetId(string Id, bool CreateIfNotExist) => categoria = Id;

        // La sola voce di questo sostituto
        public ISpeechObjectTokens EnumerateTokens(string RequiredAttributes, string OptionalAttributes) =>
            new ElencoToken { new SpObjectToken(categoria + @"\Tokens\Sostituto") };
    }
}
