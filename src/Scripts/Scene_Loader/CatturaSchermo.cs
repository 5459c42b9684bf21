/*
 * Saves screenshots as numbered PNG files in the temporary user-data folder, either of the whole
 * screen or of the area covered by a chosen RectTransform. Start must run first, because it
 * creates the folders and stores the folder path and area size that the capture calls reuse. Area
 * capture runs as a coroutine so that pixels are read only after the frame has been rendered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

public class CatturaSchermo : MonoBehaviour
{
    [Header("Da impostare")]
    [Tooltip("Oggetto che determina l'area da catturare")]
    [SerializeField] private RectTransform mioRectTransform;

    private string NomeCartellaFileTemporanei;
    string NomeFile;
    int LarghezzaOggetto;
    int AltezzaOggetto;

    private void Start()
    {
        GestoreCartelle.GestisciCartelle();
        NomeCartellaFileTemporanei = GestoreCartelle.GetPathCartellaFileTemporanei();

        // The size is read only once here, so later resizing of the rect is not reflected in
        // captures.
        LarghezzaOggetto = Convert.ToInt32(mioRectTransform.rect.width);
        AltezzaOggetto = Convert.ToInt32(mioRectTransform.rect.height);
    }

    public void CatturaInteraSchermata()
    {
        NomeFile = RicavaNomeFile();
        ScreenCapture.CaptureScreenshot(NomeFile);
    }

    public void CatturaArea()
    {
        NomeFile = RicavaNomeFile();
        StartCoroutine(AcquisisciArea());
    }

    public IEnumerator AcquisisciArea()
    {
        //attendi fine frame
        yield return new WaitForEndOfFrame();

        //calcola punto basso-sinistra all'interno dell'oggetto
        Vector2 puntoMedio = mioRectTransform.transform.position;
        // Treats the transform position as the area's centre in screen pixels and subtracts
        // integer halves; for example, centre (400, 300) with size 201x100 gives the corner (300,
        // 250).
        float CoordinataX = puntoMedio.x - (LarghezzaOggetto / 2);
        float CoordinataY = puntoMedio.y - (AltezzaOggetto / 2);

        //clone schermata
        Texture2D Screenshot = new Texture2D(LarghezzaOggetto, AltezzaOggetto, TextureFormat.RGB24, false);
        Screenshot.ReadPixels(new Rect(CoordinataX, CoordinataY, LarghezzaOggetto, AltezzaOggetto), 0,0);
        Screenshot.Apply();

        //converti in array di byte, distruggi originale, ricava nome file
        byte[] bytes = Screenshot.EncodeToPNG();
        Destroy(Screenshot);
        // A free name is picked again just before writing, so the file gets the first number that
        // is unused at that moment.
        NomeFile = RicavaNomeFile();

        //scrivi file
        System.IO.File.WriteAllBytes(NomeFile, bytes);
    }


    /// <summary>
    /// Counts up from imm_001.png until it finds a path that does not exist; if imm_001 and imm_002
    /// are present, it returns imm_003.png. Past 999 the number grows to four digits.
    /// </summary>
    private string RicavaNomeFile()
    {
        string prefisso = "imm_";
        int numeroProgressivo = 1;

        string nomeFile = prefisso + numeroProgressivo.ToString("D3") + ".png";
        string percorsoCompleto = Path.Combine(NomeCartellaFileTemporanei, nomeFile);

        while (File.Exists(percorsoCompleto))
        {
            numeroProgressivo++;
            nomeFile = prefisso + numeroProgressivo.ToString("D3") + ".png";
            percorsoCompleto = Path.Combine(NomeCartellaFileTemporanei, nomeFile);
        }

        //restituisci percorso univoco
        return percorsoCompleto;
    }
}
