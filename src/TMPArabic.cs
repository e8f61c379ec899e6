/*
 * After three seconds, sets a fixed Arabic string, shaped by ArabicFixer.Fix, on a TextMeshPro
 * UGUI component.
 */
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TMPArabic : MonoBehaviour
{
    public TextMeshProUGUI proTextView;
    void Start()
    {
        if (!proTextView)
        {

           proTextView = GetComponent<TextMeshProUGUI>();

        }

        // Invoked by name, so renaming SetReverseText breaks this call.
        Invoke("SetReverseText",3);
    }

    void SetReverseText()
    {
        var text = "اللّٰهِ";
        proTextView.text = ArabicFixer.Fix(text);
    }


    void Update()
    {
        
    }
}
