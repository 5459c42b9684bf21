using TMPro;
using UnityEngine;

public class testerStellineDisplay : MonoBehaviour
{
    FeedbackStelline feedbackStelline;
    TextMeshProUGUI tmp;

    // Start is called before the first frame update
    void Start()
    {
        feedbackStelline = FindObjectOfType<FeedbackStelline>();
        tmp = GetComponent<TextMeshProUGUI>();
        
    }

    // Update is called once per frame
    void Update()
    {
        tmp.text = feedbackStelline.GetStellineAccese().ToString();
    }
}
