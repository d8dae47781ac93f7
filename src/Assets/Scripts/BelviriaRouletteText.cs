/*
 * Animates a "LUCKY SPIN" label by colouring one letter at a time, stepping every 0.1 seconds for
 * as long as the object is enabled.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class BelviriaRouletteText : MonoBehaviour {

    public Text label;
    private string[]   labels = {
        "<color='#3DFF67FF'>L</color>UCKY SPIN",
        "L<color='#3DFF67FF'>U</color>CKY SPIN",
        "LU<color='#3DFF67FF'>C</color>KY SPIN",
        "LUC<color='#3DFF67FF'>K</color>Y SPIN",
        "LUCK<color='#3DFF67FF'>Y</color> SPIN",
        "LUCKY <color='#3DFF67FF'>S</color>PIN",
        "LUCKY S<color='#3DFF67FF'>P</color>IN",
        "LUCKY SP<color='#3DFF67FF'>I</color>N",
        "LUCKY SPI<color='#3DFF67FF'>N</color>"
    };

    private Coroutine textRoutine;

    void OnEnable()
    {
        label.text = labels[0];
        // The routine is kept so OnDisable can stop it; a new one starts on each enable.
        textRoutine = StartCoroutine(AnimateText());
    }

    IEnumerator AnimateText()
    {
        int counter = 0;
        while (true)
        {
            label.text = labels[counter];

            counter++;
            // Wraps after the ninth frame, so one full sweep takes 0.9 seconds.
            if (counter >= labels.Length)
            {
                counter = 0;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    void OnDisable()
    {
        if (textRoutine != null)
        {
            StopCoroutine(textRoutine);
            textRoutine = null;
        }
    }
}
