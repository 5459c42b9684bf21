// Avvio, lingue, impostazioni generali e navigazione tra le scene
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests for startup, language choice, general settings and scene navigation. Each test either
/// starts the real game with Avvia, which lands on the Menu scene, or builds a scene inline. It
/// then checks the results through scene objects, PlayerPrefs and the user data folder.
/// </summary>
public class AvvioTest : Partita
{
    [Fact]
    public void Avvio_CreaLeCartelleCaricaLaLinguaEPassaAlMenu()
    {
        Avvia();

        // Startup must have created all three subfolders under the user data path before the menu
        // is shown.
        Assert.All(new[] { "tmp", "Report", "Feedback" }, c => Assert.True(Directory.Exists(Path.Combine(DatiUtente, c))));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("Linea dei numeri", Testo("Titolo"));
        // A reference to the localisation singleton is kept across the switch to the game scene.
        // This checks that the same instance survives the scene load instead of being replaced.
        LocalisationManager manager = LocalisationManager.instance;
        Esegui("clic Gioca");
        Assert.Same(manager, LocalisationManager.instance);
        // Unity objects overload the bool conversion, so this also checks that the kept instance
        // has not been destroyed.
        Assert.True(manager);
    }

    [Fact]
    public void LocalisationLoader_CaricaLaLinguaEPassaOltreSenzaCartelle()
    {
        // The scene is assembled by hand: a LocalisationManager that supports only Italian, and
        // one object carrying both LocalisationLoader and SceneLoader, so the loader can move on
        // by itself.
        Player.AddScene("Carica", () =>
        {
            new GameObject("Lingue", typeof(LocalisationManager)).GetComponent<LocalisationManager>()
                .Con("lingueSupportate", new[] { new LanguageFlag { languageID = "it" } });
            new GameObject("Loader", typeof(LocalisationLoader), typeof(SceneLoader));
        });
        Player.AddScene("Dopo", () => { });
        Player.LoadFirstScene();
        // A third of a second of play is enough for the loader to finish loading and switch to the
        // next registered scene, Dopo.
        Player.Run(0.3f);

        Assert.Equal("Dopo", SceneManager.GetActiveScene().name);
        Assert.Equal("Gioca", LocalisationManager.instance.GetLocalisedValue("menu_gioca"));
        // No folder step runs here, so the user data path must still not exist; loading the
        // language alone must not create it.
        Assert.False(Directory.Exists(DatiUtente));
    }

    /// <summary>
    /// The cases show the resolution order. A saved preference wins over the system culture: en
    /// saved with it-IT gives English. Without one, a supported culture is used: en-US gives
    /// English. An unsupported culture such as fr-FR falls back to the Italian default.
    /// </summary>
    [Theory]
    [InlineData("en", "it-IT", "Number line")]
    [InlineData(null, "en-US", "Number line")]
    [InlineData(null, "fr-FR", "Linea dei numeri")]
    public void Lingua_PreferenzaSalvataPoiSistemaPoiPredefinita(string salvata, string cultura, string titolo)
    {
        if (salvata != null)
        {
            SalvaPreferenza("Language", salvata);
        }
        // The culture is set before Avvia so that the startup language choice sees it.
        CultureInfo.CurrentCulture = new CultureInfo(cultura);
        Avvia();

        Assert.Equal(titolo, Testo("Titolo"));
    }

    [Fact]
    public void TestoLocalizzato_ChiaveMaiuscolettoETestoDalCampo()
    {
        Avvia();
        // An unknown key is expected to stay on screen as the key itself.
        TextMeshProUGUI assente = Testo("Assente", "chiave_assente", false, false);
        // With getKeyFromTextField the key is read from the text, so it is written in after
        // creation and resolved on the next frame.
        TextMeshProUGUI dalCampo = Testo("DalCampo", "", true, false);
        dalCampo.text = "menu_esci";
        TextMeshProUGUI automatico = Testo("Automatico", "", true, true);
        automatico.text = "menu_info";
        Player.Frame(0.1f);
        // The automatic text changes key between two frames. Only a text with
        // textCanChangeAutomatically is expected to follow the latest key, ending as Gioca.
        automatico.text = "menu_gioca";
        Player.Frame(0.1f);

        Assert.Equal("chiave_assente", assente.text);
        Assert.Equal("Esci", dalCampo.text);
        Assert.Equal("Gioca", automatico.text);
        Esegui("clic Maiuscoletto");
        Assert.Equal(FontStyles.SmallCaps, Componente<TMP_Text>("Titolo").fontStyle);

        // Loading a language with no file is expected to log a "Cannot find file" message. After
        // that, a refresh of the title shows its raw key.
        LocalisationManager.instance.LoadLanguageFile("de");
        Trova("Titolo").GetComponent<LocalisedText>().RefreshText();
        Assert.Contains("Cannot find file", Uscita);
        Assert.Equal("lineanumeri_titolo", Testo("Titolo"));
    }

    /// <summary>
    /// Builds a detached TextMeshProUGUI with a LocalisedText. Con sets the key,
    /// getKeyFromTextField and textCanChangeAutomatically fields, so each case controls where the
    /// key comes from and whether the text refreshes itself.
    /// </summary>
    static TextMeshProUGUI Testo(string nome, string chiave, bool dalCampo, bool automatico)
    {
        GameObject oggetto = new GameObject(nome, typeof(TextMeshProUGUI));
        oggetto.AddComponent<LocalisedText>().Con("key", chiave).Con("getKeyFromTextField", dalCampo).Con("textCanChangeAutomatically", automatico);
        return oggetto.GetComponent<TextMeshProUGUI>();
    }

    [Fact]
    public void Impostazioni_HannoEffettoSubitoETornanoAlProssimoAvvio()
    {
        Avvia();
        // 1.5 is above the slider range, and the listener volume is expected to end at 1.
        Esegui("valore Volume 1.5");
        Assert.Equal(1f, AudioListener.volume);
        Esegui("valore Volume 0.3");
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(new[] { "it", "en" }, Componente<TMP_Dropdown>("Lingua").options.Select(o => o.text));
        // The background dropdown lists localisation keys. After switching to English its options
        // are expected to be rebuilt in a different order, with prato first.
        Assert.Equal(new[] { "sfondo_cielo", "sfondo_prato" }, Componente<TMP_Dropdown>("Sfondo").options.Select(o => o.text));
        Esegui("valore Lingua 1");
        Assert.Equal("Number line", Testo("Titolo"));
        Assert.Equal(new[] { "sfondo_prato", "sfondo_cielo" }, Componente<TMP_Dropdown>("Sfondo").options.Select(o => o.text));
        // After the reorder, index 1 picks sfondo_cielo, which is the background the restart
        // checks for.
        Esegui("valore Sfondo 1", "clic Maiuscoletto", "clic Salva");

        // Player.Reset discards the running game. The second Avvia is then expected to restore
        // volume, language, small caps and background from the saved preferences.
        Player.Reset();
        Avvia();
        Assert.Equal(0.3f, Componente<Slider>("Volume").value);
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal("Number line", Testo("Titolo"));
        Assert.Equal(FontStyles.SmallCaps, Componente<TMP_Text>("Titolo").fontStyle);
        Assert.True(Trova("SfondoCielo(Clone)"));
        Assert.Null(Trova("SfondoPrato(Clone)"));
    }

    [Fact]
    public void Sfondo_SconosciutoTornaAlPredefinitoOAlPrimo()
    {
        // An unknown saved background is expected to fall back to prato, the default.
        SalvaPreferenza("Sfondo", "sfondo_luna");
        Avvia();
        Assert.True(Trova("SfondoPrato(Clone)"));

        Player.Reset();
        // A loader whose list holds neither the saved nor a default name is expected to
        // instantiate the first entry.
        AvviaScena(() => new GameObject("Sfondi", typeof(BackgroundLoader)).GetComponent<BackgroundLoader>().Con("sfondiSupportati", new[]
        {
            new BackgroundData { backgroundPrefab = Player.MakeAsset(new GameObject("Primo")), backgroundNameID = "primo" },
            new BackgroundData { backgroundPrefab = Player.MakeAsset(new GameObject("Secondo")), backgroundNameID = "secondo" }
        }));
        Assert.True(Trova("Primo(Clone)"));
    }

    [Fact]
    public void Reset_CancellaLePreferenzeERiparteDallaScena0()
    {
        Avvia();
        // The language is saved first, so Reset has a stored key to delete.
        Esegui("valore Lingua 1", "clic Salva");
        LocalisationManager vecchio = LocalisationManager.instance;
        // Reset is expected to clear PlayerPrefs, reload from scene 0 with a new localisation
        // manager, and so show the Italian title again.
        Esegui("clic Reset");

        Assert.False(PlayerPrefs.HasKey("Language"));
        Assert.NotSame(vecchio, LocalisationManager.instance);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("Linea dei numeri", Testo("Titolo"));
    }

    [Fact]
    public void AperturaDiFileECartelle_AlPercorsoCheLaChiamataIndica()
    {
        Avvia();
        // Info opens the instructions PDF, and the two folder buttons open the report and feedback
        // folders; none of them may leave the Menu scene.
        Esegui("clic Info", "clic CartellaReport", "clic CartellaFeedback");

        Assert.Contains("Linea dei numeri", TestoPdf(Path.Combine(Application.streamingAssetsPath, "Indicazioni", "LineaNumeri", "lineadeinumeri.pdf")));
        Assert.True(Directory.Exists(GestoreCartelle.GetPathCartellaReport()));
        Assert.True(Directory.Exists(GestoreCartelle.GetPathCartellaFeedback()));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Scene_AvantiPerNomeAndataERitornoRiavvioEChiusura()
    {
        Avvia();
        Esegui("clic Gioca");
        // ApriScenaERitorna opens the named scene and remembers the current one, so
        // TornaScenaPrecedente can go back to LineaNumeri.
        SceneLoader caricatore = Object.FindObjectOfType<SceneLoader>();
        caricatore.ApriScenaERitorna("Menu");
        Player.Frame(0.1f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // The loader is looked up again after each scene change rather than reusing the earlier
        // reference.
        Object.FindObjectOfType<SceneLoader>().TornaScenaPrecedente();
        Player.Frame(0.1f);
        Assert.Equal("LineaNumeri", SceneManager.GetActiveScene().name);
        // RestartGame goes back through the Caricamento scene, which moves on to Menu within half
        // a second.
        Object.FindObjectOfType<SceneLoader>().RestartGame();
        Player.Frame(0.1f);
        Assert.Equal("Caricamento", SceneManager.GetActiveScene().name);
        Player.Run(0.5f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Esegui("clic Esci");
        // Esci is expected to request application quit, which the test reads from
        // Player.QuitRequested.
        Assert.True(Player.QuitRequested);
    }
}
