// L'avvio del gioco sul motore sostituto: carica la scena 0, fa girare i fotogrammi e prende i
// comandi da standard input fino ad Application.Quit o alla fine dell'input.
// Con "--seme N" le operazioni estratte si ripetono uguali a ogni avvio.
using System;
using System.Text;
using UnityEngine;

public static class Programma
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        if (args.Length == 2 && args[0] == "--seme")
        {
            UnityEngine.Random.InitState(int.Parse(args[1]));
        }
        Scene.Registra();
        Player.LoadFirstScene();
        Comandi comandi = new Comandi();
        comandi.Assesta(1f);
        string riga;
        while (!Player.QuitRequested && (riga = Console.ReadLine()) != null)
        {
            if (riga.Trim() != "")
            {
                comandi.Esegui(riga);
            }
        }
    }
}
