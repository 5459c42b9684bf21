/*
 * Shows a star as lit or unlit by turning its "StellinaAccesa" child on or off. That child must
 * exist, since Awake finds it by name and every method uses it.
 */
using UnityEngine;

public class Stellina : MonoBehaviour
{

    private const string NOME_OGGETTO_STELLINA_ACCESA = "StellinaAccesa";

    private GameObject StellinaAccesa;

    void Awake()
    {
        StellinaAccesa = transform.Find(NOME_OGGETTO_STELLINA_ACCESA).gameObject;
    }

    private void Start()
    {
        Spegni();
    }

    public void Spegni()
    {
        StellinaAccesa.SetActive(false);
    }

    public void Accendi()
    {
        StellinaAccesa.SetActive(true);
    }

    public bool IsOn()
    {
        return (StellinaAccesa.activeSelf);
    }
}
