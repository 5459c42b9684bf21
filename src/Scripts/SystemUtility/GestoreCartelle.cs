/*
 * Holds the paths of a user-data folder under the streaming assets folder and of its three
 * subfolders, creates any that are missing, and empties the temporary one. Other scripts call
 * GestisciCartelle before writing files and read the paths through the getters. It also lists the
 * image files found in a given folder.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class GestoreCartelle
{
    private const string NOME_CARTELLA_DATI_UTENTE = "DatiUtente";

    // Cartelle DatiUtente, si concatenano a PathCartellaDatiUtente
    private const string NOME_CARTELLA_FILE_TEMPORANEI = "tmp";
    private const string NOME_CARTELLA_REPORT = "Report";
    private const string NOME_CARTELLA_FEEDBACK = "Feedback";

    /// <summary>
    /// These static paths are computed once, when the class is first used, and stay fixed for the
    /// whole run.
    /// </summary>
    private static string PathCartellaDatiUtente = Path.Combine(Application.streamingAssetsPath, NOME_CARTELLA_DATI_UTENTE);
    private static string PathCartellaFileTemporanei = Path.Combine(PathCartellaDatiUtente, NOME_CARTELLA_FILE_TEMPORANEI);
    private static string PathCartellaReport = Path.Combine(PathCartellaDatiUtente, NOME_CARTELLA_REPORT);
    private static string PathCartellaFeedback = Path.Combine(PathCartellaDatiUtente, NOME_CARTELLA_FEEDBACK);

    public static void GestisciCartelle()
    {
        ControllaCartelle();
    }

    private static void ControllaCartelle()
    {
        // Each folder is created only when it is missing, so existing folders and their contents
        // are left untouched.
        if (!Directory.Exists(PathCartellaDatiUtente))
            Directory.CreateDirectory(PathCartellaDatiUtente);

        if (!Directory.Exists(PathCartellaFileTemporanei))
            Directory.CreateDirectory(PathCartellaFileTemporanei);

        if (!Directory.Exists(PathCartellaReport))
            Directory.CreateDirectory(PathCartellaReport);

        if (!Directory.Exists(PathCartellaFeedback))
            Directory.CreateDirectory(PathCartellaFeedback);
    }

    public static void EliminaFileTemporanei()
    {
        DirectoryInfo cartellaFileTemporanei = new DirectoryInfo(PathCartellaFileTemporanei);
        // The search is recursive, so files in nested folders are deleted too, but the folders
        // themselves remain.
        FileInfo[] fileTemporanei = cartellaFileTemporanei.GetFiles("*.*", SearchOption.AllDirectories);

        foreach (FileInfo item in fileTemporanei)
        {
            // Each deletion is isolated, so a file that cannot be deleted is skipped and the loop
            // goes on with the rest.
            try
            {
                File.Delete(item.FullName);
            }
            catch
            {
                //Se c'è anche un solo file in uso sulla cartella risulterà come non svuotata
            }
        }
    }

    public static string GetPathCartellaDatiUtente()
    {
        return PathCartellaDatiUtente;
    }

    public static string GetPathCartellaFileTemporanei()
    {
        return PathCartellaFileTemporanei;
    }

    public static string GetPathCartellaReport()
    {
        return PathCartellaReport;
    }

    public static string GetPathCartellaFeedback()
    {
        return PathCartellaFeedback;
    }

    /// <summary>
    /// Returns bare file names, not full paths, with every .png file listed before every .jpg one;
    /// a folder with no matches gives an empty list.
    /// </summary>
    public static List<string> ElencoFileImgCartella(string Percorso)
    {
        List<string> Elenco = new List<string>();

        DirectoryInfo info = new DirectoryInfo(Percorso);
        FileInfo[] fileInfo = info.GetFiles("*.png");
        foreach (FileInfo file in fileInfo)
        {
            Elenco.Add(file.Name);
        }

        FileInfo[] fileInfo2 = info.GetFiles("*.jpg");
        foreach (FileInfo file in fileInfo2)
        {
            Elenco.Add(file.Name);
        }
        return Elenco;
    }
}
