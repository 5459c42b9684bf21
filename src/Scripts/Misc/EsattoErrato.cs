/*
 * Shows feedback for right and wrong answers: a face image, a sound and two counters drawn in
 * child text elements. Awake finds the face image, the camera and the counter texts, then swaps in
 * user images from the feedback folder when they exist. Start then styles the texts and shows the
 * counts. Every change to a count ends with AggiornaConteggi, so the texts stay in step with the
 * fields.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EsattoErrato : MonoBehaviour
{
    [Header("Immagini")]
    [Tooltip("Immagine per risposta esatta.")]
    [SerializeField]
    private Sprite faccinaSi;

    [Tooltip("Immagine per risposta errata.")]
    [SerializeField]
    private Sprite faccinaNo;

    [Header("Suoni")]
    [Tooltip("Suono per risposta esatta.")]
    [SerializeField]
    private AudioClip audioSi;

    [Tooltip("Suono per risposta errata.")]
    [SerializeField]
    private AudioClip audioNo;

    [Tooltip("Suono per il termine serie attività.")]
    [SerializeField]
    private AudioClip audioFinito;

    [Header("Testo")]

    [Tooltip("Dimensione del testo.")]
    [SerializeField]
    private float dimensioneFont = 36;

    [Tooltip("Colore del testo.")]
    [SerializeField]
    private Color coloreTesto = Color.green;

    [Tooltip("Font del testo.")]
    [SerializeField]
    private TMP_FontAsset fontAssetTMP;

    [Header("Personalizzazione Utente")]
    [Tooltip("Nome immagine faccina si.")]
    [SerializeField]
    private string nomeImmagineSi = "img_si.png";
    [Tooltip("Nome immagine faccina no.")]
    [SerializeField]
    private string nomeImmagineNo = "img_no.png";

    private int conteggioEsatti = 0;
    private int conteggioErrati = 0;

    private const string NOME_CHILD_FACCINA = "Faccina";
    private const string NOME_CHILD_CONTEGGIO_ESATTI = "ContEsatti";
    private const string NOME_CHILD_CONTEGGIO_ERRATI = "ContErrati";

    private string pathRinforzo;

    private Image myImage;
    private TextMeshProUGUI[] elementiTMP;
    private TextMeshProUGUI contEsattiTMP;
    private TextMeshProUGUI contErratiTMP;
    private Camera myCamera;

    private void Awake()
    {
        pathRinforzo = GestoreCartelle.GetPathCartellaFeedback();

        // Only direct children are checked here; if more than one is named "Faccina", the last one
        // wins.
        foreach (Transform t in transform)
        {
            if(t.name == NOME_CHILD_FACCINA)
            {
                myImage = t.GetComponent<Image>();
            }
        }

        // Sounds are played at this camera's position, so they are heard at the listener's place
        // in the scene.
        myCamera = FindObjectOfType<Camera>();
        TrovaTesti();
        // Runs before the sprite is set below, so a user image is already shown at start.
        ControllaAssetUtente();
        myImage.sprite = faccinaSi;
    }

    private void Start()
    {
        InizializzaTesti();
        AggiornaConteggi();
    }
    
    public void Esatto(bool hoFinito = false, bool Muto = false)
    {
        myImage.sprite = faccinaSi;
        // Muto silences only the sound; the image and the count still change. hoFinito plays the
        // end clip in place of the usual right-answer clip.
        if(!Muto)
        {
            if(!hoFinito)
            {
                AudioSource.PlayClipAtPoint(audioSi, myCamera.transform.position);
            }
            else
            {
                AudioSource.PlayClipAtPoint(audioFinito, myCamera.transform.position);
            }
        }                
        ++conteggioEsatti;
        AggiornaConteggi();
    }

    public void Errato()
    {
        myImage.sprite = faccinaNo;
        AudioSource.PlayClipAtPoint(audioNo, myCamera.transform.position);       
        ++conteggioErrati;
        AggiornaConteggi();
    }

    public void Resetta()
    {        
        myImage.sprite = faccinaSi;
        conteggioEsatti = 0;
        conteggioErrati = 0;
        AggiornaConteggi();
    }

    private void TrovaTesti()
    {
        // Passing true also finds texts on inactive children, so hidden counters are still found
        // and styled.
        elementiTMP = GetComponentsInChildren<TextMeshProUGUI>(true);

        foreach (TextMeshProUGUI tmp in elementiTMP)
        {
            if(tmp.gameObject.name == NOME_CHILD_CONTEGGIO_ESATTI)
            {
                contEsattiTMP = tmp;
            }
            if (tmp.gameObject.name == NOME_CHILD_CONTEGGIO_ERRATI)
            {
                contErratiTMP = tmp;
            }
        }
    }

    private void InizializzaTesti()
    {
        foreach (TextMeshProUGUI tmp in elementiTMP)
        {                     
            // The font is replaced only when one is assigned; size and colour go to every text,
            // the counters included.
            if(fontAssetTMP)
            {
                tmp.font = fontAssetTMP;
            }
            tmp.fontSize = dimensioneFont;
            tmp.color = coloreTesto;
        }
    }

    private void AggiornaConteggi()
    {
        contEsattiTMP.text = conteggioEsatti.ToString();
        contErratiTMP.text = conteggioErrati.ToString();
    }

    private void ControllaAssetUtente()
    {
        RimpiazzaConAssetUtente(ref faccinaSi, nomeImmagineSi);
        RimpiazzaConAssetUtente(ref faccinaNo, nomeImmagineNo);
    }

    private void RimpiazzaConAssetUtente(ref Sprite daRimpiazzare, string nomeFileInRinforzo)
    {
        byte[] bytes;
        try
        {
            // Only a missing file is handled here, and it leaves the default sprite in place.
            bytes = File.ReadAllBytes(Path.Combine(pathRinforzo, nomeFileInRinforzo));
        }
        catch (FileNotFoundException)
        {
            return;
        }        
        // LoadImage resizes this 2x2 texture to the image's size; if the bytes don't decode, the
        // default sprite is kept.
        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(bytes)) return;
        // Pixels per unit equals the width, so the sprite is one unit wide; a 256-pixel image
        // gives 256 pixels per unit.
        daRimpiazzare = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), texture.width);
    }
    
    public int GetConteggioEsatti()
    {
        return conteggioEsatti;
    }
    public int GetConteggioErrati()
    {
        return conteggioErrati;
    }

    /// <summary>
    /// Both setters refresh the shown counts at once, so restored values show up without waiting
    /// for the next answer.
    /// </summary>
    public void SetConteggioEsatti(int EsattiTmp)
    {
        conteggioEsatti = EsattiTmp;
        AggiornaConteggi();
    }
    public void SetConteggioErrati(int ErratiTmp)
    {
        conteggioErrati = ErratiTmp;   
        AggiornaConteggi();
    }

}
