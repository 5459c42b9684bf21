using UnityEngine;

public class MostraAnimazione : MonoBehaviour
{
    private Animator MioAnimator;

    // Start is called before the first frame update
    void Start()
    {
        // Prendo il riferimento al componente Animator
        MioAnimator = transform.GetComponent<Animator>();
    }

    public void SettaParametroAnimazione(int QualeNumero)
    {
        // interagisce con gli Animator parameters dell'Animator component
        MioAnimator.SetInteger("QualeAnimazione", QualeNumero);
    }
}
