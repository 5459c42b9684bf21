/*
 * Sets the mouse cursor at startup to a texture, optionally scaling it first to a square of the
 * given side through a temporary render texture.
 */
using UnityEngine;

public class CursorePersonalizzato : MonoBehaviour
{
    [SerializeField] private Texture2D MiaTexture;
    [SerializeField] private float HotPointX;
    [SerializeField] private float HotPointY;
    [SerializeField] private bool DimensionaCursore;
    [Tooltip("Da impostare solo se a true DimensionaCursore")]
    [SerializeField] private int DimensioneXCursore = 32;

    private void Start ()
    {
        // Set Cursor 
        Vector2 hotSpot = new Vector2 (HotPointX, HotPointY);

        // The scaled texture uses the software cursor, while the unscaled one lets the platform
        // choose between hardware and software.
        if (DimensionaCursore)
            Cursor.SetCursor(TextureRidimensionata(MiaTexture, DimensioneXCursore), hotSpot, CursorMode.ForceSoftware);
        else
            Cursor.SetCursor(MiaTexture, hotSpot, CursorMode.Auto);
    }

    /// <summary>
    /// The output is always square, so a non-square source is stretched and its aspect ratio is not
    /// kept.
    /// </summary>
    private Texture2D TextureRidimensionata(Texture2D texture2D, int NuovaDimensione)
    {
        // Crea una renderizzazione temporanea con le dimensioni desiderate
        RenderTexture renderTexture = new RenderTexture(NuovaDimensione, NuovaDimensione, 32);
        RenderTexture.active = renderTexture;
        Graphics.Blit(texture2D, renderTexture);

        // Crea una nuova texture di dimensioni specificate e legge i pixel dalla renderizzazione temporanea
        Texture2D textureResized = new Texture2D(NuovaDimensione, NuovaDimensione);
        // ReadPixels copies from the active render target, which is why the render texture was
        // made active before this and is reset afterwards.
        textureResized.ReadPixels(new Rect(0, 0, NuovaDimensione, NuovaDimensione), 0, 0);
        textureResized.Apply();
        RenderTexture.active = null;
        renderTexture.Release();

        // Restituisce la nuova texture
        return textureResized;
    }
}
