/*
 * Loads an image file from disk into a texture and wraps it in a sprite with a centred pivot at
 * 100 pixels per unit.
 */
using UnityEngine;
using System.IO;

public class GestioneImmagini : MonoBehaviour
{
    public static Sprite RecuperaSprite(string Percorso)
    {
        var spriteData = File.ReadAllBytes(Percorso);
        var texture = new Texture2D(2, 2);
        texture.LoadImage(spriteData);
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
    }
}
