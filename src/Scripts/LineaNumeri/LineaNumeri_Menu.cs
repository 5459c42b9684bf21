/*
 * Opens a PDF kept in StreamingAssets as an external process, so the system's default viewer shows
 * it.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Microsoft.Win32;
using UnityEngine.UI;
using TMPro;

public class LineaNumeri_Menu : MonoBehaviour
{
    public void ApriDocInfo()
    {
        Process.Start(System.IO.Path.Combine(Application.streamingAssetsPath, "Indicazioni", "LineaNumeri", "lineadeinumeri.pdf"));
    }
}
