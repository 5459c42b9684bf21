using UnityEngine;
using System.IO;

public class GestioneImmagini : MonoBehaviour
{
    public static Sprite RecuperaSprite(string Percorso)
    {
        var spriteData = File.ReadAllBytes(Percorso);
        var sprite = new Texture2D(2, 2);
        sprite.LoadImage(spriteData);
        return Sprite.Create(sprite, new Rect(0, 0, sprite.width, sprite.height), new Vector2(0.5f, 0.5f), 100f);
    }
}
