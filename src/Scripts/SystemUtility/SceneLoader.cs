using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void RestartGame()
    {
        SceneManager.LoadScene(0);
    }

    public void LoadNextScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void LoadScenePerNome(string nomeScena)
    {
        SceneManager.LoadScene(nomeScena);
    }

    public void ChiudiProgramma()
    {
        Application.Quit();
    }

    //funzione ad uso collegata da apri menu (su comando) all'interno della scena che torna a quella passata come parametro
    public void ApriScenaERitorna(string nomeScenaDaAprire)
    {
        ValoriStatici.SetStrPar1(SceneManager.GetActiveScene().name);
        SceneManager.LoadScene(nomeScenaDaAprire);
    }

    public void TornaScenaPrecedente()
    {
        SceneManager.LoadScene(ValoriStatici.GetStrPar1());
    }
}
